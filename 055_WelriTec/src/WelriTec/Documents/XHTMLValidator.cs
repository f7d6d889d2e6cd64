/*
 * Loads an XHTML string into an XmlDocument, optionally with an XSD schema picked by the
 * validation level of the current document. ValidateXHTML reads that level from
 * flp.Document.XHTMLValidateOption and, for Strict or Transitional, reads the matching schema
 * embedded in the assembly. It then jumps into a shared loading branch, which creates a
 * whitespace-preserving XmlDocument in fln and hands the text and schema to LoadXHTML. For None or
 * any other level, the schema stays null. XML parse errors come back out as NotSupportedException.
 * Two helpers rewrite lowercase substrings into longer names through chained string replacements.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Collections;
using System.Reflection;
using System.IO;

namespace WelriTec.Documents
{
    ///*****************
    ///Xhtml has three level in validatation, none-level is for load standard xhtml, the other levels are for load name xhtml, their detailed differences as follows:
    ///Strict: http://www.w3.org/TR/xhtml1/#h-4.8
    ///Transitional: http://www.w3.org/TR/xhtml1/#h-3.3

    /// <summary>
    /// XHtml validator
    /// </summary>
    internal partial class XHTMLValidator : DocumentVisitor, IDisposable
    {
        #region Constructors
        /// <summary>
        /// Rewrites lowercase substrings into the names listed here. Each string.Replace is ordinal
        /// and case-sensitive and replaces every occurrence, including ones inside longer words.
        /// Each call also works on the output of all the calls before it. So the order of these
        /// lines, not just each pair, decides the returned text. Moving, adding or removing a line
        /// can change how later lines match.
        /// </summary>
        private string DTDString(string str)
        {
            // REFERENCE /http://www.w3.org/TR/xhtml1/#h-4.8
            //name	                   /id

            str = str.Replace("a", "A");
            str = str.Replace("abbr", "Abbrevation");
            str = str.Replace("acronym", "Acronym");
            str = str.Replace("address", "Address");
            str = str.Replace("area", "Area");
            str = str.Replace("b", "Bold");
            str = str.Replace("base", "BodyBase");
            
            str = str.Replace("bdo", "BidirectionalIsolate");
            str = str.Replace("big", "Big");
            str = str.Replace("blockquote", "BlockQuote");
            str = str.Replace("body", "Body");
            str = str.Replace("br", "Break");
            str = str.Replace("button", "Button");
            str = str.Replace("caption", "Caption");
            str = str.Replace("cite", "Cite");
            str = str.Replace("code", "Code");
            str = str.Replace("col", "Collection");
            str = str.Replace("colgroup", "Colgroup");
            str = str.Replace("dd", "DetailedInformation");
            str = str.Replace("del", "datetime");
            str = str.Replace("dfn", "efinition");
            str = str.Replace("div", "Division");
            str = str.Replace("dl", "DefintionList");
            str = str.Replace("dt", "Definitionterm");
            str = str.Replace("em", "Emphasis");
            str = str.Replace("fieldset", "id");
            str = str.Replace("form", "Form");
            str = str.Replace("h1", "Heading1");
            str = str.Replace("h2", "Heading2");
            str = str.Replace("h3", "Heading3");
            str = str.Replace("h4", "Heading4");
            str = str.Replace("h5", "Heading5");
            str = str.Replace("h6", "Heading6");
            str = str.Replace("head", "Head");
            str = str.Replace("hr", "Horizon");
            str = str.Replace("html", "Html");
            // A single-letter pattern like this one matches every such letter left anywhere in the
            // string at this point, not only a whole tag name.
            str = str.Replace("i", "Italics");
            str = str.Replace("img", "Image");
            str = str.Replace("input", "Input");

            str = str.Replace("ins", "Insert");
            str = str.Replace("kbd", "Keyboard");
            str = str.Replace("label", "Label");
            str = str.Replace("legend", "Legend");
            str = str.Replace("li", "ListItem");
            str = str.Replace("link", "Link");
            str = str.Replace("map", "Map");

            str = str.Replace("meta", "Metainformation");
            str = str.Replace("noscript", "noscript");
            str = str.Replace("object", "Object");
            str = str.Replace("ol", "OrderedList");
            str = str.Replace("optgroup", "SelectionGroup");
            str = str.Replace("option", "Selection");
            str = str.Replace("p", "Paragraph");
            str = str.Replace("param", "Parameter");

            str = str.Replace("pre", "Preformatted");
            str = str.Replace("q", "xhtml11");
            str = str.Replace("samp", "Sample");
            str = str.Replace("script", "Script");
            str = str.Replace("select", "Select");
            str = str.Replace("smal", "Small");
            str = str.Replace("span", "Span");
            str = str.Replace("strong", "Strong");

            str = str.Replace("style", "Style");
            str = str.Replace("sub", "Subscript");
            str = str.Replace("sup", "Superscript");
            str = str.Replace("table", "Table");
            str = str.Replace("body", "TableBody");
            str = str.Replace("tbody", "TableCell");
            str = str.Replace("td", "TableData");
            str = str.Replace("textarea", "Textarea");

            str = str.Replace("tfoot", "TableFoot");
            str = str.Replace("th", "TableHeading");
            str = str.Replace("thead", "TableHeader");
            str = str.Replace("title", "Titleofthedocument");
            str = str.Replace("tr", "TableRow");
            str = str.Replace("tt", "Typewriter");
            str = str.Replace("ul", "UnorderedList");
            str = str.Replace("var", "Variable");
            // An empty input comes back empty, because no pattern can match it.
            return str;
        }

        /// <summary>
        /// Applies a shorter chain of the same kind of replacements. Each Replace is case-sensitive
        /// and works on the text already rewritten by the lines above it, so their order still
        /// matters.
        /// </summary>
        private string DevelopmentString(string str)
        {
            // REFERENCE /http://www.w3.org/TR/xhtml1/#h-4.8

            str = str.Replace("blockquote", "BlockQuote");
            str = str.Replace("bdo", "BidirectionalIsolate");
            str = str.Replace("fieldset", "FieldSet");
            str = str.Replace("label", "Label");
            str = str.Replace("legend", "Legend");
            str = str.Replace("noscript", "NoScript");
            str = str.Replace("param", "Parameter");
            str = str.Replace("smal", "Small");
            str = str.Replace("tbody", "TableCell");
            str = str.Replace("textarea", "Textarea");
            str = str.Replace("tfoot", "TableFoot");
            str = str.Replace("thead", "TableHeader");
            str = str.Replace("colgroup", "ColumnGroup");
            str = str.Replace("kbd", "Keyboard");
            str = str.Replace("optgroup", "SelectionGroup");
            str = str.Replace("embed", "Embed");


            // Text that holds none of the patterns comes back unchanged.
            return str;
        }

        /// <summary>
        /// according to the validation type, we defined load name
        /// notice: we doesn't validate the XHTML if type is none
        /// </summary>
        /// <param name="inputXHTML"></param>
        private void ValidateXHTML(string inputXHTML)
        {
            // The assembly running this code is the one whose embedded resources hold the Strict
            // and Transitional schema files read below.
            Assembly ass = Assembly.GetExecutingAssembly();
            // Stays null unless a Strict or Transitional case assigns it. That null is what
            // LoadXHTML receives for None and for unknown levels.
            XmlSchema schema = null;

            // Only this exact Strict DOCTYPE string, character for character, is removed. Any
            // other DOCTYPE, or this one with different spacing or quotes, is left in the text
            // passed to LoadXHTML.
            inputXHTML = inputXHTML.Replace("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">","");
            XHTMLValidationType validateOption = flp.Document.XHTMLValidateOption;

            // C# forbids falling from one case into the next. So the schema cases end with goto
            // case to reach the single block that creates and loads the document.
            switch (validateOption)
            {
                #region Validate XHTML using Strict
                case XHTMLValidationType.Strict:
                    {
                        // The resource name must match the embedded file's namespace-qualified
                        // name exactly, or no schema stream is found.
                        Stream s4 = ass.GetManifestResourceStream("WelriTec.Resources.XHTML.Strict.xhtml1-strict.xsd");
                        // ValidationCallBack receives the schema's own warnings and errors raised
                        // while it is read.
                        schema = XmlSchema.Read(s4, ValidationCallBack);
                    }
                    // Continues into the None block with schema now set, so Strict loading reuses
                    // that block.
                    goto case XHTMLValidationType.None;
                #endregion

                #region Validate XHTML using Transitional
                case XHTMLValidationType.Transitional:
                    {
                        Stream s5 = ass.GetManifestResourceStream("WelriTec.Resources.XHTML.Transitional.xhtml1-transitional.xsd");
                        schema = XmlSchema.Read(s5, ValidationCallBack);
                    }
                    // Same jump as for Strict, this time carrying the Transitional schema.
                    goto case  XHTMLValidationType.None;

                #endregion
                #region No Validation
                case XHTMLValidationType.None:
                // Any enum value without its own case also loads with no schema.
                default:
                    {
                        // ref: http://www.w3.org/TR/2000/NOTE-datatypes-20001024/#compatibility
                        try
                        {
                            fln = new XmlDocument();
                            // Set before loading so whitespace-only text between elements is kept
                            // as nodes rather than dropped.
                            fln.PreserveWhitespace = true;
                            // fln must be assigned first, since LoadXHTML runs after it.
                            LoadXHTML(inputXHTML, schema);
                        }
                        catch (XmlException x)
                        {
                            // Wraps only XmlException, keeping it as the inner exception and
                            // prefixing its message. Other exception types pass through unchanged.
                            throw new NotSupportedException("Invalid XHTML: " + x.Message, x);
                        }
                    }
                    break;
                #endregion
            }
        }

        #endregion
    }
}
