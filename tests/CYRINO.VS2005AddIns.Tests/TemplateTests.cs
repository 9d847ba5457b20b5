/*
 * Tests of the template engine in Biz and Utility that follow the add-in's template dialogs: read
 * a stylesheet's version, variables, parameters and selects, edit a variable, write it back and
 * transform. The transforms run over a table name and a column list, or with no table at all. A
 * dictionary file maps words, and templates are gathered from the system and solution folders.
 * Each test that reads or writes files first creates a fresh Solution, so that Config points at
 * its own temporary folder.
 */
using System.Collections.Generic;
using System.IO;
using CYRINO.VS2005AddIns.Template;
using CYRINO.VS2005AddIns.Template.Model;
using Xunit;

namespace CYRINO.VS2005AddIns.Tests
{
    public class TemplateTests
    {
        const string Head = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">\n";

        /// <summary>
        /// The output's version attribute marks this as a table template; the Table variable takes
        /// its value from the table name element rather than from its text.
        /// </summary>
        const string EntityTemplate = Head
            + "<xsl:output method=\"text\" version=\"table\"/>\n"
            + "<xsl:variable name=\"Namespace\">Demo</xsl:variable>\n"
            + "<xsl:variable name=\"Table\" select=\"table/name\"/>\n"
            + "<xsl:param name=\"FirstLetterToLower\"></xsl:param>\n"
            + "<xsl:param name=\"DictionaryTrans\">words.txt</xsl:param>\n"
            + "<xsl:template match=\"/table\">namespace <xsl:value-of select=\"$Namespace\"/> class <xsl:value-of select=\"name\"/>/<xsl:value-of select=\"schema/@FirstLetterToLower[$Table]\"/>:"
            + "<xsl:for-each select=\"schema/field\"><xsl:value-of select=\"@FirstLetterToLower[@Name]\"/>"
            + "(<xsl:value-of select=\"@DictionaryTrans[@Name]\"/>,<xsl:value-of select=\"@Identity\"/>);</xsl:for-each></xsl:template>\n"
            + "</xsl:stylesheet>";

