/*
 * Turns markup text into the importer's XmlDocument, optionally checking it against an XHTML
 * schema embedded in the assembly. ValidateXhtml picks the schema from the document's validation
 * option and creates a fresh whitespace-preserving HtmlDocument. It then hands the text to
 * LoadAndValidate, which adjusts the start of the text and loads it. With a schema, a validating
 * reader fills HtmlDocument; without one, a helper builds the document. NormalizeMarkup separately
 * replaces named character references with literal characters.
 */
using System;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Xml.Schema;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    /// <summary>
    /// Each listed named reference gets its own Replace pass, so "caf&amp;eacute;" becomes "café".
    /// Names are matched case-sensitively, so "&amp;Eacute;" and "&amp;eacute;" give different
    /// letters. Any reference not listed is left as it is.
    /// </summary>
    private string NormalizeMarkup(string html)
    {
        html = html.Replace("&Agrave;", "À");
        html = html.Replace("&Aacute;", "Á");
        html = html.Replace("&Acirc;", "Â");
        html = html.Replace("&Atilde;", "Ã");
        html = html.Replace("&Auml;", "Ä");
        html = html.Replace("&Aring;", "Å");
        html = html.Replace("&Aelig;", "Æ");
        html = html.Replace("&Ccedil;", "Ç");
        html = html.Replace("&Egrave;", "È");
        html = html.Replace("&Eacute;", "É");
        html = html.Replace("&Ecirc;", "Ê");
        html = html.Replace("&Euml;", "Ë");
        html = html.Replace("&Igrave;", "Ì");
        html = html.Replace("&Iacute;", "Í");
        html = html.Replace("&Icirc;", "Î");
        html = html.Replace("&Iuml;", "Ï");
        html = html.Replace("&ETH;", "Ð");
        html = html.Replace("&Ntilde;", "Ñ");
        html = html.Replace("&Ograve;", "Ò");
        html = html.Replace("&Oacute;", "Ó");
        html = html.Replace("&Ocirc;", "Ô");
        html = html.Replace("&Otilde;", "Õ");
        html = html.Replace("&Ouml;", "Ö");
        html = html.Replace("&times;", "×");
        html = html.Replace("&Oslash;", "Ø");
        html = html.Replace("&Ugrave;", "Ù");
        html = html.Replace("&Uacute;", "Ú");
        html = html.Replace("&Ucirc;", "Û");
        html = html.Replace("&Uuml;", "Ü");
        html = html.Replace("&Yacute;", "Ý");
        html = html.Replace("&THORN;", "Þ");
        html = html.Replace("&szlig;", "ß");
        html = html.Replace("&agrave;", "à");
        html = html.Replace("&aacute;", "á");
        html = html.Replace("&acirc;", "â");
        html = html.Replace("&atilde;", "ã");
        html = html.Replace("&auml;", "ä");
        html = html.Replace("&aring;", "å");
        html = html.Replace("&aelig;", "æ");
        html = html.Replace("&ccedil;", "ç");
        html = html.Replace("&egrave;", "è");
        html = html.Replace("&eacute;", "é");
        html = html.Replace("&ecirc;", "ê");
        html = html.Replace("&euml;", "ë");
        html = html.Replace("&igrave;", "ì");
        html = html.Replace("&iacute;", "í");
        html = html.Replace("&icirc;", "î");
        html = html.Replace("&iuml;", "ï");
        html = html.Replace("&eth;", "ð");
        html = html.Replace("&ntilde;", "ñ");
        html = html.Replace("&ograve;", "ò");
        html = html.Replace("&oacute;", "ó");
        html = html.Replace("&ocirc;", "ô");
        html = html.Replace("&otilde;", "õ");
        html = html.Replace("&ouml;", "ö");
        html = html.Replace("&divide;", "÷");
        html = html.Replace("&oslash;", "ø");
        return html;
    }

    private void ValidateXhtml(string html)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        XmlSchema xmlSchema = null;

        // The thin-space reference is dropped rather than converted, before any parsing takes
        // place.
        html = html.Replace("&thinsp;", "");

        // Only Strict and Transitional load a schema from the embedded resources. Any other option
        // leaves xmlSchema null, which sends LoadAndValidate down its schema-free branch.
        XHTMLValidationType validationType = BodyRegions.Document.XHTMLValidateOption;

        switch (validationType)
        {
            case XHTMLValidationType.Strict:
                {
                    Stream strictStream = assembly.GetManifestResourceStream("WelriTec.Xhtml.xhtml1-strict.xsd");
                    xmlSchema = XmlSchema.Read(strictStream, new ValidationEventHandler(ThrowOnValidationError));
                    break;
                }
            case XHTMLValidationType.Transitional:
                {
                    Stream stream = assembly.GetManifestResourceStream("WelriTec.Xhtml.xhtml1-transitional.xsd");
                    xmlSchema = XmlSchema.Read(stream, new ValidationEventHandler(ThrowOnValidationError));
                    break;
                }
        }

        try
        {
            // A new document is created on each call. LoadAndValidate's schema branch loads into
            // this instance, so it has to exist first. PreserveWhitespace keeps whitespace text
            // nodes from the markup.
            HtmlDocument = new XmlDocument();
            HtmlDocument.PreserveWhitespace = true;
            LoadAndValidate(html, xmlSchema);
        }
        catch (XmlException ex)
        {
            // Parse errors come out as NotSupportedException, with the original XmlException kept
            // as the inner exception.
            throw new NotSupportedException("" + ex.Message, ex);
        }
    }

    internal void LoadAndValidate(string html, XmlSchema schema)
    {
        html = NormalizeHtml(html);

        // This prefix removal runs only when the text begins with a dash or an underscore. Other
        // input passes through unchanged.
        if (html.StartsWith("-") || html.StartsWith("_"))
        {
            int start = html.IndexOf("");
            html = html.Remove(0, start + 1);
            if (html.StartsWith(""))
                html = html.Remove(0, 1);
            if (html.StartsWith(""))
                html = html.Remove(0, 1);
            if (html.StartsWith(""))
                html = html.Remove(0, 1);
        }

        // The lower-cased copy is used only for case-insensitive prefix tests and index lookups.
        // All edits are applied to the original-case html.
        string lowerHtml = html.ToLower();

        if (schema != null)
        {
            // The header embeds the schema's target namespace. When the text already begins with
            // the tested prefix, everything up to and including the first match is replaced by the
            // header; otherwise the whole text is wrapped.
            string header = string.Concat("", schema.TargetNamespace, "");
            if (lowerHtml.StartsWith(""))
            {
                int index = lowerHtml.IndexOf("");
                html = string.Concat(header, html.Remove(0, index + 1));
            }
            else if (!lowerHtml.StartsWith(""))
            {
                html = string.Concat(header, "", html, "");
            }

            html = RemoveMarkedSections(html);
            XhtmlHelper.qtn(ref html);
            XmlValidatingReader reader = new XmlValidatingReader(html, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.None));
            // With XmlResolver set to null, the reader fetches no external resources, so
            // validation relies on the schema added below. Load performs the validation as the
            // document is read.
            reader.XmlResolver = null;
            reader.Schemas.Add(schema);
            HtmlDocument.Load(reader);
        }
        else
        {
            // Without a schema, the text is wrapped only when none of the three prefixes match.
            // The helper's result then replaces HtmlDocument.
            if (!lowerHtml.StartsWith("") && !lowerHtml.StartsWith("") && !lowerHtml.StartsWith(""))
                html = string.Concat("", html, "");

            html = RemoveMarkedSections(html);
            html = html.Replace("", string.Empty).Replace("", string.Empty);
            HtmlDocument = XhtmlHelper.qty(html);
        }

        // HtmlDocument can be null here when the helper returned no document, and the cleanup
        // below is then skipped.
        if (HtmlDocument == null)
            return;

        // Each node matched by the query is detached from its parent after loading.
        XmlNodeList nodes = HtmlDocument.SelectNodes("");
        foreach (XmlNode node in nodes)
        {
            node.ParentNode.RemoveChild(node);
        }
    }
}
