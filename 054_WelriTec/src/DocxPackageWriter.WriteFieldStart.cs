/*
 * Writes the markup for fields in a paragraph, with most of the logic for hyperlink fields.
 * WriteHyperlink either writes a linked run or falls back to writing the field code as plain text.
 * For a linked run, RegisterFieldValue works out the link target, stores it under a fresh
 * identifier in a dictionary chosen by where the field sits, and writes the link attribute.
 * WriteParagraphItems then writes the following siblings recursively. CurrentFieldMark carries a
 * field-end mark between calls so that a walk stopped at that mark can resume after it.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : System.IDisposable
{
    /// <summary>
    /// Character properties are written only for a real field, and the lock attribute only when the
    /// field is locked; the two argument-less aexs calls follow the two aexu openings.
    /// </summary>
    void WriteFieldStart(WelriTec.Fields.Field field)
    {
        writer.aexu("HtmlFileHeader", namespaceMap["HtmlFileHeader"]);
        if (field != null)
        {
            WriteCharacterProperties(field.CharacterFormat);
        }
        writer.aexu("FootnoteAdarBorder", namespaceMap["FootnoteAdarBorder"]);
        writer.aexr("FootnoteAdarBorder", namespaceMap["FootnoteAdarBorder"], "FootnoteAdar");
        if (field != null && field.IsLocked)
        {
            writer.aexs("LocalFootnotes", "LocalFootnotes", namespaceMap["LocalFootnotes"], "FootnoteContent");
        }
        writer.aexs();
        writer.aexs();
    }
    /// <summary>
    /// Passing null reuses the start sequence, leaving out the character properties and the lock
    /// attribute.
    /// </summary>
    void WriteFieldEnd()
    {
        WriteFieldStart(null);
    }
    void WriteHyperlink(WelriTec.Fields.Field field)
    {
        // Only hyperlink fields that IsStandaloneField accepts produce any output; every other
        // field is skipped silently.
        if (!IsStandaloneField(field))
        {
            return;
        }
        var code = field.GetFieldCodeText();
        // A linked run needs the stored Code to equal the regenerated code text and the field to
        // lie in one paragraph; anything else takes the plain-text path below.
        if (field.Code == field.GetFieldCodeText() && field.IsInSamePara)
        {
            WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field);
            writer.aexu("HF_const_hyperlink_pic", namespaceMap["HF_const_hyperlink_pic"]);
            // Runs after the opening aexu, so the hyperlink attribute it writes belongs to that
            // element.
            RegisterFieldValue(field);
            writer.aexr("HF_const_hyperlink_pic", namespaceMap["HF_const_hyperlink_pic"], "HFT_hyperlink_pic");
            if (!string.IsNullOrEmpty(hyperlink.ToolTip))
            {
                writer.aexr("HF_const_tooltip", namespaceMap["HF_const_tooltip"], hyperlink.ToolTip);
            }
            // The items after the field become the link content; the walk runs to the end of the
            // chain or stops at a field-end mark.
            WriteParagraphItems(field.NextSibling as WelriTec.Fields.ParagraphBase);
            writer.aexs();
            return;
        }
        WriteFieldEnd();
        writer.aexu("HF_const_border", namespaceMap["HF_const_border"]);
        WriteCharacterProperties(field.CharacterFormat);
        if (field.CharacterFormat.IsDeleteRevision)
        {
            writer.aexu("HF_const_deleted", namespaceMap["HF_const_deleted"]);
        }
        else
        {
            writer.aexu("HF_const_text", namespaceMap["HF_const_text"]);
        }
        writer.aexs("HF_const_border", "HF_const_border", "HFT_footnoteContents", "HFT_footnoteContents");
        string text;
        // The prefix is added only when Code is empty and the code text does not already start
        // with it; for example, an empty Code with Value "x" writes the prefix followed by "x".
        if (string.IsNullOrEmpty(field.Code) && !code.StartsWith("<<А У>>"))
        {
            text = "<<А У>>" + field.Value;
        }
        else
        {
            text = field.Code;
        }
        writer.aext(CleanText(text));
        writer.aexs();
        writer.aexs();
    }
    /// <summary>
    /// Recurses once per sibling, so the stack depth grows with the number of items. fieldCount is
    /// local to each call and only increments in the field branch, so every field-end mark is
    /// stored in CurrentFieldMark and ends the walk.
    /// </summary>
    void WriteParagraphItems(WelriTec.Fields.ParagraphBase item)
    {
        int fieldCount = 0;
        if (item == null)
        {
            return;
        }
        if (item is WelriTec.Fields.Field)
        {
            fieldCount++;
            WriteField2(item as WelriTec.Fields.Field);
            // After a hyperlink field, a stored end mark becomes the current item, so the walk
            // resumes at that mark's next sibling without writing the mark again.
            if ((item as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldHyperlink && CurrentFieldMark != null)
            {
                item = CurrentFieldMark;
                CurrentFieldMark = null;
            }
        }
        else if (item is WelriTec.Fields.FieldMark)
        {
            WriteFieldMark(item as WelriTec.Fields.FieldMark);
            if ((item as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd && fieldCount == 0)
            {
                CurrentFieldMark = item as WelriTec.Fields.FieldMark;
                return;
            }
        }
        else if (item is WelriTec.Fields.TextRange)
        {
            var textRange = item as WelriTec.Fields.TextRange;
            bool hasRevision = WriteRevisionIfAny(textRange);
            writer.aext("HTML_span", "HTML_span", namespaceMap["HTML_span"]);
            WriteCharacterProperties(textRange.CharacterFormat);
            WriteTextSegment(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
            writer.aexs();
            // Closes the revision wrapper that WriteRevisionIfAny opened before the span.
            if (hasRevision)
            {
                writer.aexs();
            }
        }
        else
        {
            WriteParagraphItem(item);
        }
        WriteParagraphItems(item.NextSibling as WelriTec.Fields.ParagraphBase);
    }
    string ExtractFieldValue(string code)
    {
        if (string.IsNullOrEmpty(code))
            return null;
        var regex = new System.Text.RegularExpressions.Regex("\\\"(.+)\\\"");
        var match = regex.Match(code);
        string result;
        if (match.Success)
        {
            result = match.Groups[1].Value.Replace("\"", string.Empty).Trim();
            char[] quoteChars = new char[] { '"', '\'' };
            result = result.TrimStart(quoteChars).TrimEnd(quoteChars);
        }
        else
        {
            // Used when no quoted part exists: start is just past the first QuoteString, or 0 when
            // there is none. With a single occurrence, end is at most start, so the rest of the
            // string after it is taken.
            var start = code.IndexOf(QuoteString, 0) + 1;
            var end = code.LastIndexOf(QuoteString, code.Length - 1);
            if (start == 0 && end == -1)
            {
                result = code.Replace("\"", string.Empty).Trim();
            }
            else if (end <= start)
            {
                result = code.Substring(start);
            }
            else
            {
                result = code.Substring(start, end - start);
            }
        }
        return result;
    }
    void RegisterFieldValue(WelriTec.Fields.Field field)
    {
        string identifier = NextIdentifier();
        // The href starts as the field value and is replaced by the value pulled from the code
        // whenever that is non-empty and different.
        string href = field.Value.Replace(QuoteString, string.Empty);
        string code = field.GetFieldCodeText();
        string value = ExtractFieldValue(code);
        if (!string.IsNullOrEmpty(value) && !href.Equals(value))
        {
            href = value;
        }
        WelriTec.DocumentObject owner = field.OwnerParagraph.OwnerTextBody.Owner;
        href = href.Replace("\"", "\"");
        // Computed before the "#" prefix below, so a prefix added there does not make the link
        // local.
        bool isLocalLink = href.StartsWith("#") || (field.IsLocal && string.IsNullOrEmpty(code) && string.IsNullOrEmpty(value));
        // Only targets with none of these scheme or path markers are rewritten. For example,
        // "../doc.htm" becomes "doc.htm"; otherwise local fields get a leading "#".
        if (href.IndexOf("://") == -1 && href.IndexOf("mailto:") == -1 && href.IndexOf("\\\\") == -1 && href.IndexOf("www.") == -1 && href.IndexOf("file:") == -1)
        {
            href = href.Replace(BackSlashString + BackSlashString, "\"");
            // The length check keeps Substring(0, 3) from throwing on short targets.
            if (href.Length > 2 && href.Substring(0, 3) == "../")
            {
                href = href.Remove(0, 3);
            }
            else if (field.IsLocal || field.FormattingString.IndexOf(BackSlashString + BackSlashString + "\"") != -1)
            {
                href = href.Insert(0, "#");
            }
        }
        bool checkComment = true;
        // Inside headers and footers, the key is the name of the last matching entry across all
        // types, because later matches overwrite earlier ones.
        if (GetOwnerContainer(field.OwnerParagraph) is WelriTec.HeaderFooter || inHeaderFooter)
        {
            string key = string.Empty;
            foreach (WelriTec.Documents.HeaderFooterType type in headerFootersByType.Keys)
            {
                Dictionary<string, WelriTec.HeaderFooter> headerFooters = headerFootersByType[type];
                foreach (string name in headerFooters.Keys)
                {
                    if (headerFooters[name] == GetOwnerContainer(field) as WelriTec.HeaderFooter
                        || (headerFooters[name].Type == headerFooterType && inHeaderFooter))
                    {
                        key = name;
                    }
                }
            }
            if (GetNestedAttributes().ContainsKey(key))
            {
                Dictionary<string, string> values = fieldAttributes[key];
                values.Add(identifier, href);
            }
            else
            {
                // The first link for a key creates that key's dictionary and also clears
                // checkComment.
                Dictionary<string, string> hrefInfo = new Dictionary<string, string>();
                hrefInfo.Add(identifier, href);
                GetNestedAttributes().Add(key, hrefInfo);
                checkComment = false;
            }
        }
        else if (isLocalLink)
        {
            checkComment = false;
        }
        else if (owner is WelriTec.Section || owner is WelriTec.Fields.TextBox || owner is WelriTec.TableRow)
        {
            GetAttributesA().Add(identifier, href);
        }
        else if (owner is WelriTec.Fields.Footnote)
        {
            if ((owner as WelriTec.Fields.Footnote).FootnoteType == FootnoteType.Footnote)
            {
                GetAttributesB().Add(identifier, href);
            }
            else
            {
                GetAttributesC().Add(identifier, href);
            }
        }
        if (checkComment && owner is WelriTec.Fields.Comment)
        {
            GetParameterMap().Add(identifier, href);
        }
        // A local link writes its target text directly, while every other link writes the
        // identifier that refers to its stored target.
        if (isLocalLink)
        {
            writer.aexr("HTML_hyperlink", namespaceMap["HTML_hyperlink"], field.Value.Replace(QuoteString, string.Empty));
            return;
        }
        writer.aexs("HTML_hyperlink", "HTML_hyperlink", namespaceMap["HTML_hyperlink"], identifier);
    }
    /// <summary>
    /// Returns true when the sibling chain ends within two steps. Otherwise it returns false only
    /// if the item two siblings after the field is a ShapeObject: field, mark, shape gives false,
    /// while field, mark, text gives true.
    /// </summary>
    bool IsStandaloneField(WelriTec.Fields.Field field)
    {
        if (field.Type != WelriTec.FieldType.FieldHyperlink)
        {
            return false;
        }
        else
        {
            WelriTec.Interface.IDocumentObject current = field;
            int steps = 0;
            while (current != null)
            {
                if (steps >= 2)
                {
                    if (current is global::ShapeObject)
                    {
                        return false;
                    }
                    return true;
                }
                current = current.NextSibling;
                steps++;
            }
            return true;
        }
    }
}
