/*
 * Writes text-box line formatting and internal margins to the XML output, decides which items to
 * skip while fields are open, and copies custom XML items into the output while recording the
 * images and entries they reference. WriteItem writes an element, its run properties and a
 * filtered XML stream. When the item has entries or images, ReadItemStream pairs strings read from
 * the stream with the values FilterXml returns, matching them by index, and sends each pair to
 * image or entry registration. Images and entries are filed under the container that owns them: a
 * header or footer, a footnote or endnote, a comment, or the body. ShouldSkipParagraph reads
 * fieldStack and pops it when an embedded field ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable {

    /// <summary>
    /// Writes one element only when at least one of the two lookups returns a name. When both
    /// return null, nothing is written for the text box format.
    /// </summary>
    private void WriteTextBoxFormat(TextBoxFormat A_0)
    {
        string dashName, styleName;
        dashName = GetDashName(A_0.LineDashing);
        styleName = GetLineStyleName(A_0.LineStyle);
        if ((dashName != null) || (styleName != null))
        {
            xmlWriter.WriteStartElement("", "");
            if (dashName != null)
            {
                xmlWriter.WriteAttributeString("", dashName);
            }
            if (styleName != null)
            {
                xmlWriter.WriteAttributeString("", styleName);
            }
            xmlWriter.WriteEndElement();
        }
        return;

    }

    /// <summary>
    /// Any dashing value not listed here returns null, which WriteTextBoxFormat treats as no
    /// attribute.
    /// </summary>
    private string GetDashName(WelriTec.LineDashing A_0)
    {
        switch (A_0)
        {
            case WelriTec.LineDashing.DashGEL:
                return "";

            case WelriTec.LineDashing.LongDashGEL:
                return "";

            case WelriTec.LineDashing.DashDotGEL:
                return "";

            case WelriTec.LineDashing.LongDashDotGEL:
                return "";

            case WelriTec.LineDashing.LongDashDotDotGEL:
                return "";

            case WelriTec.LineDashing.Dot:
                return "";

        }
        return null;
    }

    /// <summary>
    /// Follows the same rule as GetDashName: styles not listed return null, and the attribute is
    /// left out.
    /// </summary>
    private string GetLineStyleName(TextBoxLineStyle A_0)
    {
        switch (A_0)
        {
            case TextBoxLineStyle.Double:
                return "";

            case TextBoxLineStyle.Triple:
                return "";

            case TextBoxLineStyle.ThickThin:
                return "";

            case TextBoxLineStyle.ThinThick:
                return "";

        }
        return null;
    }

    /// <summary>
    /// Writes all four internal margins as one attribute value, each rounded to three decimals. For
    /// example, a left margin of 7.2000003 becomes 7.2. XmlConvert formats the numbers without
    /// regard to culture.
    /// </summary>
    private void WriteTextBox(TextBox A_0)
    {
        float top, right, bottom;
        float left = A_0.Format.InternalMargin.Left;
        string margins;
        if ((left != 0))
        {
            left = (float)Math.Round(left, 3);
        }
        top = A_0.Format.InternalMargin.Top;
        if ((top != 0))
        {
            top = (float)Math.Round(top, 3);
        }
        right = A_0.Format.InternalMargin.Right;
        if ((right != 0))
        {
            right = (float)Math.Round(right, 3);
        }
        bottom = A_0.Format.InternalMargin.Bottom;
        if ((bottom != 0))
        {
            bottom = (float)Math.Round(bottom, 3);
        }
        // The concatenation order sets the layout of the value as left, top, right, bottom.
        // Reordering these lines changes which side each number applies to.
        margins = string.Empty;
        margins = margins + System.Xml.XmlConvert.ToString(left) + "";
        margins = margins + System.Xml.XmlConvert.ToString(top) + "";
        margins = margins + System.Xml.XmlConvert.ToString(right) + "";
        margins = margins + System.Xml.XmlConvert.ToString(bottom) + "";
        xmlWriter.WriteAttributeString("", margins);
    }

    /// <summary>
    /// Returns true when the item must not be written. A picture inside an open embed field is
    /// skipped, and one inside an open shape field is kept. Field and field-mark items are skipped
    /// only inside an embed field. Any other item is skipped while any field is open.
    /// </summary>
    bool ShouldSkipParagraph(ParagraphBase A_0)
    {
        if ((A_0 is DocPicture) && (fieldStack != null) && (fieldStack.Count > 0))
        {
            Field currentField = fieldStack.Peek();
            if ((currentField != null) && (currentField.Type == FieldType.FieldEmbed))
            {
                return true;
            }
            if ((currentField != null) && (currentField.Type == FieldType.FieldShape))
            {
                return false;
            }
        }

        if ((A_0 is Field) || (A_0 is FieldMark))
        {
            if ((fieldStack == null) || (fieldStack.Count <= 0))
            {
                return false;
            }
            Field openField = fieldStack.Peek();
            if ((openField == null) || (openField.Type != FieldType.FieldEmbed))
            {
                return false;
            }
            // Popping on the end mark closes the embed field, so later items are written again.
            // The end mark itself is still skipped, because true is returned after the pop.
            if ((A_0 is FieldMark))
            {
                if (((FieldMark)A_0).Type == FieldMarkType.FieldEnd)
                {
                    fieldStack.Pop();
                }
            }
            return true;
        }

        // Also reached by pictures whose top field is neither an embed nor a shape field.
        if ((fieldStack != null))
        {
            if ((fieldStack.Count != 0))
            {
                return true;
            }
        }
        return false;
    }

    private void WriteItem(XmlParagraph A_0)
    {
        List<string> values;
        Stream stream;
        // Without a package there is nowhere to store related parts, so the item is dropped before
        // any element is started.
        if (document.DocxPackage == null)
        {
            return;
        }
        xmlWriter.WriteStartElement("", "");
        WriteRunProperties(A_0.GetCharacterFormat());
        // Items with images or entries need their references registered as well as filtered. Plain
        // items are only filtered, and the collected values are discarded.
        if ((A_0.GetEntries().Count != 0) || (A_0.GetImages().Count != 0))
        {
            stream = ReadItemStream(A_0);
        }
        else
        {
            values = new List<string>();
            stream = FilterXml(A_0.GetStream(), ref values);
        }
        XmlReader reader = CreateReader(stream);
        // Passing false means default attributes from the reader's schema are not added to the
        // copied nodes.
        xmlWriter.WriteNode(reader, false);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Reads the item stream twice: once for keys and once for filtered values. The loop pairs the
    /// two lists by index, so they must be in the same order, and values needs at least as many
    /// items as keys or values[i] throws.
    /// </summary>
    private Stream ReadItemStream(XmlParagraph A_0)
    {
        List<string> values = new List<string>();
        List<string> keys;
        Stream result;
        keys = ReadXmlStrings(A_0.GetStream());
        result = FilterXml(A_0.GetStream(), ref values);
        int count = keys.Count;
        for (int i = 0; i < count; i++)
        {
            string key = keys[i];
            string value = values[i];
            // A key found among the images goes to image registration, and the entry handling
            // below is skipped.
            if (A_0.GetImages().ContainsKey(key))
            {
                AddItemToPart(A_0, key, value);
                continue;
            }
            var entry = A_0.GetEntries()[key];
            string entryKey = entry.Key.ToString();
            // Every non-image entry is registered before its kind is checked. The relationship and
            // flag steps below come in addition to that registration.
            RegisterParagraphEntry((ParagraphBase)A_0, value, entry);
            if ((entryKey == ""))
            {
                AddRelationship(entryKey, entry.Value.ToString());
            }
            else
            {
                if ((entryKey == ""))
                {
                    AddRelationship(entryKey, entry.Value.ToString());
                }
                else
                {
                    // This branch sets hasOleEmbedded and reprocesses the item's whole stream for
                    // this entry. Any other kind only sets hasDocumentProperties.
                    if ((entryKey == "") || (entryKey == ""))
                    {
                        hasOleEmbedded = true;
                        ProcessXmlStream(A_0.GetStream());
                    }
                    else
                    {
                        hasDocumentProperties = true;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Files the image under the value string in the collection for its owning container.
    /// Afterwards one of two flags is set, depending on whether the image is a metafile.
    /// </summary>
    private void AddItemToPart(XmlParagraph A_0, string A_1, string A_2)
    {
        ImageEntry image = null;
        DocumentObject owner;
        if (!A_0.GetImages().ContainsKey(A_1))
        {
            return;
        }
        image = A_0.GetImages()[A_1];
        owner = FindOwnerContainer(A_0);
        if ((owner is HeaderFooter))
        {
            RegisterHeaderFooterImage(A_2, ((HeaderFooter)owner), image);
        }
        else
        {
            // Covers containers one level below a header or footer, which FindOwnerContainer
            // returns as themselves.
            if ((owner.Owner is HeaderFooter))
            {
                RegisterHeaderFooterImage(A_2, ((HeaderFooter)owner.Owner), image);
            }
            else
            {
                if ((owner is Footnote))
                {
                    if ((((Footnote)owner).FootnoteType == FootnoteType.Footnote))
                    {
                        GetFootnoteImages().Add(A_2, image);
                    }
                    else
                    {
                        GetEndnoteImages().Add(A_2, image);
                    }
                }
                else
                {
                    if ((owner is Comment))
                    {
                        GetCommentImages().Add(A_2, image);
                    }
                    else
                    {
                        GetBodyImages().Add(A_2, image);
                    }
                }
            }
        }

        if (image.IsMetafile())
        {
            hasFootnotes = true;
            return;
        }
        hasBitmapPicture = true;
    }

    /// <summary>
    /// Climbs from the item to its paragraph, going through the OLE object's paragraph or two
    /// levels up for inline content controls. From there it goes to the text body, and tables are
    /// left through the table's own body. Returns the header or footer when the body is one or sits
    /// in a text box anchored in one. Otherwise returns the body's owner.
    /// </summary>
    private DocumentObject FindOwnerContainer(XmlParagraph A_0)
    {
        DocumentObject owner = A_0.Owner;
        Paragraph paragraph = null;
        if ((A_0.Owner is DocOleObject))
        {
            owner = ((DocOleObject)A_0.Owner).OwnerParagraph;
        }
        if ((owner.DocumentObjectType == DocumentObjectType.SDTInlineContent))
        {
            paragraph = owner.Owner.Owner as Paragraph;
        }
        else
        {
            if ((owner.DocumentObjectType == DocumentObjectType.Paragraph))
            {
                paragraph = owner as Paragraph;
            }
        }
        TableCell cell = paragraph.Owner as TableCell;
        DocumentObject body;
        if ((cell == null))
        {
            body = paragraph.Owner;
        }
        else
        {
            body = cell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        DocumentObject container = body.Owner;
        HeaderFooter headerFooter;
        if ((container is TextBox) && (((TextBox)container).OwnerParagraph != null))
        {
            headerFooter = ((TextBox)container).OwnerParagraph.OwnerTextBody as HeaderFooter;
        }
        else
        {
            headerFooter = body as HeaderFooter;
        }
        if ((headerFooter == null))
        {
            return container;
        }
        return headerFooter;
    }

    /// <summary>
    /// Walks the owner chain up to the first header or footer. An entry outside any header or
    /// footer goes to the body collection.
    /// </summary>
    private void RegisterParagraphEntry(ParagraphBase A_0, string A_1, System.Collections.DictionaryEntry A_2)
    {
        var owner = ((Paragraph)A_0.OwnerBase).Owner;
        while ((owner != null) && !(owner is HeaderFooter))
        {
            owner = owner.Owner;
        }
        if ((owner is HeaderFooter))
        {
            RegisterHeaderFooterEntry(A_1, ((HeaderFooter)owner), A_2);
            return;
        }
        GetBodyEntries().Add(A_1, A_2);
    }

    /// <summary>
    /// Groups entries by header or footer under the key from FindHeaderFooterKey, creating the
    /// inner dictionary on first use. If no key is found, the entry is dropped. Adding the same
    /// value twice to one inner dictionary throws ArgumentException.
    /// </summary>
    private void RegisterHeaderFooterEntry(string A_0, HeaderFooter A_1, System.Collections.DictionaryEntry A_2)
    {
        string key = FindHeaderFooterKey(A_1);
        if (key == null)
        {
            return;
        }
        Dictionary<string, System.Collections.DictionaryEntry> entries;
        if (GetHeaderFooterEntries().ContainsKey(key))
        {
            entries = GetHeaderFooterEntries()[key];
        }
        else
        {
            entries = new Dictionary<string, System.Collections.DictionaryEntry>();
            GetHeaderFooterEntries().Add(key, entries);
        }

        entries.Add(A_0, A_2);
    }
}
