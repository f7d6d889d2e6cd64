/*
 * Scrubs HTML text with ordered substring removals, then loads it into a new XmlDocument against
 * an XHTML schema chosen by the owning document's validation setting. specialHandle and
 * nonExistTagRemove are pure string filters that change no fields. validate is the only method
 * here that changes state: it replaces XmlSource before loading.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Documents;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Deletes a fixed set of numeric character-reference texts by running ordinal, case-sensitive
    /// Replace calls in sequence, so each call works on the output of the ones before it. Text that
    /// matches none of them comes back unchanged.
    /// </summary>
    private string specialHandle(string value)
    {
        value = value.Replace("&#028;", "");
        value = value.Replace("&#011;", "");
        value = value.Replace("&#031;", "");
        // This pattern has no closing semicolon, so it deletes only those four characters and
        // leaves whatever follows; for example "&#015;" becomes "5;".
        value = value.Replace("&#01", "");
        value = value.Replace("&#155;", "");
        value = value.Replace("&#127;", "");
        value = value.Replace("&#012;", "");
        value = value.Replace("&#02;", "");
        value = value.Replace("&#03;", "");
        value = value.Replace("&#04;", "");
        value = value.Replace("&#07;", "");
        value = value.Replace("&#12;", "");
        value = value.Replace("&#31;", "");
        value = value.Replace("&#128;", "");
        value = value.Replace("&#129;", "");
        value = value.Replace("&#130;", "");
        value = value.Replace("&#131;", "");
        value = value.Replace("&#132;", "");
        value = value.Replace("&#133;", "");
        value = value.Replace("&#134;", "");
        value = value.Replace("&#135;", "");
        value = value.Replace("&#136;", "");
        value = value.Replace("&#137;", "");
        value = value.Replace("&#138;", "");
        value = value.Replace("&#139;", "");
        value = value.Replace("&#140;", "");
        value = value.Replace("&#142;", "");
        value = value.Replace("&#145;", "");
        value = value.Replace("&#146;", "");
        value = value.Replace("&#147;", "");
        value = value.Replace("&#148;", "");
        value = value.Replace("&#149;", "");
        value = value.Replace("&#150;", "");
        value = value.Replace("&#151;", "");
        value = value.Replace("&#152;", "");
        value = value.Replace("&#153;", "");
        value = value.Replace("&#154;", "");
        value = value.Replace("&#156;", "");
        value = value.Replace("&#157;", "");
        value = value.Replace("&#158;", "");
        value = value.Replace("&#159;", "");

        return value;
    }

    /// <summary>
    /// Deletes each listed word wherever it occurs, not only inside tags, because this is plain
    /// case-sensitive substring replacement. For example "&lt;small&gt;" becomes "&lt;&gt;",
    /// "Timeline" is kept, but "runtime" becomes "un" because "rt" and then "time" are removed.
    /// </summary>
    private string nonExistTagRemove(string value)
    {
        value = value.Replace("summary", "");
        value = value.Replace("keygen", "");
        value = value.Replace("small", "");
        value = value.Replace("list", "");
        value = value.Replace("track", "");
        value = value.Replace("output", "");
        value = value.Replace("audio", "");
        value = value.Replace("time", "");
        value = value.Replace("rt", "");
        value = value.Replace("command", "");
        value = value.Replace("param", "");
        value = value.Replace("rp", "");
        value = value.Replace("nextid", "");
        value = value.Replace("datalist", "");
        value = value.Replace("dialog", "");
        value = value.Replace("wbr", "");
        value = value.Replace("ruby", "");
        value = value.Replace("source", "");
        value = value.Replace("progress", "");
        value = value.Replace("áª", "");
        value = value.Replace("canvas", "");
        value = value.Replace("details", "");
        // These two-character prefixes are removed anywhere in the text, so "<v:shape>" becomes
        // "<shape>".
        value = value.Replace("m:", "");
        value = value.Replace("v:", "");
        value = value.Replace("o:", "");
        value = value.Replace("font", "");
        value = value.Replace("script", "");
        value = value.Replace("nobr", "");
        value = value.Replace("nolayer", "");
        value = value.Replace("marquee", "");

        return value;
    }

    /// <summary>
    /// Builds the schema, replaces XmlSource with a fresh document and passes both the trimmed text
    /// and the schema to LoadWithSchema.
    /// </summary>
    private void validate(string html)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        XmlSchema schema = null;
        // Only the exact lowercase text "</br>" is removed.
        html = html.Replace("</br>", "");
        XHTMLValidationType option = this.bodyRegions.Document.XHTMLValidateOption;

        Stream transitionalStream;
        // Only Strict and Transitional pick an embedded schema resource. Any other option value
        // leaves schema null when it reaches LoadWithSchema.
        switch (option)
        {
            case XHTMLValidationType.Strict:
                Stream strictStream = assembly.GetManifestResourceStream("WelriTec.XHtmlSchema.xhtmlSchema.xsd");
                // Problems found while reading the schema itself are passed to
                // HandleValidationError rather than thrown here.
                schema = XmlSchema.Read(strictStream, new ValidationEventHandler(this.HandleValidationError));
                break;
            case XHTMLValidationType.Transitional:
                transitionalStream = assembly.GetManifestResourceStream("WelriTec.XHtmlSchema.xhtmlSchema2.xsd");
                schema = XmlSchema.Read(transitionalStream, new ValidationEventHandler(this.HandleValidationError));
                break;
        }

        try
        {
            this.XmlSource = new XmlDocument();
            // Set before loading so that whitespace in the source text is kept as nodes.
            this.XmlSource.PreserveWhitespace = true;
            this.LoadWithSchema(html, schema);
        }
        catch (XmlException exception)
        {
            // The message is "XmlException" followed directly by the inner message, with no
            // separator, and the original exception is kept as the inner one. Exceptions of other
            // types pass through unwrapped.
            throw new NotSupportedException("XmlException" + exception.Message, exception);
        }
    }
}
