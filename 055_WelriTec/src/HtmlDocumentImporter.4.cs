/*
 * Builds an XmlDocument from HTML text. It can validate the text against an XHTML schema that is
 * read from the executing assembly's embedded resources. LoadXhtmlSchema picks the schema from the
 * document's XHTMLValidateOption, creates a fresh HtmlDom with whitespace preserved and hands over
 * to LoadDocument. LoadDocument reshapes the text one of two ways: with a schema it parses through
 * a validating reader, and without one it rearranges segments and calls
 * MarkupHelper.CreateDocument. Both paths then delete the nodes matched by an XPath query. The
 * methods share the HtmlDom field, bodyRegions and the regex fields markupPatternIgnoreCase,
 * colorPattern, cleanupRegex and prefixRegex.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using System.IO;
using System.Xml.Schema;
using System.Reflection;
using WelriTec.Collections;

internal partial class HtmlDocumentImporter : IDisposable
{
    /// <summary>
    /// Applies a fixed series of literal replacements, each on the result of the one before.
    /// Reordering them can change the output, because an earlier replacement can create or remove
    /// text that a later pattern matches.
    /// </summary>
    private string ReplaceAllTokens(string text)
    {
        text = text.Replace(ColumnCollection.b("犠", 15), ColumnCollection.b("犡", 15));
        text = text.Replace(ColumnCollection.b("犢", 15), ColumnCollection.b("犣", 15));
        text = text.Replace(ColumnCollection.b("犤", 15), ColumnCollection.b("犥", 15));
        text = text.Replace(ColumnCollection.b("犦", 15), ColumnCollection.b("犧", 15));
        text = text.Replace(ColumnCollection.b("犨", 15), ColumnCollection.b("犩", 15));
        text = text.Replace(ColumnCollection.b("犪", 15), ColumnCollection.b("犫", 15));
        text = text.Replace(ColumnCollection.b("犬", 15), ColumnCollection.b("犭", 15));
        text = text.Replace(ColumnCollection.b("犮", 15), ColumnCollection.b("犯", 15));
        text = text.Replace(ColumnCollection.b("犰", 15), ColumnCollection.b("犱", 15));
        text = text.Replace(ColumnCollection.b("犲", 15), ColumnCollection.b("犳", 15));
        text = text.Replace(ColumnCollection.b("犴", 15), ColumnCollection.b("犵", 15));
        text = text.Replace(ColumnCollection.b("状", 15), ColumnCollection.b("犷", 15));
        text = text.Replace(ColumnCollection.b("犸", 15), ColumnCollection.b("犹", 15));
        text = text.Replace(ColumnCollection.b("犺", 15), ColumnCollection.b("犻", 15));
        text = text.Replace(ColumnCollection.b("犼", 15), ColumnCollection.b("犽", 15));
        text = text.Replace(ColumnCollection.b("犾", 15), ColumnCollection.b("犿", 15));
        text = text.Replace(ColumnCollection.b("狀", 15), ColumnCollection.b("狁", 15));
        text = text.Replace(ColumnCollection.b("狂", 15), ColumnCollection.b("狃", 15));
        text = text.Replace(ColumnCollection.b("狄", 15), ColumnCollection.b("狅", 15));
        text = text.Replace(ColumnCollection.b("狆", 15), ColumnCollection.b("狇", 15));
        text = text.Replace(ColumnCollection.b("狈", 15), ColumnCollection.b("狉", 15));
        text = text.Replace(ColumnCollection.b("狊", 15), ColumnCollection.b("狋", 15));
        text = text.Replace(ColumnCollection.b("狌", 15), ColumnCollection.b("狍", 15));
        text = text.Replace(ColumnCollection.b("狎", 15), ColumnCollection.b("狏", 15));
        text = text.Replace(ColumnCollection.b("狐", 15), ColumnCollection.b("狑", 15));
        text = text.Replace(ColumnCollection.b("狒", 15), ColumnCollection.b("狓", 15));
        text = text.Replace(ColumnCollection.b("狔", 15), ColumnCollection.b("狕", 15));
        text = text.Replace(ColumnCollection.b("狖", 15), ColumnCollection.b("狗", 15));
        text = text.Replace(ColumnCollection.b("狘", 15), ColumnCollection.b("狙", 15));
        text = text.Replace(ColumnCollection.b("狚", 15), ColumnCollection.b("狛", 15));
        text = text.Replace(ColumnCollection.b("狜", 15), ColumnCollection.b("狝", 15));
        text = text.Replace(ColumnCollection.b("狞", 15), ColumnCollection.b("狟", 15));
        text = text.Replace(ColumnCollection.b("狠", 15), ColumnCollection.b("狡", 15));
        text = text.Replace(ColumnCollection.b("狢", 15), ColumnCollection.b("狣", 15));
        text = text.Replace(ColumnCollection.b("狤", 15), ColumnCollection.b("狥", 15));
        text = text.Replace(ColumnCollection.b("狦", 15), ColumnCollection.b("狧", 15));
        text = text.Replace(ColumnCollection.b("狨", 15), ColumnCollection.b("狩", 15));
        text = text.Replace(ColumnCollection.b("狪", 15), ColumnCollection.b("狫", 15));
        text = text.Replace(ColumnCollection.b("独", 15), ColumnCollection.b("狭", 15));
        text = text.Replace(ColumnCollection.b("狮", 15), ColumnCollection.b("狯", 15));
        text = text.Replace(ColumnCollection.b("狰", 15), ColumnCollection.b("狱", 15));
        text = text.Replace(ColumnCollection.b("狲", 15), ColumnCollection.b("狳", 15));
        text = text.Replace(ColumnCollection.b("狴", 15), ColumnCollection.b("狵", 15));
        text = text.Replace(ColumnCollection.b("狶", 15), ColumnCollection.b("狷", 15));
        text = text.Replace(ColumnCollection.b("狸", 15), ColumnCollection.b("狹", 15));
        text = text.Replace(ColumnCollection.b("狺", 15), ColumnCollection.b("狻", 15));
        text = text.Replace(ColumnCollection.b("狼", 15), ColumnCollection.b("狽", 15));
        text = text.Replace(ColumnCollection.b("狾", 15), ColumnCollection.b("狿", 15));
        text = text.Replace(ColumnCollection.b("猀", 15), ColumnCollection.b("猁", 15));
        text = text.Replace(ColumnCollection.b("猂", 15), ColumnCollection.b("猅", 15));
        text = text.Replace(ColumnCollection.b("猄", 15), ColumnCollection.b("猇", 15));
        text = text.Replace(ColumnCollection.b("猃", 15), ColumnCollection.b("猆", 15));
        text = text.Replace(ColumnCollection.b("猈", 15), ColumnCollection.b("猉", 15));
        text = text.Replace(ColumnCollection.b("猊", 15), ColumnCollection.b("猋", 15));
        text = text.Replace(ColumnCollection.b("猌", 15), ColumnCollection.b("猍", 15));
        text = text.Replace(ColumnCollection.b("猎", 15), ColumnCollection.b("猏", 15));
        text = text.Replace(ColumnCollection.b("猐", 15), ColumnCollection.b("猑", 15));
        // A null argument throws at the first Replace call, and an empty string comes back empty.
        return text;
    }

    /// <summary>
    /// Chooses the schema before any parsing, so LoadDocument receives either a compiled XmlSchema
    /// or null.
    /// </summary>
    private void LoadXhtmlSchema(string html)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        XmlSchema schema = null;
        // One replacement is applied to the raw input before parsing, using ColumnCollection.b
        // values with argument 13.
        html = html.Replace(ColumnCollection.b("犠", 13), ColumnCollection.b("犡", 13));
        // Only Strict and Transitional load a schema. None, and any other enum value, leaves
        // schema null, which sends LoadDocument down its unvalidated branch.
        switch (bodyRegions.Document.XHTMLValidateOption)
        {
            case XHTMLValidationType.Strict:
                Stream strictStream = assembly.GetManifestResourceStream(ColumnCollection.b("猒", 13));
                // Problems found while reading the schema are passed to ThrowOnValidationError
                // through the handler.
                schema = XmlSchema.Read(strictStream, new ValidationEventHandler(this.ThrowOnValidationError));
                break;
            case XHTMLValidationType.Transitional:
                Stream transitionalStream = assembly.GetManifestResourceStream(ColumnCollection.b("猜", 13));
                schema = XmlSchema.Read(transitionalStream, new ValidationEventHandler(this.ThrowOnValidationError));
                break;
            case XHTMLValidationType.None:
                break;
        }

        try
        {
            // A new XmlDocument replaces any earlier one. The whitespace setting only lasts on the
            // validated path, because the other path overwrites HtmlDom with the result of
            // MarkupHelper.CreateDocument.
            HtmlDom = new XmlDocument();
            HtmlDom.PreserveWhitespace = true;
            this.LoadDocument(html, schema);
        }
        catch (XmlException xe)
        {
            // Only XmlException is wrapped, with a fixed prefix before its message and the
            // original kept as the inner exception. Exceptions of other types pass through
            // unchanged.
            throw new NotSupportedException(ColumnCollection.b("猀", 13) + xe.Message, xe);
        }
    }

    /// <summary>
    /// Requires HtmlDom to be non-null before a schema is passed, because that branch loads into
    /// the existing instance, as LoadXhtmlSchema arranges.
    /// </summary>
    internal void LoadDocument(string html, XmlSchema schema)
    {
        html = NormalizeMarkup(html);

        // When the text starts with either prefix, everything up to and including the first marker
        // is dropped. With the marker at index 20, Remove(0, 21) drops 21 characters. If the
        // marker is missing, IndexOf gives -1 and Remove(0, 0) leaves the text as it is.
        if (html.StartsWith(ColumnCollection.b("為", 8)) || html.StartsWith(ColumnCollection.b("狃", 8)))
        {
            int markerIndex = html.IndexOf(ColumnCollection.b("狆", 8));
            html = html.Remove(0, markerIndex + 1);
            // Each of the three checks removes at most one character, in this fixed order.
            if (html.StartsWith(ColumnCollection.b("狅", 8)))
            {
                html = html.Remove(0, 1);
            }
            if (html.StartsWith(ColumnCollection.b("狉", 8)))
            {
                html = html.Remove(0, 1);
            }
            if (html.StartsWith(ColumnCollection.b("狊", 8)))
            {
                html = html.Remove(0, 1);
            }
        }

        // The lowercased copy is used only for prefix tests, so those tests ignore case while html
        // keeps its original casing.
        string lower = html.ToLower();

        if (schema != null)
        {
            // A null TargetNamespace is treated as empty by string.Concat.
            string targetNs = string.Concat(ColumnCollection.b("狇", 8), schema.TargetNamespace, ColumnCollection.b("狇", 8));
            // A leading prefix up to the first closing marker is swapped for targetNs. Otherwise,
            // unless another prefix is present, the whole text is wrapped in targetNs plus opening
            // and closing strings.
            if (lower.StartsWith(ColumnCollection.b("狈", 8)))
            {
                int index = lower.IndexOf(ColumnCollection.b("狏", 8));
                html = string.Concat(targetNs, html.Remove(0, index + 1));
            }
            else if (!lower.StartsWith(ColumnCollection.b("狋", 8)))
            {
                html = string.Concat(targetNs, ColumnCollection.b("狁", 8), html, ColumnCollection.b("狂", 8));
            }

            html = StripLeadingMarker(html);
            MarkupHelper.PrepareMarkup(ref html);
            html = markupPatternIgnoreCase.Replace(html, ColumnCollection.b("狗", 8));
            html = NormalizeMarkup2(html);
            // The whole string is parsed as one document. The reader has no XmlResolver, so
            // external references are not fetched, and each node is checked against the added
            // schema.
            XmlValidatingReader reader = new XmlValidatingReader(html, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.None));
            reader.XmlResolver = null;
            reader.Schemas.Add(schema);
            HtmlDom.Load(reader);
        }
        else
        {
            html = StripLeadingMarker(html);
            // The same value is put on both sides of the text.
            html = string.Concat(ColumnCollection.b("狐", 8), html, ColumnCollection.b("狐", 8));
            // The text is rearranged only when one marker is not at position 0 and another occurs
            // more than once. If that second marker is absent, both IndexOf and LastIndexOf give
            // -1, so the test fails.
            if (html.ToLower().IndexOf(ColumnCollection.b("狄", 8)) != 0
                && html.ToLower().IndexOf(ColumnCollection.b("狒", 8)) != html.ToLower().LastIndexOf(ColumnCollection.b("狒", 8)))
            {
                string thirdSegment = string.Empty;
                string firstSegment = string.Empty;
                string secondSegment = string.Empty;
                string trailing = string.Empty;
                // The three ExtractSegment calls each take the remaining text and share one
                // trailing variable. Their outputs fill format arguments 0 to 3, and the leftover
                // html fills argument 4.
                html = this.ExtractSegment(html, ColumnCollection.b("狌", 8), ref firstSegment, ref trailing);
                html = this.ExtractSegment(html, ColumnCollection.b("狍", 8), ref secondSegment, ref trailing);
                html = this.ExtractSegment(html, ColumnCollection.b("狎", 8), ref thirdSegment, ref trailing);
                html = string.Format(ColumnCollection.b("狑", 8), firstSegment, secondSegment, trailing, thirdSegment, html);
            }

            // Both strings are removed everywhere, not just at the ends.
            html = html.Replace(ColumnCollection.b("狔", 8), string.Empty).Replace(ColumnCollection.b("狕", 8), string.Empty);
            html = markupPatternIgnoreCase.Replace(html, ColumnCollection.b("狖", 8));
            html = NormalizeMarkup2(html);
            // CreateDocument may give back null, which the check below handles.
            HtmlDom = MarkupHelper.CreateDocument(html);
        }

        if (HtmlDom == null)
        {
            // With no document there is nothing to prune, so the method ends silently.
            return;
        }

        XmlNodeList nodes = HtmlDom.SelectNodes(ColumnCollection.b("狘", 8));
        foreach (XmlNode node in nodes)
        {
            // Each node matched by the query is detached from its own parent.
            node.ParentNode.RemoveChild(node);
        }
    }

    /// <summary>
    /// Two regex cleanups run first, then the loop rewrites every prefixRegex match.
    /// </summary>
    private string NormalizeMarkup2(string markup)
    {
        markup = colorPattern.Replace(markup, ColumnCollection.b("狙", 3));
        markup = cleanupRegex.Replace(markup, ColumnCollection.b("狚", 3));
        while (prefixRegex.IsMatch(markup))
        {
            Match closingTagMatcher = prefixRegex.Match(markup);
            // Keeps each matched value except its first character and puts the ColumnCollection.b
            // result in front. A 5-character match keeps its last 4 characters.
            string modifiedValue = ColumnCollection.b("狜", 3) + closingTagMatcher.Value.Substring(1);
            // string.Replace rewrites every copy of the matched text at once, so identical matches
            // are handled in a single pass.
            markup = markup.Replace(closingTagMatcher.Value, modifiedValue);
        }
        return markup;
    }
}
