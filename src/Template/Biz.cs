/*
 * Drives code generation from XSL templates. It lists tables and columns through an ISQLFatory and
 * finds .xsl template files. It also parses a template's text with regular expressions into
 * XSLExtModel lists for its variables, parameters and select expressions. Those lists are the
 * inputs TransformTable, TransformCustom and GetSaveFilename expect, and the slot layout of each
 * ExtValue array is the contract between the parsing and transform methods. Both transforms build
 * a small XML document of the schema, add attributes computed from each parameter reference,
 * rewrite those references in the template to the attribute names, and run the template through
 * XslCompiledTransform.
 */
using CYRINO.VS2005AddIns.Template.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;
namespace CYRINO.VS2005AddIns.Template
{
    public class Biz
    {
        /// <summary>
        /// Cached table names, shared by all callers for the life of the process.
        /// </summary>
        private static List<string> _tables;

        public static List<string> GetTableList(ISQLFatory sqlFatory, bool refresh)
        {
            // The cached list is returned whatever factory is passed, so another factory's tables
            // are only read when refresh is true.
            if (_tables == null || refresh)
            {
                _tables = sqlFatory.GetTableList();
            }
            return _tables;
        }

        public static List<ColumnModel> GetColumnList(ISQLFatory sqlFatory, string tablename)
        {
            return sqlFatory.GetColumnList(tablename);
        }

        /// <summary>
        /// Get the Template File List
        /// </summary>
        public static List<string> GetTemplateList(string systemPath, string localPath)
        {
            // Names are kept relative to their root, so a template with the same relative name
            // under both roots is listed once. For example C:\T\cs\Model.xsl under root C:\T
            // becomes \cs\Model.xsl.
            List<string> list = new List<string>();
            GetTemplateFiles(ref list, systemPath, systemPath.Length);
            GetTemplateFiles(ref list, localPath, localPath.Length);
            list.Sort();
            return list;
        }

        /// <summary>
        /// Recurses into every subfolder while substring stays the length of the top root, so names
        /// keep their subfolder part.
        /// </summary>
        private static void GetTemplateFiles(ref List<string> list, string path, int substring)
        {
            string t;
            string[] files = Directory.GetFiles(path, "*.xsl");
            foreach (string filename in files)
            {
                t = filename.Substring(substring);
                if (list.IndexOf(t) > -1)
                {
                    continue;
                }
                list.Add(t);
            }
            string[] dirs = Directory.GetDirectories(path);
            foreach (string dir in dirs)
            {
                GetTemplateFiles(ref list, dir, substring);
            }
        }

