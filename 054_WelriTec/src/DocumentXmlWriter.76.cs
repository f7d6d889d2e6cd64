using System.Collections.Generic;

internal partial class DocumentXmlWriter : System.IDisposable
{
    /// <summary>
    /// Writes the paragraph-level property elements for one paragraph to xmlWriter in a fixed
    /// order, each mostly gated by paragraphFormat.HasValue so that only properties the format
    /// actually carries are emitted. paragraph may be null; the style, table-style, break-format
    /// and section steps are then skipped and the output comes only from paragraphFormat, which is
    /// used without a null check.
    /// </summary>
    private void WriteParagraph(WelriTec.Formatting.ParagraphFormat paragraphFormat, WelriTec.Documents.Paragraph paragraph)
    {
        WelriTec.Interface.IParagraphStyle style = null;
        if (paragraph != null)
        {
            style = paragraph.GetStyle();
        }
        // A style is written only when one exists and its name differs from one fixed name, so a
        // paragraph with that style gets no pStyle element.
        if (style != null && style.Name != Spire.CompoundFile.Doc.ClipboardData.b("oTeWLsS_T8XkpZ30SrvPEA==", 12))
        {
            xmlWriter.WriteStartElement("pStyle", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            // The shared context map is keyed by style id, and its values are style names.
            Dictionary<string, string> dictionary = context.StyleNameIds;
            // The loop writes val only for an entry whose value is the style's name and whose key
            // is the style's own StyleId. For example, {"Heading1" -> "heading 1"} with Name
            // "heading 1" and StyleId "Heading1" gives val="Heading1". If StyleId were "H1", no
            // entry matches and pStyle is closed with no val attribute.
            if (dictionary.ContainsValue(style.Name))
            {
                foreach (string key in dictionary.Keys)
                {
                    if (dictionary[key] == style.Name && key == style.StyleId)
                    {
                        xmlWriter.WriteAttributeString("w", "val", null, style.StyleId);
                        break;
                    }
                }
            }
            else
            {
                // Names missing from the map are written directly as val, with every occurrence of
                // one fixed substring removed.
                xmlWriter.WriteAttributeString("w", "val", null, style.Name.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 12), string.Empty));
            }
            xmlWriter.WriteEndElement();
        }
        // isFinished is shared writer state that is cleared here. Later in-cell paragraphs
        // therefore skip WriteTableStyleElement until something sets the flag again.
        if (paragraph != null && paragraph.IsInCell && isFinished)
        {
            isFinished = false;
            WriteTableStyleElement(paragraph);
        }
        // The bare element means the property is on. val="0" is added only for an explicit false,
        // which keeps false distinct from unset, where nothing is written.
        if (paragraphFormat.HasValue(10))
        {
            xmlWriter.WriteStartElement("keepNext", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            if (!paragraphFormat.KeepFollow)
            {
                xmlWriter.WriteAttributeString("w", "val", null, "0");
            }
            xmlWriter.WriteEndElement();
        }
        if (paragraphFormat.HasValue(6))
        {
            xmlWriter.WriteStartElement("keepLines", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            if (!paragraphFormat.KeepLines)
            {
                xmlWriter.WriteAttributeString("w", "val", null, "0");
            }
            xmlWriter.WriteEndElement();
        }
        // Only an explicit false is written here. A set true value produces no element.
        if (paragraphFormat.HasValue(89) && !paragraphFormat.OverflowPunc)
        {
            xmlWriter.WriteStartElement("overflowPunct", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            xmlWriter.WriteAttributeString("w", "val", null, "0");
            xmlWriter.WriteEndElement();
        }
        if (paragraphFormat.HasValue(12))
        {
            xmlWriter.WriteStartElement("pageBreakBefore", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            if (!paragraphFormat.PageBreakBefore)
            {
                xmlWriter.WriteAttributeString("w", "val", null, "0");
            }
            xmlWriter.WriteEndElement();
        }
        // A paragraph that is itself a frame gets its borders through this overload. Otherwise,
        // frame properties inherited from the paragraph style are written only for an in-cell
        // paragraph whose text body's owner's owner is a table that is not itself a frame.
        if (paragraphFormat.IsFrame)
        {
            WriteBorders(paragraphFormat);
        }
        else if (paragraph != null && paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat != null && paragraph.ParaStyle.ParagraphFormat.IsFrame && paragraph.IsInCell)
        {
            WelriTec.Table table = paragraph.OwnerTextBody.Owner.Owner as WelriTec.Table;
            if (table != null && !table.IsFrame)
            {
                WriteFrameProperties(paragraphFormat, true);
            }
        }
        if (paragraphFormat.HasValue(11))
        {
            xmlWriter.WriteStartElement("widowControl", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            // When the value is true, the attribute is written with a null value. Only false
            // writes "0".
            if (paragraphFormat.IsWidowControl)
            {
                xmlWriter.WriteAttributeString("w", "val", null, null);
            }
            else
            {
                xmlWriter.WriteAttributeString("w", "val", null, "0");
            }
            xmlWriter.WriteEndElement();
        }
        if (paragraphFormat.HasValue(81))
        {
            xmlWriter.WriteStartElement("autoSpaceDE", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            if (paragraphFormat.AutoSpaceDE)
            {
                xmlWriter.WriteAttributeString("w", "val", null, null);
            }
            else
            {
                xmlWriter.WriteAttributeString("w", "val", null, "0");
            }
            xmlWriter.WriteEndElement();
        }
        if (paragraphFormat.HasValue(82))
        {
            xmlWriter.WriteStartElement("autoSpaceDN", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            if (paragraphFormat.AutoSpaceDN)
            {
                xmlWriter.WriteAttributeString("w", "val", null, null);
            }
            else
            {
                xmlWriter.WriteAttributeString("w", "val", null, "0");
            }
            xmlWriter.WriteEndElement();
        }
        if (paragraphFormat.HasValue(80))
        {
            xmlWriter.WriteStartElement("wordWrap", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            if (paragraphFormat.AdjustRightIndent)
            {
                xmlWriter.WriteAttributeString("w", "val", null, null);
            }
            else
            {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            }
            xmlWriter.WriteEndElement();
        }
        if (paragraphFormat.HasValue(90))
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            if (paragraphFormat.SnapToGrid)
            {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            }
            else
            {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            }
            xmlWriter.WriteEndElement();
        }
        // Auto alignment is omitted. Any other value is written as its lowercased enum name, so
        // Center becomes "center".
        if (paragraphFormat.TextAlignment != WelriTec.Documents.TextAlignment.Auto)
        {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), paragraphFormat.TextAlignment.ToString().ToLower());
            xmlWriter.WriteEndElement();
        }
        // The order of these calls fixes the order of the output elements. This overload receives
        // the possibly null paragraph.
        WriteParagraph(paragraph);
        WriteBorders(paragraphFormat, 8);
        WriteShading(paragraphFormat);
        WriteTabs(paragraphFormat);
        if (paragraphFormat.HasValue(31))
        {
            xmlWriter.WriteStartElement("bidi", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            // The val attribute appears only when IsBidi is false, and then holds "false". A true
            // value writes the bare element.
            if (!paragraphFormat.IsBidi)
            {
                xmlWriter.WriteAttributeString("w", "val", null, paragraphFormat.IsBidi.ToString().ToLower());
            }
            xmlWriter.WriteEndElement();
        }
        WriteSpacing(paragraphFormat);
        WriteIndentation(paragraphFormat);
        // contextualSpacing is written only when it is both set and true, with no val attribute.
        if (paragraphFormat.IsContextualSpacing && paragraphFormat.HasValue(71))
        {
            xmlWriter.WriteStartElement("contextualSpacing", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            xmlWriter.WriteEndElement();
        }
        WriteSuppressAutoHyphens(paragraphFormat);
        WriteParagraphMirrorIndents(paragraphFormat);
        // The resolved style is passed along so that WriteParagraphFormat can compare against it.
        // style is null when the paragraph or its style is null.
        WriteParagraphFormat(paragraphFormat, style);
        // The level is truncated to a byte, and only 0 to 8 is written. For example, level 2
        // writes "2", while 9 or any value that wraps to 9 or more is skipped.
        if (paragraphFormat.HasValue(56) && (byte)paragraphFormat.OutlineLevel < 9)
        {
            xmlWriter.WriteStartElement("outlineLvl", Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12), ((byte)paragraphFormat.OutlineLevel).ToString());
            xmlWriter.WriteEndElement();
        }
        if (paragraph != null)
        {
            // The paragraph mark's own character formatting is written inside the paragraph
            // properties.
            WriteCharacterFormat3(paragraph.BreakCharacterFormat);
        }
        // Section properties are attached to the last paragraph of a non-header/footer body. This
        // applies only when that body belongs to a section with a following section.
        if (paragraph != null && paragraph.NextSibling == null && paragraph.OwnerTextBody != null && !(paragraph.OwnerTextBody is WelriTec.HeaderFooter))
        {
            WelriTec.Section section = paragraph.OwnerTextBody.Owner as WelriTec.Section;
            if (section != null && section.NextSibling != null)
            {
                // After line endings are normalised, a paragraph whose text still contains "\r"
                // does not get the section written here.
                string text = NormalizeLineEndings(paragraph.Text);
                if (!text.Contains("\r"))
                {
                    WriteSection(section);
                }
            }
        }
        // For changed formatting, author information is written, then an empty element. Two end
        // elements follow, which close one more element than is started in this block, so they
        // depend on WriteDocumentAuthor leaving one open.
        if (paragraphFormat.IsChangedFormat)
        {
            WriteDocumentAuthor(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        // This runs last for every call, so its output follows all the elements above.
        WriteXmlProperties(paragraphFormat);
    }
}
