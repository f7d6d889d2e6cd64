    /*
     * Turns the pending RTF formatting state held in izo into numbered properties on the current
     * container, routes parser command codes, and tracks group nesting. ApplyPendingFormatting
     * first writes any pending baseline font and kerning (while iyr is set) and then opens a
     * paragraph, list item or cell as the current container type requires. After that it writes
     * font, kerning, colours, spacing, indents, alignment and the in-table flag, comparing against
     * the baselines iys and iyt. BeginGroup and EndGroup share izo.Depth and izo.SavedDepth; while
     * SavedDepth is nonzero they only move Depth.
     */
    using System;
    using System.Collections.Generic;
    using RenvoNex.Implementation.IO.Common;

    internal partial class DocumentStyleApplier : RtfParserBase, System.IDisposable {
        /// <summary>
        /// Every property is added through iwp() with Normal precedence and, apart from alignment
        /// and the in-table flag, only when its value differs from zero or from a recorded
        /// baseline.
        /// </summary>
        private void ApplyPendingFormatting() {
            short fontIndex = 0;
            ContainerNode node;

            if (iyr) {
                // A missing font (-1) falls back to entry 0 only when entry 0's sut.kkq() is true;
                // otherwise -1 is kept and no font property is written.
                fontIndex = izo.FontSize == -1 && iyx[0].sut.kkq() ? (short)0 : izo.FontSize;
                if (fontIndex != -1) {
                    string fontName = iyx[(int)fontIndex].sus;
                    // Null, Wingdings-prefixed and Symbol names are not emitted as the text font,
                    // and the baseline is recorded as -1.
                    if (fontName == null
                        || fontName.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase)
                        || fontName.Equals("Symbol", StringComparison.OrdinalIgnoreCase)) {
                        fontIndex = -1;
                    }
                    else {
                        // The font value is resolved before its first use, so the property
                        // receives the resolved sut.
                        if (iyx[(int)fontIndex].sut.kkq()) {
                            ResolveFont(fontIndex);
                        }
                        node = this.iwp();
                        node.hyk(PropertyPrecedence.Normal, 22, iyx[(int)fontIndex].sut);
                    }
                }
                if (izo.Kerning != iye) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 21, new PropertyValue(LengthUnits.Twips, (int)izo.Kerning));
                }
                // These baselines let the later checks skip a font or kerning that equals what was
                // already written; clearing iyr makes this block run once.
                iys = fontIndex;
                iyt = izo.Kerning;
                iyr = false;
            }

            izx();
            if (this.iwq().hyf() == MetaContainerType.Document) {
                ivz(MetaContainerType.Paragraph, false);
            }
            else if (this.iwq().hyf() == MetaContainerType.Table) {
                EndCurrentCell();
                IncrementCellCount();
            }
            else if (this.iwq().hyf() == MetaContainerType.TableRow) {
                IncrementCellCount();
            }
            else if (this.iwq().hyf() == MetaContainerType.List) {
                ivz(MetaContainerType.ListItem, false);
                // Counts one more item on the CellRows entry selected by iyp.Flags and iyp.Mode.
                CellRows[(int)iyp.Flags].Pairs[(int)iyp.Mode].Delay++;
            }

            ContainerNode cell = this.iwq();
            if (cell.hyf() == MetaContainerType.TableCell) {
                MimeNode content = this.iwq().hyk();
                MimeNode firstChild = content.FirstChild();
                // A cell that already holds content gets a fresh paragraph, so new text does not
                // join the earlier child.
                if (!firstChild.IsNull()) {
                    ivz(MetaContainerType.Paragraph, false);
                }
            }

            ContainerNode current = this.iwq();
            // List items receive no character font, kerning or colour properties here.
            if (current.hyf() != MetaContainerType.ListItem) {
                short font = izo.FontSize;
                // For example, with iys = 2 and FontSize = 2 no font property is written and iyn
                // stays 2; with FontSize = 5 naming an ordinary font, the property for entry 5 is
                // added and iyn becomes 5.
                bool keepPrevious = izo.FontSize == -1 || izo.FontSize == iys;
                if (!keepPrevious) {
                    string fontName = iyx[(int)izo.FontSize].sus;
                    keepPrevious = fontName == null
                        || fontName.StartsWith("Wingdings", StringComparison.OrdinalIgnoreCase)
                        || fontName.Equals("Symbol", StringComparison.OrdinalIgnoreCase);
                }
                if (keepPrevious) {
                    font = iys;
                }
                else {
                    if (iyx[(int)izo.FontSize].sut.kkq()) {
                        ResolveFont(izo.FontSize);
                    }
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 22, iyx[(int)izo.FontSize].sut);
                }
                iyn = font;

                if (izo.Kerning != iyt) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 21, new PropertyValue(LengthUnits.Twips, (int)izo.Kerning));
                }
                iyo = izo.Kerning;

                if (izo.ColorIndex != 0) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 20, new PropertyValue(new PackedColor((uint)izo.ColorIndex)));
                }
                // The colour index is recorded in iym even when zero and therefore not emitted.
                iym = izo.ColorIndex;

                if (izo.GetColor() != 16777215) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 25, new PropertyValue(new PackedColor((uint)izo.GetColor())));
                }
                // The second colour is recorded in iyl even when it equals 16777215 and was
                // skipped.
                iyl = izo.GetColor();
            }

            if (izo.SpaceBefore != 0) {
                node = this.iwp();
                node.hyk(PropertyPrecedence.Normal, 30, new PropertyValue(LengthUnits.Twips, (int)izo.SpaceBefore));
            }
            if (izo.SpaceAfter != 0) {
                node = this.iwp();
                node.hyk(PropertyPrecedence.Normal, 31, new PropertyValue(LengthUnits.Twips, (int)izo.SpaceAfter));
            }

            ContainerNode paragraph = this.iwq();
            if (paragraph.hyf() != MetaContainerType.ListItem) {
                if (izo.FirstLineIndent != 0) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 32, new PropertyValue(LengthUnits.Twips, (int)izo.FirstLineIndent));
                }
                if (izo.RightIndent != 0) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 33, new PropertyValue(LengthUnits.Twips, (int)izo.RightIndent));
                }
                if (izo.Indent != 0) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 24, new PropertyValue(LengthUnits.Twips, (int)izo.Indent));
                }
                // Only alignment values 1 to 3 are cast to TextAlign; 0 and anything of 4 or more
                // add nothing.
                if (izo.Alignment != 0 && izo.Alignment < 4) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 23, new PropertyValue((TextAlign)izo.Alignment));
                }
                if (izo.IsInTable) {
                    node = this.iwp();
                    node.hyk(PropertyPrecedence.Normal, 11, new PropertyValue(izo.IsInTable));
                }
            }

            // Marks the state as changed and clears iyg.
            izo.IsDirty = true;
            iyg = false;
        }
        /// <summary>
        /// Codes not listed, including 6, are ignored; cases 4, 5 and 7 read their segment from
        /// izg.kft().
        /// </summary>
        private void DispatchCommand(ushort A_0) {
            switch (A_0) {
                case 1:
                    CloseContainers();
                    break;
                case 2:
                    BeginGroup();
                    break;
                case 3:
                    EndGroup();
                    break;
                case 4:
                    SkipSegment(izg.kft());
                    break;
                case 5:
                    ParseDestination(izg.kft());
                    break;
                case 7:
                    ProcessRtfText(izg.kft());
                    break;
            }
        }
        private void BeginGroup() {
            // While SavedDepth is set, a nested group only raises Depth and does not open a new
            // izo group.
            if (izo.SavedDepth != 0) {
                izo.Depth++;
                return;
            }
            izo.OpenGroup();
            iyw = true;
            iyz = false;
        }
        private void SkipSegment(ByteSegment A_0) { }
        /// <summary>
        /// For example, with SavedDepth 3 and Depth 5, two calls lower Depth to 3; the third call
        /// clears SavedDepth and continues normally.
        /// </summary>
        private void EndGroup() {
            if (izo.SavedDepth != 0) {
                if (izo.Depth != izo.SavedDepth) {
                    izo.Depth--;
                    return;
                }
                izo.SavedDepth = 0;
            }
            iyw = false;
            if (izo.Depth > 0) {
                // Parsing of the body resumes only while some group is still open.
                ParseRtfBody();
            }
        }
        private void CloseContainers() {
            ContainerNode current = this.iwq();
            // iwf is called until the current container is the document, closing every open
            // paragraph, cell or list.
            while (current.hyf() != MetaContainerType.Document) {
                iwf();
                current = this.iwq();
            }
            if (izb != null && izb.HasFooterText()) {
                ContainerNode node = this.iwq();
                while (node.hyf() != MetaContainerType.Document) {
                    iwf();
                    node = this.iwq();
                }
            }
            iwe();
            // iyu is set only after iwe has run on the document-level container.
            iyu = true;
        }
    }
