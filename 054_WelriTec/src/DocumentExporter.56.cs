/*
 * Writes paragraph and character formatting as XML elements through the shared writer, along with
 * revision-tracking elements. Each format writer checks a numeric key or value on the format
 * before emitting anything, so properties that are not set produce no output. The revision helpers
 * open an element, add an id, author and date, and leave the element open. The caller writes any
 * nested content and then closes it, so the number of start and end calls must stay matched.
 * Revision ids come from a shared counter that increases with every revision element written.
 */
using System;
using System.Xml;

internal partial class DocumentExporter : System.IDisposable {
    /// <summary>
    /// Emits the element only when the format has a value for key 1145; the attribute is added only
    /// when MirrorIndents is false.
    /// </summary>
    private void WriteMirrorIndents(WelriTec.Formatting.ParagraphFormat format)
    {
        if(format.HasValue(1145))
        {
            writer.WriteStartElement("pStyle", namespaceMap["pStyle"]);

            if(!format.MirrorIndents)
            {
                writer.WriteAttribute("pStyle", "pStyle", namespaceMap["pStyle"], "pStyle");
            }

            writer.WriteEndElement();
        }

        return;
    }

    /// <summary>
    /// Same pattern as WriteMirrorIndents, keyed on 1410 and on SuppressAutoHyphens being false.
    /// </summary>
    private void WriteSuppressAutoHyphens(WelriTec.Formatting.ParagraphFormat format)
    {
        if(format.HasValue(1410))
        {
            writer.WriteStartElement("pStyle", namespaceMap["pStyle"]);

            if(!format.SuppressAutoHyphens)
            {
                writer.WriteAttribute("pStyle", "pStyle", namespaceMap["pStyle"], "pStyle");
            }

            writer.WriteEndElement();
        }

        return;
    }

    /// <summary>
    /// Post-increment returns the current value and then advances it: with counter at 0 this
    /// returns "0" and leaves 1, so ids are unique within one exporter instance.
    /// </summary>
    internal string NextRevisionId()
    {
        return (counter++).ToString();
    }