        public static string GetXSLVersion(string xsltext)
        {
            // Returns the version attribute of the first output element, e.g. "1.0" from
            // <xsl:output method="text" version="1.0"/>, or "" when none matches; [^<>]* keeps the
            // match within a single tag.
            Regex regex = new Regex("output([^<>]*)version=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            Match match = regex.Match(xsltext);
            if (match.Success)
            {
                return match.Result("$2");
            }
            return "";
        }

        public static List<XSLExtModel> GetXSLVariableList(string xsltext)
        {
            List<XSLExtModel> columns = new List<XSLExtModel>();
            // Only variables whose body is plain text match, since [^<>]* rejects child elements;
            // a body already wrapped in CDATA contains '<' and no longer matches.
            Regex regex = new Regex("<xsl:variable\\sname=\"([^\"]*)\">([^<>]*)</xsl:variable>", RegexOptions.IgnoreCase);
            MatchCollection mc = regex.Matches(xsltext);
            if (mc.Count > 0)
            {
                foreach (Match match in mc)
                {
                    XSLExtModel model = new XSLExtModel();
                    model.ExtName = match.Result("$1");
                    // Slot 0 is the whole element text, which SetXSLVariableToText searches for,
                    // and slot 1 is its body.
                    model.ExtValue = new string[] { match.Result("$0"), match.Result("$2") };
                    columns.Add(model);
                }
            }
            return columns;
        }

        public static List<XSLExtModel> GetXSLParamList(string xsltext)
        {
            List<XSLExtModel> listParam = new List<XSLExtModel>();
            List<XSLExtModel> list = new List<XSLExtModel>();
            List<string> attrs = new List<string>();

            // Parameters are first collected with only their plain-text body in ExtValue[0].
            Regex regex = new Regex("<xsl:param\\sname=\"([^\"]*)\">([^<>]*)</xsl:param>", RegexOptions.IgnoreCase);
            MatchCollection mc = regex.Matches(xsltext);
            if (mc.Count > 0)
            {
                foreach (Match match in mc)
                {
                    XSLExtModel param = new XSLExtModel();
                    param.ExtName = match.Result("$1");
                    param.ExtValue = new string[] { match.Result("$2") };
                    listParam.Add(param);
                }

                foreach (XSLExtModel item in listParam)
                {
                    // Scans the whole template for indexed uses of the parameter name, e.g.
                    // FirstLetterToUpper[@Name] gives $1 "@" and $2 "Name".
                    regex = new Regex(item.ExtName + "\\[(\\@|\\$)([^\\]]+)\\]", RegexOptions.IgnoreCase);
                    mc = regex.Matches(xsltext);
                    if (mc.Count == 0)
                    {
                        //不带函数，形式如 {Parms}（无转换）
                        string extName = item.ExtName;
                        // attrs holds each generated name once, so repeated references yield a
                        // single entry.
                        if (attrs.Contains(extName))
                        {
                            continue;
                        }
                        XSLExtModel model = new XSLExtModel();
                        model.ExtName = extName;
                        // Splits a body of the form name(argument); e.g. parameter Now with body
                        // FormatDateTime(yyyy-MM-dd) gives {"", "Now", "FormatDateTime",
                        // "yyyy-MM-dd"}, which TransfromSetAttribute turns into an attribute Now
                        // holding today's date.
                        regex = new Regex("([^\\(\\)]*)\\(([^\\(\\)]*)\\)", RegexOptions.IgnoreCase);
                        Match match = regex.Match(item.ExtValue[0]);
                        if (match.Success)
                        {
                            model.ExtValue = new string[] { "", item.ExtName, match.Result("$1"), match.Result("$2") };
                        }
                        else
                        {
                            // Without parentheses the parameter's own name sits in slot 2 and its
                            // body in slot 3, which is where GetSaveFilename reads the
                            // SaveFilename body.
                            model.ExtValue = new string[] { "", "", item.ExtName, item.ExtValue[0] };
                        }
                        list.Add(model);
                        attrs.Add(extName);
                    }
                    else
                    {
                        //带函数,形式如 ${Parms[@systemName(Upper)]}
                        foreach (Match match in mc)
                        {
                            string extName;
                            // '_' marks a column property and '-' a variable or select name, so
                            // the two kinds never share an attribute name.
                            if (match.Result("$1") == "@")
                            {
                                extName = item.ExtName + "_" + match.Result("$2");
                            }
                            else
                            {
                                extName = item.ExtName + "-" + match.Result("$2");
                            }
                            if (attrs.Contains(extName))
                            {
                                continue;
                            }
                            XSLExtModel model = new XSLExtModel();
                            model.ExtName = extName;
                            // Slot 2 keeps the parameter name, which TransfromSetAttribute uses as
                            // the operation, and slot 3 its body, passed as the argument for
                            // dictionarytrans.
                            model.ExtValue = new string[] { match.Result("$1"), match.Result("$2"), item.ExtName, item.ExtValue[0] };
                            list.Add(model);
                            attrs.Add(extName);
                        }
                    }
                }
            }
            return list;
        }

        public static List<XSLExtModel> GetXSLSelectList(string xsltext)
        {
            List<XSLExtModel> columns = new List<XSLExtModel>();
            // Matches only when select follows name after one whitespace character; ExtValue
            // becomes {"variable" or "param", select expression}, and GetExtendValue later
            // evaluates the expression as XPath.
            Regex regex = new Regex("<xsl:(variable|param)\\sname=\"([^\"]*)\"\\sselect=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            MatchCollection mc = regex.Matches(xsltext);
            if (mc.Count > 0)
            {
                foreach (Match match in mc)
                {
                    XSLExtModel model = new XSLExtModel();
                    model.ExtName = match.Result("$2");
                    model.ExtValue = new string[] { match.Result("$1"), match.Result("$3") };
                    columns.Add(model);
                }
            }
            return columns;
        }

        public static void SetXSLVariableToText(ref string xsltext, List<XSLExtModel> variables)
        {
            string[] match = null;
            string format = "<xsl:variable name=\"{0}\"><![CDATA[{1}]]></xsl:variable>";
            foreach (XSLExtModel model in variables)
            {
                match = model.ExtValue;
                // Replaces each variable's original element text with one whose current body is
                // wrapped in CDATA, e.g. <xsl:variable name="ns">My.App</xsl:variable> becomes
                // <xsl:variable name="ns"><![CDATA[My.App]]></xsl:variable>; every identical
                // occurrence is replaced.
                xsltext = xsltext.Replace(match[0], string.Format(format, model.ExtName, match[1]));
            }
        }

        /// <summary>
        /// Resolves the body of the parameter named SaveFilename, or returns "" when there is none.
        /// </summary>
        public static string GetSaveFilename(List<XSLExtModel> variables, List<XSLExtModel> parms)
        {
            string filename = "";
            foreach (XSLExtModel model in parms)
            {
                if (model.ExtName != "SaveFilename")
                {
                    continue;
                }
                // Slot 3 holds the whole body only when it had no name(argument) form; otherwise
                // it holds just the argument.
                filename = model.ExtValue[3];
                Regex regex = new Regex("\\{\\$([^\\}]*)\\}", RegexOptions.IgnoreCase);
                // Only the first {$name} placeholder is looked up; e.g. body "{$ClassName}.cs"
                // with variable ClassName = "User" gives "User.cs". If no variable has that name,
                // the placeholder stays.
                Match match = regex.Match(filename);
                if (match.Success)
                {
                    string extName = match.Result("$1");
                    foreach (XSLExtModel variable in variables)
                    {
                        if (variable.ExtName == extName)
                        {
                            filename = filename.Replace(match.Result("$0"), variable.ExtValue[1]);
                            break;
                        }
                    }
                }
                break;
            }
            return filename;
        }

        public static string TransformTable(string tablename, List<ColumnModel> columns, string xsltext, List<XSLExtModel> variables, List<XSLExtModel> parms, List<XSLExtModel> selects)
        {
            StringBuilder sb = new StringBuilder();
            // Builds <table><name>T</name><schema><field Name=... /></schema></table>, one field
            // per column, as the document the stylesheet reads.
            sb.Append("<table>");
            sb.Append("<name>");
            sb.Append(tablename);
            sb.Append("</name>");
            sb.Append("<schema>");
            foreach (ColumnModel item in columns)
            {
                sb.Append("<field Name=\"");
                sb.Append(item.Name);
                sb.Append("\" Identity=\"");
                sb.Append(item.Identity);
                sb.Append("\" Increment=\"");
                sb.Append(item.Increment);
                sb.Append("\" AllowNull=\"");
                sb.Append(item.AllowNull);
                sb.Append("\" ColumnSize=\"");
                sb.Append(item.ColumnSize);
                sb.Append("\" DataType=\"");
                sb.Append(item.DataType);
                sb.Append("\" />");
            }
            sb.Append("</schema>");
            sb.Append("</table>");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sb.ToString());
            Type type = typeof(ColumnModel);
            XmlElement xe = (XmlElement)xmlDoc.SelectSingleNode("table/schema");
            // Type and model are null in this pass, so @ references produce nothing; only $ and
            // date entries land on the schema element.
            foreach (XSLExtModel ext in parms)
            {
                TransfromSetAttribute(ext, xmlDoc, null, null, variables, parms, selects, ref xe);
            }
            foreach (ColumnModel item in columns)
            {
                // Each column's field element is found by its Name attribute and gets every
                // parameter's attribute, including @ references read from that column.
                xe = (XmlElement)xmlDoc.SelectSingleNode("table/schema/field[@Name='" + item.Name + "']");
                foreach (XSLExtModel ext in parms)
                {
                    TransfromSetAttribute(ext, xmlDoc, type, item, variables, parms, selects, ref xe);
                }
            }
            foreach (XSLExtModel ext in parms)
            {
                if (ext.ExtValue[0] == "")
                {
                    continue;
                }
                // Rewrites each indexed reference to its generated attribute name, e.g.
                // FirstLetterToUpper[@Name] to FirstLetterToUpper_Name, so the stylesheet reads
                // the attributes set above. Entries with an empty slot 0 have no indexed form and
                // are skipped.
                xsltext = Regex.Replace(xsltext, ext.ExtValue[2] + "\\[\\" + ext.ExtValue[0] + ext.ExtValue[1] + "\\]", ext.ExtName, RegexOptions.IgnoreCase);
            }

            byte[] buffer = Encoding.UTF8.GetBytes(xsltext);
            System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer);
            XmlReader xr = XmlReader.Create(ms);
            // Positions the reader on the xsl:stylesheet element so Load starts from it.
            xr.ReadToDescendant("xsl:stylesheet");
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(xr);
            System.IO.TextWriter tw = new System.IO.StringWriter();
            xslt.Transform(xmlDoc, null, tw);
            return tw.ToString();
        }

