internal partial class DocumentFieldWriter : System.IDisposable
{
    /// <summary>
    /// Writes the paragraph-property elements for one paragraph or revision format into the open
    /// writer, and the order of the calls below is the order the elements appear in the output.
    /// When isRevision is true, the style comes from the format's base format and the list format
    /// from the paragraph's list-format revision, not from the paragraph itself.
    /// </summary>
    private void WriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format, WelriTec.Documents.Paragraph paragraph, bool isRevision)
    {
        WelriTec.Interface.IParagraphStyle style = null;

        // A style is looked up only for a live paragraph, or for a revision whose format has a
        // base format. Otherwise style stays null and is passed as null to WriteParagraphStyle
        // further down.
        if (paragraph != null || (isRevision && format.BaseFormat != null))
        {
            if (isRevision)
                style = format.BaseFormat.OwnerBase as WelriTec.Interface.IParagraphStyle;
            else
                style = paragraph.GetStyle();

            // A style that is null or has an empty name writes no style reference.
            if (style != null && style.Name != "")
            {
                System.Collections.Generic.Dictionary<string, string> styleNameIds = document.StyleNameIds;

                // When the document's StyleNameIds map already holds this name as a value, the map
                // key is written instead of the style's own id, so the output refers to an id that
                // is already registered.
                if (styleNameIds.ContainsValue(style.Name))
                {
                    // The scan stops at the first key whose value equals the name and whose key,
                    // or cleaned value, equals StyleId. If no key matches, no style element is
                    // written.
                    foreach (string key in styleNameIds.Keys)
                    {
                        if (styleNameIds[key] != style.Name)
                            continue;

                        if (key != style.StyleId && styleNameIds[key].Replace("", string.Empty) != style.StyleId)
                            continue;

                        writer.StartElementInNamespace("", namespaceMap[""]);
                        writer.WriteFullAttribute("", "", namespaceMap[""], key);
                        writer.EndElement();
                        break;
                    }
                }
                else
                {
                    writer.StartElementInNamespace("", namespaceMap[""]);

                    // A style that is not in the map falls back to its name when StyleId is null
                    // or empty. For example, StyleId "" and Name "Heading" yields "Heading".
                    string styleId = !string.IsNullOrEmpty(style.StyleId) ? style.StyleId : style.Name;

                    writer.WriteFullAttribute("", "", namespaceMap[""], styleId.Replace("", string.Empty));
                    writer.EndElement();
                }
            }
        }

        // Clearing the shared inStyleBlock flag before WriteCellStyle means the cell style is
        // written at most once until other code sets the flag again.
        if (paragraph != null && paragraph.IsInCell && inStyleBlock)
        {
            inStyleBlock = false;
            WriteCellStyle(paragraph);
        }

        // Each HasValue or HasKey check below emits its element only when that property is
        // explicitly present on the format.
        if (format.HasValue(1461))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            writer.WriteFullAttribute("", "", namespaceMap[""], format.DivId.ToString());
            writer.EndElement();
        }

        // For this toggle and the ones that follow in the same pattern, the bare element stands
        // for true, and an attribute is added only when the value is false.
        if (format.HasKey(1050))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (!format.KeepFollow)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        if (format.HasKey(1040))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (!format.KeepLines)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        // Unlike the neighbouring toggles, this element is emitted only when the key is present
        // and the value is false.
        if (format.HasKey(1090) && !format.OverflowPunc)
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        if (format.HasKey(1060))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (!format.PageBreakBefore)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        // A non-default frame is written through WriteParagraph. Otherwise, a paragraph in a cell
        // whose style format is a frame, while its own format is not, gets a frame written with
        // true. This happens only when the object two owners above its text body is a Table that
        // is not itself a frame.
        if (!format.Frame.IsDefault)
        {
            WriteParagraph(format);
        }
        else if (paragraph != null && paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat != null
            && paragraph.ParaStyle.ParagraphFormat.IsFrame && !format.IsFrame && paragraph.IsInCell)
        {
            WelriTec.Table table = paragraph.OwnerTextBody.Owner.Owner as WelriTec.Table;

            if (table != null && !table.IsFrame)
                WriteParagraphFrame(format, true);
        }

        if (format.HasKey(1080))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (!format.WordWrap)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        // These three elements carry no attribute and are written only when the key is present and
        // the value is true.
        if (format.HasKey(1100) && format.TopLinePunctuation)
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            writer.EndElement();
        }

        if (format.HasKey(1130) && format.SuppressLineNumbers)
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            writer.EndElement();
        }

        if (format.HasKey(1660) && format.FrameSuppressOverlap)
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            writer.EndElement();
        }

        // These four elements always carry an attribute when their key is present, and the flag
        // chooses which value is written.
        if (format.HasKey(1470))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (format.IsWidowControl)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            else
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        if (format.HasKey(1240))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (format.AutoSpaceDE)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            else
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        if (format.HasKey(1250))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (format.AutoSpaceDN)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            else
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        if (format.HasKey(1270))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (format.AdjustRightIndent)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            else
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        if (format.HasKey(1260))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (format.SnapToGrid)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            else
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        // Auto alignment writes nothing. Any other value is converted by AlignmentConverter and
        // lowercased.
        if (format.TextAlignment != WelriTec.Documents.TextAlignment.Auto)
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            writer.WriteFullAttribute("", "", namespaceMap[""], AlignmentConverter.ToXmlName(format.TextAlignment).ToLower());
            writer.EndElement();
        }

        // List formatting is written only when the format's owner is a paragraph. A revision uses
        // the old format taken from the paragraph's list-format revision.
        if (format.OwnerBase is WelriTec.Documents.Paragraph)
        {
            WelriTec.Formatting.ListFormat listFormat;

            if (isRevision)
                listFormat = (format.OwnerBase as WelriTec.Documents.Paragraph).ListFormat.FormatRevision.GetOldFormat()
                    as WelriTec.Formatting.ListFormat;
            else
                listFormat = paragraph.ListFormat;

            WriteListFormat(listFormat, isRevision);
        }

        WriteBorders(format, 8);
        WriteShading(format);
        WriteTabs(format);

        if (format.HasKey(1560))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            // As with the toggles above, only a false value adds an attribute, here the lowercased
            // text "false".
            if (!format.IsBidi)
                writer.WriteFullAttribute("", "", namespaceMap[""], format.IsBidi.ToString().ToLower());
            writer.EndElement();
        }

        WriteSpacing(format);
        WriteIndents(format);

        if (format.HasKey(1022))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            if (!format.IsContextualSpacing)
                writer.WriteFullAttribute("", "", namespaceMap[""], "");
            writer.EndElement();
        }

        WriteHyphenation(format);
        WriteMirrorIndents(format);
        // Receives the style resolved at the start of the method, which may be null.
        WriteParagraphStyle(format, style);

        if (format.HasKey(1280))
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
            // OutlineLevel is cast to byte and written as its decimal text.
            writer.WriteEncodedAttribute("", namespaceMap[""], ((byte)format.OutlineLevel).ToString());
            writer.EndElement();
        }

        // The paragraph mark's character formatting is nested inside these paragraph properties.
        if (paragraph != null)
            WriteCharacterProperties(paragraph.BreakCharacterFormat);

        // Section properties are attached here only to the last item of a section that has a
        // following section. The paragraph must have no next sibling and no next item, and its
        // normalized text must contain no carriage return.
        if (paragraph != null && paragraph.NextSibling == null && paragraph.OwnerTextBody != null
            && paragraph.IsEndOfSection && paragraph.GetNextItem() == null)
        {
            WelriTec.Section section = paragraph.GetOwnerSection();

            if (section != null && section.NextSibling != null)
            {
                string text = NormalizeLineBreaks(paragraph.Text);

                if (!text.Contains("\r"))
                    WriteSection(section);
            }
        }

        // Revision details are written only for changed formats. Any stored XML properties are
        // then written last.
        if (format.IsChangedFormat)
            WriteParagraphRevision(format);

        WriteXmlProperties(format);
    }
}
