/*
 * Rewrites HTML inline and heading tags into colon-prefixed element names, and separately loads
 * HTML into a fresh XmlDocument on the importer. The rewrite is plain, case-sensitive string
 * replacement, so "<I>" or "<br/>" pass through unchanged. Load failures from the XML parser
 * surface as NotSupportedException.
 */
using System;
using WelriTec.Documents;
using System.Xml;
using WelriTec.Collections;

using System.Xml.Schema;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Xml.Serialization;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    #region Method
    /// <summary>
    /// Add namaspace for istrong and sup and sub html tag
    /// </summary>        
    private string AddNameSpacesolveIssueAboutHTMLtag(string htmlstring)
    {
        // Each tag gets three replacements: bare open, open with attributes (trailing space), and
        // close, so "<i class=x>a</i>" becomes "<i:string class=x>a</i:string>".
        htmlstring = htmlstring.Replace("<i>", "<i:string>");
        htmlstring = htmlstring.Replace("<i ", "<i:string ");
        htmlstring = htmlstring.Replace("</i>", "</i:string>");
        htmlstring = htmlstring.Replace("<b>", "<b:strong>");
        htmlstring = htmlstring.Replace("<b ", "<b:strong ");
        htmlstring = htmlstring.Replace("</b>", "</b:strong>");
        htmlstring = htmlstring.Replace("<em>", "<em:strong>");
        htmlstring = htmlstring.Replace("<em ", "<em:strong ");
        htmlstring = htmlstring.Replace("</em>", "</em:strong>");
        htmlstring = htmlstring.Replace("<h1>", "<h1:strong>");
        htmlstring = htmlstring.Replace("<h1 ", "<h1:strong ");
        htmlstring = htmlstring.Replace("</h1>", "</h1:strong>");
        htmlstring = htmlstring.Replace("<h2>", "<h2:strong>");
        htmlstring = htmlstring.Replace("<h2 ", "<h2:strong ");
        htmlstring = htmlstring.Replace("</h2>", "</h2:strong>");
        htmlstring = htmlstring.Replace("<h3>", "<h3:strong>");
        htmlstring = htmlstring.Replace("<h3 ", "<h3:strong ");
        htmlstring = htmlstring.Replace("</h3>", "</h3:strong>");
        // Runs after the b, em and h1-h3 rewrites, but their results never contain "<strong>" or
        // "</strong>", so "<b>x</b>" stays "<b:strong>x</b:strong>" rather than being rewritten
        // twice.
        htmlstring = htmlstring.Replace("<strong>", "<strong:font>");
        htmlstring = htmlstring.Replace("<strong ", "<strong:font ");
        htmlstring = htmlstring.Replace("</strong>", "</strong:font>");
        htmlstring = htmlstring.Replace("<sub>", "<sub:string>");
        htmlstring = htmlstring.Replace("<sub ", "<sub:string ");
        htmlstring = htmlstring.Replace("</sub>", "</sub:string>");
        htmlstring = htmlstring.Replace("<sup>", "<sup:string>");
        htmlstring = htmlstring.Replace("<sup ", "<sup:string ");
        htmlstring = htmlstring.Replace("</sup>", "</sup:string>");
        htmlstring = htmlstring.Replace("<cite ", "<cite:font ");
        htmlstring = htmlstring.Replace("<cite>", "<cite:font>");
        htmlstring = htmlstring.Replace("</cite>", "</cite:font>");
        htmlstring = htmlstring.Replace("<small>", "<small:font>");
        htmlstring = htmlstring.Replace("<small ", "<small:font ");
        htmlstring = htmlstring.Replace("</small>", "</small:font>");
        htmlstring = htmlstring.Replace("<ins ", "<ins:font ");
        htmlstring = htmlstring.Replace("<ins>", "<ins:font>");
        htmlstring = htmlstring.Replace("</ins>", "</ins:font>");
        htmlstring = htmlstring.Replace("<marquee>", "<marquee:font>");
        htmlstring = htmlstring.Replace("<marquee ", "<marquee:font ");
        htmlstring = htmlstring.Replace("</marquee>", "</marquee:font>");
        // This tag alone gets two colons in its new name, e.g. "<tt>" becomes "<tt:strong:font>".
        htmlstring = htmlstring.Replace("<tt>", "<tt:strong:font>");
        htmlstring = htmlstring.Replace("<tt ", "<tt:strong:font ");
        htmlstring = htmlstring.Replace("</tt>", "</tt:strong:font>");
        htmlstring = htmlstring.Replace("<del ", "<del:font ");
        htmlstring = htmlstring.Replace("<del>", "<del:font>");
        htmlstring = htmlstring.Replace("</del>", "</del:font>");
        // Gives the void br tag an explicit end tag so it is balanced for an XML reader; "<br >"
        // and "<br/>" do not match and are left as they are.
        htmlstring = htmlstring.Replace("<br>", "<br></br>");


        return htmlstring;
    }

    /// <summary>
    /// Parse the HTML and create all of nodes.
    /// </summary>
    private void ParseNode(string html)
    {
        try
        {
            // Each call replaces Document with a new instance, so nodes from an earlier parse are
            // dropped rather than merged.
            Document = new XmlDocument();
            // Keeps whitespace-only text between tags as nodes, so spacing between inline elements
            // such as "<b>a</b> <i>b</i>" is not lost.
            Document.PreserveWhitespace = true;
            this.LoadSchemaDocument(html, null);
        }
        catch (XmlException e)
        {
            // Callers see a NotSupportedException that carries the parser's message and keeps the
            // XmlException as its inner exception.
            throw new NotSupportedException(e.Message, e);
        }
    }
    #endregion
}
