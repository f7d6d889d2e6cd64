/*
 * Serializes document fields to XML through the shared xmlWriter, one run element at a time, and
 * records field values under generated ids for later use. RecordHeaderFooterReference files each
 * value in one map for body fields, or in a map grouped by owning header or footer. The remaining
 * writers each emit complete, balanced run elements, so they can be called in any sequence;
 * WriteFieldResult chains several runs with WriteSpacerRun and WriteSeparatorRun.
 * FindNextParagraphItem walks forward through the owning text body to find the item that follows a
 * field.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// Issues a fresh id for attributeValue and returns it. Body fields go into GetFieldValues() as
    /// id to value; header or footer fields go into GetFieldValues2() under the key of their owning
    /// header or footer. Because Dictionary.Add throws on a duplicate key, each id from
    /// NextFormattedId must be new.
    /// </summary>
    private string RecordHeaderFooterReference(string attributeValue, Field field)
    {
        string key = string.Empty;
        // Scans every header/footer group for the entry whose value equals the field's owning text
        // body. The loop does not break, so if several keys match, the last one visited wins.
        foreach (HeaderFooterType type in headerFooterImages.Keys)
        {
            Dictionary<string, HeaderFooter> dicEvenAndFirstHaderFooterTemp = this.headerFooterImages[type];
            foreach (string tempkey in dicEvenAndFirstHaderFooterTemp.Keys)
            {
                if (dicEvenAndFirstHaderFooterTemp[tempkey] == field.OwnerParagraph.OwnerTextBody as HeaderFooter)
                {
                     key = tempkey;
                }
            }
        }
        string uniqueID = NextFormattedId();
        if (!(field.OwnerParagraph.OwnerTextBody is HeaderFooter))
        {
            this.GetFieldValues().Add(uniqueID, attributeValue);
            return uniqueID;
        }
        // One inner map per header/footer key. It is created on first use and appended to
        // afterwards, so all values from one header share a bucket.
        if (this.GetFieldValues2().ContainsKey(key))
        {
            Dictionary<string, string> temp = this.fieldValues2[key];
            temp.Add(uniqueID, attributeValue);
        }
        else
        {
            Dictionary<string, string> dc = new Dictionary<string, string>();
            dc.Add(uniqueID, attributeValue);
            this.GetFieldValues2().Add(key, dc);
        }
        return uniqueID;
    }

    /// <summary>
    /// Returns the item after paragraph, crossing into later paragraphs of the same text body when
    /// paragraph is the last item in its own.
    /// </summary>
    private ParagraphBase FindNextParagraphItem(ParagraphBase paragraph)
    {
        if(paragraph.NextSibling != null)
        {
            // The 'as' cast yields null when the sibling is not a ParagraphBase.
            return paragraph.NextSibling as ParagraphBase;
        }
        Paragraph para = paragraph.OwnerParagraph;
        int index = para.ItemIndex();
        BodyRegion body = null;
        // Walks body items from the owner paragraph's ItemIndex(), skipping empty paragraphs. It
        // gives up with null at the first item that is not a Paragraph, such as a table, or when
        // the body runs out.
        while(index< para.OwnerTextBody.Items.Count)
        {
            body = para.OwnerTextBody.Items[index++];
            if(!(body is Paragraph))
            {
                return null;
            }
            if((body as Paragraph).Items.Count > 0)
            {
                return (body as Paragraph).Items[0] as ParagraphBase;
            }
        }
        return null;
    }

    /// <summary>
    /// Writes two runs. The first carries the field's run properties and a child element with one
    /// attribute, plus a second attribute when the field is locked. The second run holds the text
    /// uniqueID + Value + FormattingString followed by a whitespace node.
    /// </summary>
    private void WriteField2(Field field)
    {
        string temp;
        if(field.Type == FieldType.FieldAddressBlock)
        {
            temp = BookmarkStart.Decrypt("", 3);
        }
        else
        {
            temp = BookmarkStart.Decrypt("", 3);
        }
        string uniqueID = temp;
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3));
        if (field.IsLocked)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3));
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3));
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3), BookmarkStart.Decrypt("", 3));
        this.xmlWriter.WriteString(uniqueID + field.Value + field.FormattingString);
        this.xmlWriter.WriteWhitespace(BookmarkStart.Decrypt("", 3));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Emits five runs in fixed order: a marker run with the field's formatting, a text run with a
    /// prefix plus Value and FormattingString, a spacer run, a run holding field.Text, then a
    /// separator run. Each run is closed before the next opens, so the nesting stays balanced.
    /// </summary>
    private void WriteFieldResult(Field field)
    {
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.WriteRunProperties(field.CharacterFormat);
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        if (field.IsLocked)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.xmlWriter.WriteString(BookmarkStart.Decrypt("", 16) + field.Value + field.FormattingString);
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.WriteSpacerRun();
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16), BookmarkStart.Decrypt("", 16));
        this.xmlWriter.WriteString(field.Text);
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.WriteSeparatorRun();
    }

    private void WriteSpacerRun()
    {
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 11), BookmarkStart.Decrypt("", 11));
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 11), BookmarkStart.Decrypt("", 11));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 11), BookmarkStart.Decrypt("", 11), BookmarkStart.Decrypt("", 11));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    private void WriteSeparatorRun()
    {
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 6), BookmarkStart.Decrypt("", 6));
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 6), BookmarkStart.Decrypt("", 6));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 6), BookmarkStart.Decrypt("", 6), BookmarkStart.Decrypt("", 6));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The attribute holds field.Code, or the name from FieldTypeNames for field.Type when Code is
    /// null or empty.
    /// </summary>
    private void WriteFieldCode(Field field)
    {
        TextRange textrang;
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 9), BookmarkStart.Decrypt("", 9));
        string temp;
        if (!string.IsNullOrEmpty(field.Code))
        {
            temp = field.Code;
        }
        else
        {
            temp = FieldTypeNames.GetTypeNode(field.Type);
        }
        string str = temp;
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 9), BookmarkStart.Decrypt("", 9), str);
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 9), BookmarkStart.Decrypt("", 9));
        // Expects the field to have a next sibling. The text that is written comes from the item
        // two places after the field, and only when that item is a TextRange; otherwise the inner
        // element is left empty.
        textrang = field.NextSibling.NextSibling as TextRange;
        if (textrang != null)
        {
            this.WriteRunProperties(textrang.CharacterFormat);
            this.WriteTextRun(textrang.Text, textrang.CharacterFormat.IsDeleteRevision);
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Accepts null. In that case the run gets no run properties and the locked attribute is never
    /// written, but the marker element and its first attribute still are.
    /// </summary>
    private void WriteFieldStart(Field field)
    {
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 12), BookmarkStart.Decrypt("", 12));
        if (field != null)
        {
            this.WriteRunProperties(field.CharacterFormat);
        }
        this.xmlWriter.WriteStartElement(BookmarkStart.Decrypt("", 12), BookmarkStart.Decrypt("", 12));
        this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 12), BookmarkStart.Decrypt("", 12), BookmarkStart.Decrypt("", 12));
        if (field != null && field.IsLocked)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.Decrypt("", 12), BookmarkStart.Decrypt("", 12), BookmarkStart.Decrypt("", 12), BookmarkStart.Decrypt("", 12));
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes a start marker run with no formatting and no lock attribute, by passing null to
    /// WriteFieldStart.
    /// </summary>
    private void WriteFieldNULL()
    {
        this.WriteFieldStart(null);
    }
}
