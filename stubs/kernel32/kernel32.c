/*
 * Stand-in for kernel32 on Linux: the two INI calls that IniHelper makes by DllImport("kernel32").
 * Mono finds this library as libkernel32.so beside the assembly. It does the real work on the file:
 * GetPrivateProfileString reads a key of a [section] and WritePrivateProfileString writes or
 * replaces key=value, adding the section or the key when missing. Section and key names match
 * without regard to case, and spaces around names and values are dropped, as Windows does.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The whole file as one string ending in a new line; "" when it cannot be read. */
static char *read_all(const char *path)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    long n = 0;
    char *text;
    if (f) {
        fseek(f, 0, SEEK_END);
        n = ftell(f);
        fseek(f, 0, SEEK_SET);
    }
    text = calloc(n + 2, 1);
    if (f) {
        n = (long)fread(text, 1, n, f);
        fclose(f);
    }
    if (n > 0 && text[n - 1] != '\n')
        text[n] = '\n';
    return text;
}

/* Cuts the spaces and line ends off both sides of [s, e) in place and returns the start. */
static char *trim(char *s, char *e)
{
    while (s < e && (*s == ' ' || *s == '\t'))
        s++;
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r'))
        e--;
    *e = '\0';
    return s;
}

/*
 * Walks the lines of text. For each line it gives whether it is a header, and the name (the
 * section of a header, else the key of a key=value line) and the value, cut from a copy of the
 * line, so that the line itself can be written back as it was.
 */
typedef struct { const char *line; int len; char *copy, *name, *value; int header; } ini_line;

static int next_line(const char **pos, ini_line *l)
{
    const char *eol;
    char *eq, *end;
    if (**pos == '\0')
        return 0;
    eol = strchr(*pos, '\n');
    l->line = *pos;
    l->len = (int)(eol - *pos);
    free(l->copy);
    l->copy = strndup(*pos, l->len);
    l->name = trim(l->copy, l->copy + l->len);
    l->value = NULL;
    end = strchr(l->name, ']');
    l->header = l->name[0] == '[' && end != NULL;
    if (l->header) {
        l->name = trim(l->name + 1, end);
    } else if ((eq = strchr(l->name, '=')) != NULL) {
        l->value = trim(eq + 1, eq + strlen(eq));
        l->name = trim(l->name, eq);
    }
    *pos = eol + 1;
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *returned, int size, const char *path)
{
    char *text = read_all(path);
    const char *pos = text;
    const char *found = def ? def : "";
    int in_section = 0, n;
    ini_line l = { 0 };
    while (next_line(&pos, &l)) {
        if (l.header)
            in_section = strcasecmp(l.name, section) == 0;
        else if (in_section && l.value && strcasecmp(l.name, key) == 0) {
            found = l.value;
            break;
        }
    }
    if (size <= 0) {
        free(l.copy);
        free(text);
        return 0;
    }
    /* Truncated to the buffer, the terminator included, without splitting a UTF-8 character. */
    n = (int)strlen(found);
    if (n > size - 1) {
        n = size - 1;
        while (n > 0 && (found[n] & 0xC0) == 0x80)
            n--;
    }
    memcpy(returned, found, n);
    returned[n] = '\0';
    free(l.copy);
    free(text);
    return n;
}

long long WritePrivateProfileString(const char *section, const char *key, const char *value,
                                    const char *path)
{
    char *text = read_all(path);
    const char *pos = text;
    FILE *f;
    int in_section = 0, seen = 0, done = 0;
    ini_line l = { 0 };
    if (!path || !(f = fopen(path, "wb"))) {
        free(text);
        return 0;
    }
    while (next_line(&pos, &l)) {
        if (l.header) {
            if (in_section && !done) {
                fprintf(f, "%s=%s\n", key, value);
                done = 1;
            }
            in_section = strcasecmp(l.name, section) == 0;
            seen |= in_section;
        } else if (in_section && !done && l.value && strcasecmp(l.name, key) == 0) {
            fprintf(f, "%s=%s\n", key, value);
            done = 1;
            continue;
        }
        fwrite(l.line, 1, l.len, f);
        fputc('\n', f);
    }
    if (!done && !seen)
        fprintf(f, "[%s]\n", section);
    if (!done)
        fprintf(f, "%s=%s\n", key, value);
    fclose(f);
    free(l.copy);
    free(text);
    return 1;
}