        /// <summary>
        /// Same pipeline as TransformTable without columns: the stylesheet sees an empty schema
        /// element carrying only the $ and date attributes.
        /// </summary>
        public static string TransformCustom(string xsltext, List<XSLExtModel> variables, List<XSLExtModel> parms, List<XSLExtModel> selects)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<table><schema></schema></table>");
            XmlElement xe = (XmlElement)xmlDoc.SelectSingleNode("table/schema");
            foreach (XSLExtModel ext in parms)
            {
                TransfromSetAttribute(ext, xmlDoc, null, null, variables, parms, selects, ref xe);
            }
            foreach (XSLExtModel ext in parms)
            {
                if (ext.ExtValue[0] == "")
                {
                    continue;
                }
                xsltext = Regex.Replace(xsltext, ext.ExtValue[2] + "\\[\\" + ext.ExtValue[0] + ext.ExtValue[1] + "\\]", ext.ExtName, RegexOptions.IgnoreCase);
            }

            byte[] buffer = Encoding.UTF8.GetBytes(xsltext);
            System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer);
            XmlReader xr = XmlReader.Create(ms);
            xr.ReadToDescendant("xsl:stylesheet");
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(xr);
            System.IO.TextWriter tw = new System.IO.StringWriter();
            xslt.Transform(xmlDoc, null, tw);
            return tw.ToString();
        }

        private static void TransfromSetAttribute(XSLExtModel ext, XmlDocument xmlDoc, Type type, ColumnModel model, List<XSLExtModel> variables, List<XSLExtModel> parms, List<XSLExtModel> selects, ref XmlElement xe)
        {
            string result;
            // @ and $ entries read a value and apply the operation named in slot 2; any other
            // entry supports only formatdatetime, which formats the current time with slot 3. An
            // unrecognised operation sets no attribute.
            switch (ext.ExtValue[0])
            {
                case "$":
                case "@":
                    result = GetExtendValue(xmlDoc, type, model, ext, variables, selects);
                    // An empty value sets no attribute, which also guarantees the Substring calls
                    // below have at least one character.
                    if (result == "")
                    {
                        return;
                    }

                    switch (ext.ExtValue[2].ToLower())
                    {
                        case "dictionarytrans":
                            // Slot 3, the parameter body, is passed to Extension.DictionaryTrans
                            // together with the value.
                            xe.SetAttribute(ext.ExtName, Extension.DictionaryTrans(ext.ExtValue[3], result));
                            break;
                        case "firstlettertolower":
                            xe.SetAttribute(ext.ExtName, result.Substring(0, 1).ToLower() + result.Substring(1));
                            break;
                        case "firstlettertoupper":
                            xe.SetAttribute(ext.ExtName, result.Substring(0, 1).ToUpper() + result.Substring(1));
                            break;
                        case "alllettertolower":
                            xe.SetAttribute(ext.ExtName, result.ToLower());
                            break;
                        case "alllettertoupper":
                            xe.SetAttribute(ext.ExtName, result.ToUpper());
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    switch (ext.ExtValue[2].ToLower())
                    {
                        case "formatdatetime":
                            xe.SetAttribute(ext.ExtName, DateTime.Now.ToString(ext.ExtValue[3]));
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// @ entries read the ColumnModel property named in slot 1 by reflection, e.g. "Name" gives
        /// the column name, and yield "" at schema level where type and model are null. $ entries
        /// look slot 1 up among select expressions first, then among variables, taking the
        /// variable's body.
        /// </summary>
        private static string GetExtendValue(XmlDocument preDoc, Type type, ColumnModel model, XSLExtModel ext, List<XSLExtModel> variables, List<XSLExtModel> selects)
        {
            string rs = "";
            if (ext.ExtValue[0] == "@")
            {
                if (type != null && model != null)
                {
                    rs = type.GetProperty(ext.ExtValue[1]).GetValue(model, null).ToString();
                }
            }
            else
            {
                if (rs == "")
                {
                    foreach (XSLExtModel item in selects)
                    {
                        if (item.ExtName == ext.ExtValue[1])
                        {
                            // The XPath runs against the document being built, so it only sees
                            // attributes already set by earlier parameters. An element gives its
                            // text, as the table name element does.
                            XmlNode node = preDoc.SelectSingleNode(item.ExtValue[1]);
                            if (node != null)
                            {
                                rs = node.InnerText;
                            }
                            break;
                        }
                    }
                }
                if (rs == "")
                {
                    foreach (XSLExtModel item in variables)
                    {
                        if (item.ExtName == ext.ExtValue[1])
                        {
                            rs = item.ExtValue[1];
                            break;
                        }
                    }
                }
            }
            return rs;
        }
    }
}
