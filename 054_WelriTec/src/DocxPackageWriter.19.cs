/*
 * Serializes fields, hyperlinks and runs of a paragraph as XML through the shared writer. Element
 * and attribute names come from BookmarkStart.b and the tagNames table. WriteParagraphs walks a
 * chain of sibling items recursively and dispatches fields, field marks and text runs.
 * WriteHyperlink either emits a wrapping element whose children come from WriteParagraphs, or
 * falls back to a field start marker plus an instruction run. CollectHeaderFooter resolves the
 * link target through ExtractFieldValue, records it in a relationship table chosen by the field's
 * container, and writes the id or anchor attribute. CurrentFieldMark holds a field-end mark at
 * which WriteParagraphs stopped, so the walk can resume from it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// 写出空的域
    /// </summary>
    private void WriteEmptyBookmark()
    {
        int key = 13;
        // Writes two nested elements, with a single attribute on the inner one, and closes both in
        // reverse order.
        writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
        writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// 写出域标记
    /// </summary>
    private void WriteField(Field field)
    {
        int key = 5;
        // Run properties must be written inside the outer element before the inner one opens, so
        // that order is kept.
        writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
        if (field != null)
        {
            WriteRunProperties(field.CharacterFormat);
        }
        writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        // Only a non-null locked field gets the extra namespaced attribute; a null field writes
        // just the bare pair.
        if (field != null && field.IsLocked)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteEmptyField()
    {
        // Passing null skips both the run properties and the lock attribute.
        WriteField(null);
    }

    /// <summary>
    /// 写出超链接域
    /// </summary>
    private void WriteHyperlink(Field field)
    {
        int key = 5;
        // Returns without writing anything for non-hyperlink fields, or for hyperlinks whose
        // second following sibling is a shape.
        if (!IsStandaloneField(field))
        {
            return;
        }
        string fieldCode = field.GetFieldCodeText();
        // The wrapping form is used only when the stored code matches the rebuilt code text and
        // the field stays within one paragraph.
        if (field.Code == fieldCode && field.IsInSamePara)
        {
            Hyperlink hyperlink = new Hyperlink(field);
            writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
            // Must run right after the start element, because it writes the target or relationship
            // attribute onto that open element.
            CollectHeaderFooter(field);
            writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            if (!string.IsNullOrEmpty(hyperlink.ToolTip))
            {
                writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], hyperlink.ToolTip);
            }
            // Writes the field's following siblings as children of the wrapping element; the walk
            // stops at the first field-end mark.
            WriteParagraphs(field.NextSibling as ParagraphBase);
            writer.WriteEndElement();
            return;
        }

        // Fallback path: a field start marker followed by a run carrying the instruction text.
        WriteEmptyField();
        writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
        WriteRunProperties(field.CharacterFormat);
        // Deleted text uses a different inner element than normal text; both are closed by the
        // same WriteEndElement below.
        if (field.CharacterFormat.IsDeleteRevision)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
        }
        else
        {
            writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
        }
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));

        string instruction;
        // The stored code is used when it exists or when the rebuilt text starts with the prefix;
        // otherwise the instruction is built as that prefix plus the field value.
        if (!string.IsNullOrEmpty(field.Code) || fieldCode.StartsWith(BookmarkStart.b("", key)))
        {
            instruction = field.Code;
        }
        else
        {
            instruction = BookmarkStart.b("", key) + field.Value;
        }
        writer.WriteString(SanitizeFieldCode(instruction));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// 依次写出段落中的项
    /// </summary>
    private void WriteParagraphs(ParagraphBase item)
    {
        int key = 6;
        // fieldCount is local to each call and is raised only in the Field branch, so it is always
        // zero in the FieldMark branch.
        int fieldCount = 0;
        if (item == null)
        {
            return;
        }
        if (item is Field)
        {
            fieldCount++;
            WriteField2(item as Field);
            // After a hyperlink field, if a field-end mark was stored, the walk resumes from that
            // mark and the slot is cleared so it is not reused.
            if ((item as Field).Type == FieldType.FieldHyperlink && CurrentFieldMark != null)
            {
                item = CurrentFieldMark;
                CurrentFieldMark = null;
            }
        }
        else if (item is FieldMark)
        {
            WriteFieldMark(item as FieldMark);
            // Every field-end mark ends this walk and is stored for the caller to resume from.
            if ((item as FieldMark).Type == FieldMarkType.FieldEnd && fieldCount == 0)
            {
                CurrentFieldMark = item as FieldMark;
                return;
            }
        }
        else if (item is TextRange)
        {
            TextRange textRange = item as TextRange;
            // WriteRevisionMark reports whether it opened a wrapper element, which has to be
            // closed after the run.
            bool hasRevision = WriteRevisionMark(textRange);
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
            WriteRunProperties(textRange.CharacterFormat);
            WriteTextWithBreaks(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
            writer.WriteEndElement();
            if (hasRevision)
            {
                writer.WriteEndElement();
            }
        }
        else
        {
            WriteParagraphItem2(item);
        }
        // Each following sibling adds one call frame, so stack depth grows with the length of the
        // sibling chain.
        WriteParagraphs(item.NextSibling as ParagraphBase);
    }

    /// <summary>
    /// 从域代码中取出链接地址
    /// </summary>
    private string ExtractFieldValue(string fieldCode)
    {
        int key = 7;
        // Null or empty code yields null, and the caller then keeps its default target.
        if (string.IsNullOrEmpty(fieldCode))
        {
            return null;
        }
        Regex regex = new Regex(BookmarkStart.b("", key));
        Match match = regex.Match(fieldCode);
        string value = null;
        if (match.Success)
        {
            value = match.Groups[1].Value.Replace(BookmarkStart.b("", key), string.Empty).Trim();
            char[] quotes = new char[] { '"', '\'' };
            // TrimStart and TrimEnd remove every leading and trailing quote of either kind, so a
            // group of "abc" becomes abc.
            value = value.TrimStart(quotes).TrimEnd(quotes);
            return value;
        }

        // IndexOf returns -1 when the marker is missing, so start becomes 0 and LastIndexOf is -1
        // as well.
        int start = fieldCode.IndexOf(FieldMarker) + 1;
        int end = fieldCode.LastIndexOf(FieldMarker);
        if (start == 0 && end == -1)
        {
            value = fieldCode.Replace(BookmarkStart.b("", key), string.Empty).Trim();
        }
        else if (end > start)
        {
            // Example: with markers at indices 1 and 5, start is 2 and the result is the three
            // characters between them.
            value = fieldCode.Substring(start, end - start);
        }
        else
        {
            // Reached when the marker occurs once: the text after that marker is returned.
            value = fieldCode.Substring(start);
        }
        return value;
    }

    /// <summary>
    /// 记录超链接目标并写出其属性
    /// </summary>
    private void CollectHeaderFooter(Field field)
    {
        int key = 2;
        // The id is taken up front and is consumed even when the link ends up written as an
        // anchor.
        string relationId = NextRelationshipId();
        // The field value with markers removed is the default target; a non-empty extracted value
        // replaces it.
        string target = field.Value.Replace(FieldMarker, string.Empty);
        string fieldCode = field.GetFieldCodeText();
        string fieldValue = ExtractFieldValue(fieldCode);
        if (!string.IsNullOrEmpty(fieldValue))
        {
            target = fieldValue;
        }
        DocumentObject owner = field.GetOwnerParagraph().OwnerTextBody.Owner;
        target = target.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));

        bool isAnchor;
        // A target starting with the prefix counts as an anchor; a local field with no code is an
        // anchor only when nothing was extracted.
        if (target.StartsWith(BookmarkStart.b("", key)))
        {
            isAnchor = true;
        }
        else if (field.IsLocal && string.IsNullOrEmpty(fieldCode))
        {
            isAnchor = string.IsNullOrEmpty(fieldValue);
        }
        else
        {
            isAnchor = false;
        }

        // Prefix rewriting applies only when the target contains none of these five strings.
        if (target.IndexOf(BookmarkStart.b("", key)) == -1
            && target.IndexOf(BookmarkStart.b("", key)) == -1
            && target.IndexOf(BookmarkStart.b("", key)) == -1
            && target.IndexOf(BookmarkStart.b("", key)) == -1
            && target.IndexOf(BookmarkStart.b("", key)) == -1)
        {
            target = target.Replace(Backslash + Backslash, BookmarkStart.b("", key));
            // The length check guards Substring(0, 3): a matching three-character prefix is
            // removed, otherwise local fields or formatting with the switch get one inserted.
            if (target.Length > 2 && target.Substring(0, 3) == BookmarkStart.b("", key))
            {
                target = target.Remove(0, 3);
            }
            else if (field.IsLocal || field.FormattingString.IndexOf(Backslash + Backslash + BookmarkStart.b("", key)) != -1)
            {
                target = target.Insert(0, BookmarkStart.b("", key));
            }
        }

        if (FindContainer(field.GetOwnerParagraph()) is HeaderFooter || headerFooterSet)
        {
            string headerFooterKey = string.Empty;
            // Scans every header or footer; a later match overwrites an earlier one, and the key
            // stays empty when nothing matches.
            foreach (HeaderFooterType type in headerFooters.Keys)
            {
                Dictionary<string, HeaderFooter> items = headerFooters[type];
                foreach (string itemKey in items.Keys)
                {
                    if (items[itemKey] == FindContainer(field) as HeaderFooter)
                    {
                        headerFooterKey = itemKey;
                    }
                    else if (items[itemKey].Type == headerFooterType && headerFooterSet)
                    {
                        headerFooterKey = itemKey;
                    }
                }
            }
            if (HeaderFooterRelationships().ContainsKey(headerFooterKey))
            {
                Dictionary<string, string> relations = namedValues[headerFooterKey];
                // Dictionary.Add throws if the id is already in the table.
                relations.Add(relationId, target);
            }
            else
            {
                Dictionary<string, string> relations = new Dictionary<string, string>();
                relations.Add(relationId, target);
                HeaderFooterRelationships().Add(headerFooterKey, relations);
            }
        }
        else if (!isAnchor)
        {
            // Body, text box and table row owners share the document table; any other owner type
            // records nothing here.
            if (owner is Section || owner is TextBox || owner is TableRow)
            {
                DocumentRelationships().Add(relationId, target);
            }
            else if (owner is Footnote)
            {
                if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
                {
                    FootnoteRelationships().Add(relationId, target);
                }
                else
                {
                    EndnoteRelationships().Add(relationId, target);
                }
            }
            else if (owner is Comment)
            {
                CommentRelationships().Add(relationId, target);
            }
        }

        // Anchors write the field value with markers removed, not the rewritten target, and skip
        // the relationship id.
        if (isAnchor)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], field.Value.Replace(FieldMarker, string.Empty));
            return;
        }
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], relationId);
    }

    /// <summary>
    /// 超链接域后两个兄弟节点内不是图形时返回 true
    /// </summary>
    private bool IsStandaloneField(Field field)
    {
        if (field.Type != FieldType.FieldHyperlink)
        {
            return false;
        }
        IDocumentObject sibling = field;
        int count = 0;
        // Advances at most two siblings; with fewer, sibling ends as null, and null is not a
        // shape, so the result is true.
        while (count < 2)
        {
            sibling = sibling.NextSibling;
            if (sibling == null)
            {
                break;
            }
            count++;
        }
        return !(sibling is ShapeObject);
    }

    /// <summary>
    /// Returns false only for database, skip-if and shape fields; every other type is accepted.
    /// </summary>
    private bool IsSupportedFieldType(FieldType fieldType)
    {
        if (fieldType == FieldType.FieldDatabase)
        {
            return false;
        }
        if (fieldType == FieldType.FieldSkipIf)
        {
            return false;
        }
        if (fieldType == FieldType.FieldShape)
        {
            return false;
        }
        return true;
    }
}