    /// <summary>
    /// Insert is checked before delete, so an item flagged as both is written as "ins". Returns
    /// false when neither applies, so the caller can write the item another way.
    /// </summary>
    private bool TryWriteRevision(WelriTec.Fields.ParagraphBase item)
    {
        if(item.IsInsertRevision)
        {
            WriteRevisionElement("ins", item);
            return true;
        }

        if(item.IsDeleteRevision)
        {
            WriteRevisionElement("del", item);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Leaves the started element open; the caller must write any content and call WriteEndElement.
    /// A null item is allowed and yields a bare element with only an id and possibly the document
    /// author.
    /// </summary>
    private void WriteRevisionElement(string elementName, WelriTec.Fields.ParagraphBase item)
    {
        // With a null item this is false, and no revision object is read.
        bool isInsert = (item != null) && item.CharacterFormat.IsInsertRevision;
        string author;
        writer.WriteStartElement(elementName, namespaceMap["rPr"]);
        writer.WriteAttributeString("rPr", namespaceMap["rPr"], NextRevisionId());

        string revisionAuthor = null;
        if(item != null)
        {
            revisionAuthor = isInsert ? item.CharacterFormat.InsertRevision.GetAuthor() : item.CharacterFormat.DeleteRevision.GetAuthor();
        }

        // Falls back to the document's built-in Author when the revision has no author; if that is
        // also empty, the author attribute is omitted.
        if(!string.IsNullOrEmpty(revisionAuthor))
        {
            author = revisionAuthor;
        }
        else
        {
            author = (document.BuiltinDocumentProperties == null) ? string.Empty : document.BuiltinDocumentProperties.Author;
        }

        if(!string.IsNullOrEmpty(author))
        {
            writer.WriteAttributeString("rPr", namespaceMap["rPr"], author);
        }

        // The date attribute is written only when there is an item, so markers from
        // WriteRevisionMarker carry no date.
        if(item != null)
        {
            System.DateTime date = isInsert ? item.CharacterFormat.InsertRevision.GetDateTime() : item.CharacterFormat.DeleteRevision.GetDateTime();
            writer.WriteAttributeString("rPr", namespaceMap["rPr"], ValueFormatter.FormatDateTimeCompact(date));
        }
    }

    private void WriteRevisionMarker(string elementName)
    {
        WriteRevisionElement(elementName, null);
        return;
    }

    /// <summary>
    /// Opens an element from a RevisionInfo; like WriteRevisionElement, it leaves the element open.
    /// </summary>
    private void WriteRevisionInfo(string elementName, RevisionInfo revision)
    {
        WriteRevisionAttributes(elementName, revision.GetAuthor(), revision.GetDateTime());
    }

    /// <summary>
    /// Unlike WriteRevisionElement, the author is written even when it is empty or null.
    /// </summary>
    private void WriteRevisionAttributes(string elementName, string author, System.DateTime date)
    {
        writer.WriteStartElement(elementName, namespaceMap["rPr"]);
        writer.WriteAttributeString("rPr", namespaceMap["rPr"], NextRevisionId());
        writer.WriteAttributeString("rPr", namespaceMap["rPr"], author);
        writer.WriteAttributeString("rPr", namespaceMap["rPr"], ValueFormatter.FormatDateTimeCompact(date));
    }

    /// <summary>
    /// Two elements are opened, the revision element and a nested one holding the earlier paragraph
    /// format, so the two closing calls end them innermost first.
    /// </summary>
    private void WriteParagraphFormatRevision(WelriTec.Formatting.ParagraphFormat format)
    {
        WriteRevisionInfo("pPrChange", format.FormatRevision);
        writer.WriteStartElement("pPrChange", namespaceMap["rPr"]);
        FormatParagraph(format.FormatRevision.GetFormat() as WelriTec.Formatting.ParagraphFormat, null, true);
        writer.WriteEndElement();
        writer.WriteEndElement();
        return;
    }

    /// <summary>
    /// Only one element is opened here, so one WriteEndElement closes the revision wrapper after
    /// the earlier character format is written inside it.
    /// </summary>
    private void WriteCharacterFormatRevision(WelriTec.Formatting.CharacterFormat format)
    {
        WriteRevisionInfo("rPrChange", format.FormatRevision);
        WriteCharacterFormat2(format.FormatRevision.GetFormat() as WelriTec.Formatting.CharacterFormat);
        writer.WriteEndElement();
        return;
    }

    /// <summary>
    /// WriteRevisionMarker leaves its element open and a second element is nested inside it, so the
    /// two end calls close both. Character formatting is written inside only when key 380 or 390
    /// has a value.
    /// </summary>
    private void WriteCharacterProperties(WelriTec.Formatting.CharacterFormat format)
    {
        WriteRevisionMarker("color");
        writer.WriteStartElement("color", namespaceMap["rPr"]);

        if(format.HasValue(380) || format.HasValue(390))
        {
            WriteCharacterFormat(format);
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Copies stored raw XML nodes straight to the underlying XmlWriter in list order. Only element
    /// nodes are written; text, comment and other node types are skipped.
    /// </summary>
    private void WriteXmlProperties(WelriTec.Formatting.FormatBase format)
    {
        if(format.HasXmlProps())
        {
            int index = 0, count = format.XmlProps.Count;

            for(; index < count; index++)
            {
                System.Xml.XmlNode node = format.XmlProps[index];

                if(node.NodeType == System.Xml.XmlNodeType.Element)
                {
                    node.WriteTo(writer.GetXmlWriter());
                }
            }
        }

        return;
    }

    /// <summary>
    /// Writes nothing unless key 1020 is present. Any alignment not listed, such as Left, goes to
    /// the default branch.
    /// </summary>
    private void WriteParagraphJustification(WelriTec.Formatting.ParagraphFormat format, WelriTec.Interface.IParagraphStyle style)
    {
        if(format.HasKey(1020))
        {
            writer.WriteStartElement("jc", namespaceMap["jc"]);

            switch(format.HorizontalAlignment)
            {
                case WelriTec.Documents.HorizontalAlignment.Center:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Right:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Justify:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Distribute:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
                case WelriTec.Documents.HorizontalAlignment.HightKashida:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
                case WelriTec.Documents.HorizontalAlignment.LowKashida:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
                case WelriTec.Documents.HorizontalAlignment.MediumKashida:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
                default:
                    writer.WriteAttribute("jc", "jc", namespaceMap["jc"], "jc");
                    break;
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns early when none of the six indent keys is present, so no empty element is written.
    /// </summary>
    private void WriteParagraphIndents(WelriTec.Formatting.ParagraphFormat format)
    {
        if(!format.HasKey(1160) && !format.HasKey(1150) && !format.HasKey(1170) && !format.HasKey(1165) && !format.HasKey(1155) && !format.HasKey(1175))
        {
            return;
        }

        writer.WriteStartElement("ind", namespaceMap["ind"]);

        // Character-unit indents are multiplied by 100 and the others by 20 before rounding. For
        // example, LeftIndentChars 1.5 gives "150" and LeftIndent 36 gives "720".
        if(format.HasKey(1165))
        {
            writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(format.LeftIndentChars * 100f));
        }

        if(format.HasKey(1160))
        {
            writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(format.LeftIndent * 20f));
        }

        if(format.HasKey(1155))
        {
            writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(format.RightIndentChars * 100f));
        }

        if(format.HasKey(1150))
        {
            writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(format.RightIndent * 20f));
        }

        // A negative first-line value is written as its absolute value, so -2 chars gives "200".
        // The same holds for FirstLineIndent below, where -18 gives "360".
        if(format.HasKey(1175))
        {
            if(format.FirstLineIndentChars < 0f)
            {
                writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(-1f * format.FirstLineIndentChars * 100f));
            }
            else
            {
                writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(format.FirstLineIndentChars * 100f));
            }
        }

        if(format.HasKey(1170))
        {
            if(format.FirstLineIndent < 0f)
            {
                writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(-1f * format.FirstLineIndent * 20f));
            }
            else
            {
                writer.WriteAttributeString("ind", namespaceMap["ind"], RoundToIntegerString(format.FirstLineIndent * 20f));
            }
        }

        writer.WriteEndElement();
    }
}
