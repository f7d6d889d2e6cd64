/*
 * Part of a writer that emits WordprocessingML field markup through the shared xmlWriter, plus
 * helpers that record header/footer field values and find the next inline item.
 * RegisterHeaderFieldValue stores a value under a fresh tag and returns that tag. The tag is filed
 * under the owning header/footer's key when the field sits in one, or in a body-level map
 * otherwise. Each write method closes every element it opens before returning. WriteFieldResult
 * finishes by calling WriteEmptyRun and WriteEmptyParagraph, and WriteEmptyField reuses
 * WriteFieldStart with no field.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec;

internal partial class WordprocessingMLWriter : IDisposable
{
    /// <summary>
    /// Finds the header/footer key by scanning every type's dictionary for the owner text body. If
    /// several entries match, the last one scanned wins; if none match, the initial value of s is
    /// used as the key.
    /// </summary>
    string RegisterHeaderFieldValue(string value, WelriTec.Fields.Field field)
    {
        string s = string.Empty;
        if (field.OwnerParagraph.OwnerTextBody is WelriTec.HeaderFooter)
        {
            foreach (WelriTec.Documents.HeaderFooterType t in headerFooters.Keys)
            {
                Dictionary<string, WelriTec.HeaderFooter> f = headerFooters[t];
                foreach (string k in f.Keys)
                {
                    if (f[k] == (field.OwnerParagraph.OwnerTextBody as WelriTec.HeaderFooter))
                    {
                        s = k;
                    }
                }
            }
            // The tag is both the inner key and the return value, so a caller can look the value
            // up by tag later. Dictionary.Add throws if the same tag is added twice to one map.
            string a = NextRevisionTag();
            // Appends to the existing inner map for this key or creates a new one, so fields under
            // the same header/footer share one map.
            if (GetBookmarkValues().ContainsKey(s))
            {
                var f = bookmarkValues[s];
                f.Add(a, value);
            }
            else
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add(a, value);
                GetBookmarkValues().Add(s, dic);
            }

            return a;
        }
        else
        {
            // Body fields go into a flat map keyed by the tag alone.
            string a = NextRevisionTag();
            GetBodyBookmarkValues().Add(a, value);
            return a;
        }
    }
    /// <summary>
    /// Returns the next sibling when there is one; the cast yields null if that sibling is not a
    /// ParagraphBase. Otherwise it scans the owner body from the index GetIndexInOwner returns,
    /// skipping empty paragraphs. For example, items [empty P, P(a, b)] scanned from 0 return a.
    /// The first non-paragraph region, or the end of the body, yields null.
    /// </summary>
    ParagraphBase GetNextParagraphBase(ParagraphBase item)
    {
        if (item.NextSibling != null)
        {
            return item.NextSibling as ParagraphBase;
        }
        else
        {
            Paragraph f = item.OwnerParagraph;
            int p = f.GetIndexInOwner();
            for (; p < f.OwnerTextBody.Items.Count;)
            {
                BodyRegion q = f.OwnerTextBody.Items[p++];
                if (q is Paragraph)
                {
                    if ((q as Paragraph).Items.Count > 0)
                    {
                        return (q as Paragraph).Items[0];
                    }
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Writes a del element with the field's character format and a delInstrText, then a run whose
    /// instrText is the prefix, Value and FormattingString.
    /// </summary>
    void WriteSimpleField(Field field)
    {
        string s;
        if (field.Type == FieldType.FieldAddressBlock)
        {
            s = @"";
        }
        else
        {
            s = @"";
        }
        string d = s;
        xmlWriter.WriteStartElement(@"del", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        WriteCharacterFormat(field.CharacterFormat);
        xmlWriter.WriteStartElement(@"delInstrText", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        // xml:space="preserve" keeps the leading and trailing spaces in the instruction text.
        xmlWriter.WriteAttributeString(@"space", @"http://www.w3.org/XML/1998/namespace", @"preserve");
        if (field.IsLocked)
        {
            xmlWriter.WriteAttributeString(@"r", @"rsidDel", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", @"");
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(@"r", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteStartElement(@"instrText", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"xml", @"space", @"http://www.w3.org/XML/1998/namespace", @"preserve");
        xmlWriter.WriteString(d + field.Value + field.FormattingString);
        // The trailing space is written as a separate whitespace node after the text.
        xmlWriter.WriteWhitespace(@" ");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// The code falls back to FieldTypeFormatter.ToFieldCode for the field type when Code is null
    /// or empty.
    /// </summary>
    void WriteFieldCode(Field field)
    {
        TextRange f;
        string a;
        if (string.IsNullOrEmpty(field.Code))
            a = FieldTypeFormatter.ToFieldCode(field.Type);
        else
            a = field.Code;
        string s = a;
        xmlWriter.WriteStartElement(@"instrText", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"space", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", s);

        xmlWriter.WriteStartElement(@"fldChar", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        // Reads the item two siblings after the field. This throws if NextSibling is null, and
        // writes nothing inside fldChar when that item is not a TextRange.
        f = field.NextSibling.NextSibling as TextRange;
        if (f != null)
        {
            WriteCharacterFormat(f.CharacterFormat);
            // The delete-revision flag from the range's own format decides how WriteFormattedText
            // renders the text.
            WriteFormattedText(f.Text, f.CharacterFormat.IsDeleteRevision);
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Writes a del element, a run whose instruction always begins with " TOC", an empty run, and a
    /// fldChar holding a bookmarkStart with the field text, then an empty delText run.
    /// </summary>
    void WriteFieldResult(Field field)
    {
        xmlWriter.WriteStartElement(@"del", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        WriteCharacterFormat(field.CharacterFormat);
        xmlWriter.WriteStartElement(@"delInstrText", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"space", @"http://www.w3.org/XML/1998/namespace", @"preserve");
        if (field.IsLocked)
        {
            xmlWriter.WriteAttributeString(@"r", @"rsidDel", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", @"");
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(@"r", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteStartElement(@"instrText", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"xml", @"space", @"http://www.w3.org/XML/1998/namespace", @"preserve");

        // The " TOC" prefix is written whatever field.Type is.
        xmlWriter.WriteString(@" TOC" + field.Value + field.FormattingString);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        WriteEmptyRun();
        xmlWriter.WriteStartElement(@"fldChar", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteStartElement(@"bookmarkStart", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"id", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", @"");
        xmlWriter.WriteString(field.Text);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        WriteEmptyParagraph();
    }
    /// <summary>
    /// Writes one run containing a single del element with an empty id.
    /// </summary>
    void WriteEmptyRun()
    {
        xmlWriter.WriteStartElement(@"r", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteStartElement(@"del", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"id", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", @"");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Writes one run containing a single delText element with an empty id.
    /// </summary>
    void WriteEmptyParagraph()
    {
        xmlWriter.WriteStartElement(@"r", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteStartElement(@"delText", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"id", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", @"");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Writes a run holding a "separate" fldChar. A null field is allowed and skips both the
    /// character format and the lock attribute.
    /// </summary>
    void WriteFieldStart(Field field)
    {
        xmlWriter.WriteStartElement(@"r", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        if (field != null)
        {
            WriteCharacterFormat(field.CharacterFormat);
        }
        xmlWriter.WriteStartElement(@"fldChar", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        xmlWriter.WriteAttributeString(@"fldCharType", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", @"separate");
        // The null check comes first so the short-circuit guards the IsLocked read.
        if (field != null && field.IsLocked)
        {
            xmlWriter.WriteAttributeString(@"r", @"rsidDel", @"http://schemas.openxmlformats.org/wordprocessingml/2006/main", "");
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Passing null gives a bare run with only the separator fldChar and no formatting.
    /// </summary>
    void WriteEmptyField()
    {
        WriteFieldStart(null);
    }
}