        /// <summary>
        /// Gives two int columns, size 4 and not nullable, where only Id is an identity and
        /// incremented; the transform keeps this list order, so Id comes before UserName in the
        /// output.
        /// </summary>
        static List<ColumnModel> Columns()
        {
            List<ColumnModel> columns = new List<ColumnModel>();
            foreach (string name in new string[] { "Id", "UserName" })
            {
                ColumnModel column = new ColumnModel();
                column.Name = name;
                column.Identity = name == "Id";
                column.Increment = name == "Id";
                column.AllowNull = false;
                column.ColumnSize = 4;
                column.DataType = typeof(int);
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>
        /// Code Template: the steps of frmCodeTemplate's Generate, with the variable edited as the
        /// variable dialog does, a dictionary in the solution's txt folder and a select variable
        /// that reads the table name element.
        /// </summary>
        [Fact]
        public void CodeTemplateGeneratesOverTheTableWithVariablesSet()
        {
            // Only the constructor's side effect is needed: it creates the folder and sets
            // Config's static paths, which the dictionary lookup and later calls rely on.
            new Solution();
            // One word=translation pair per line, read through the DictionaryTrans parameter's
            // file name.
            File.WriteAllText(Path.Combine(Config.LocalConfigTxtPath, "words.txt"), "Id=Key\r\nUserName=Login\r\n");
            string xsltext = EntityTemplate;
            Assert.Equal("table", Biz.GetXSLVersion(xsltext));

            List<XSLExtModel> variables = Biz.GetXSLVariableList(xsltext);
            // Namespace is the first declared variable, so it sits at index 0; index 1 holds the
            // value that is written back, which replaces "Demo".
            variables[0].ExtValue[1] = "Shop & Co";
            // The text is rewritten in place, so the parameters and selects below are read from
            // the edited stylesheet.
            Biz.SetXSLVariableToText(ref xsltext, variables);
            List<XSLExtModel> parms = Biz.GetXSLParamList(xsltext);
            string result = Biz.TransformTable("Person", Columns(), xsltext, variables, parms, Biz.GetXSLSelectList(xsltext));

            // Trace: "Person" lowered gives "person"; "Id" becomes "id" and "UserName" becomes
            // "userName"; words.txt maps them to Key and Login; only Id has Identity True; the
            // ampersand is kept because the output method is text.
            Assert.Equal("namespace Shop & Co class Person/person:id(Key,True);userName(Login,False);", result);
        }

        /// <summary>
        /// A template without a table gets an empty schema; "$" parameters take a variable's text,
        /// and a word that the dictionary lacks is kept.
        /// </summary>
        [Fact]
        public void CustomTemplateTransformsVariables()
        {
            new Solution();
            string xsltext = Head
                + "<xsl:output method=\"text\"/>\n"
                + "<xsl:variable name=\"Module\">orders</xsl:variable>\n"
                + "<xsl:param name=\"FirstLetterToUpper\"></xsl:param>\n"
                + "<xsl:param name=\"DictionaryTrans\">none.txt</xsl:param>\n"
                + "<xsl:template match=\"/table\"><xsl:value-of select=\"schema/@FirstLetterToUpper[$Module]\"/>/<xsl:value-of select=\"schema/@DictionaryTrans[$Module]\"/>/<xsl:value-of select=\"count(schema/field)\"/></xsl:template>\n"
                + "</xsl:stylesheet>";
            List<XSLExtModel> variables = Biz.GetXSLVariableList(xsltext);
            Biz.SetXSLVariableToText(ref xsltext, variables);

            // TransformCustom takes no table or columns, so schema/field is empty and its count is
            // 0.
            string result = Biz.TransformCustom(xsltext, variables, Biz.GetXSLParamList(xsltext), Biz.GetXSLSelectList(xsltext));

            Assert.Equal("", Biz.GetXSLVersion(xsltext));
            // "orders" gains a capital through FirstLetterToUpper; none.txt is never written in
            // this fresh folder, so DictionaryTrans returns the word unchanged.
            Assert.Equal("Orders/orders/0", result);
        }

        /// <summary>
        /// File Template: the file is named from SaveFilename with its variable filled in.
        /// </summary>
        [Fact]
        public void FileTemplateIsNamedFromSaveFilename()
        {
            // No Solution is needed here, because the file name is built only from the variable
            // and parameter lists.
            string xsltext = Head
                + "<xsl:variable name=\"ClassName\">Person</xsl:variable>\n"
                + "<xsl:param name=\"SaveFilename\">{$ClassName}Info.cs</xsl:param>\n</xsl:stylesheet>";
            List<XSLExtModel> variables = Biz.GetXSLVariableList(xsltext);
            variables[0].ExtValue[1] = "Order";

            Assert.Equal("OrderInfo.cs", Biz.GetSaveFilename(variables, Biz.GetXSLParamList(xsltext)));
            // With no SaveFilename parameter the name is empty.
            Assert.Equal("", Biz.GetSaveFilename(variables, new List<XSLExtModel>()));
        }

        /// <summary>
        /// Templates of the system and the solution folders, subfolders included, are listed by
        /// their relative names, a name in both once; the solution's own copy is the one read.
        /// </summary>
        [Fact]
        public void TemplatesAreListedFromBothFoldersAndTheSolutionCopyIsRead()
        {
            new Solution();
            string system = Config.SystemConfigTemplateFilePath;
            string local = Config.LocalConfigTemplateFilePath;
            Directory.CreateDirectory(Path.Combine(system, "sub"));
            File.WriteAllText(Path.Combine(system, "DAL.xsl"), "system");
            File.WriteAllText(Path.Combine(system, "sub", "Model.xsl"), "system");
            File.WriteAllText(Path.Combine(local, "DAL.xsl"), "local");
            File.WriteAllText(Path.Combine(local, "Page.xsl"), "local");
            File.WriteAllText(Path.Combine(local, "notes.txt"), "");

            // notes.txt is left out because only .xsl files are listed; DAL.xsl appears once,
            // although it exists in both folders.
            List<string> list = Biz.GetTemplateList(system, local);
            string sep = Path.DirectorySeparatorChar.ToString();
            Assert.Equal(new string[] { sep + "DAL.xsl", sep + "Page.xsl", sep + "sub" + sep + "Model.xsl" }, list);

            string name = list[0];
            // The name is passed by ref and comes back as the full path of the solution's copy,
            // which wins over the system one.
            Assert.Equal("local", Utility.GetExactlyTempalteText(system, local, ref name));
            Assert.Equal(Path.Combine(local, "DAL.xsl"), name);
        }
    }
}
