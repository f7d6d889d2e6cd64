/*
 * Serializes a document section's settings to the output through nzz, with namespaces looked up in
 * odc. writeSectionProperties writes margins, break type, page borders, page setup and style ID in
 * that order. WriteHeaderFooter writes each header or footer with content in a fixed order, giving
 * each a fresh id from CreateId. It may add an empty paragraph so a later section still gets an
 * odd header or footer. Most writers return early or leave out attributes when a value is at its
 * default, so only non-default settings reach the output.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Documents;

namespace WelriTec
{
    internal partial class StreamWriter : IDisposable
    {
        private void WriteHeaderFooter(HeadersFooters headersFooters)
        {
            // A linked header/footer set writes nothing at all, so the section takes the previous
            // section's headers and footers.
            bool isLinkToPrevious = headersFooters.LinkToPrevious;
            // An active watermark forces every header kind (first, even, odd) to be written, even
            // when empty, while footers still need their own content.
            bool hasWatermark = headersFooters.Document.Watermark != null
                && headersFooters.Document.Watermark.Type != WatermarkType.NoWatermark;
            string id = string.Empty;
            bool isStyleWrite = false;
            Paragraph paragraph = null;
            if (isLinkToPrevious)
            {
                return;
            }
            // isStyleWrite starts true only for a section that follows another one; any header or
            // footer written below clears it again.
            if (headersFooters.OwnerBase is Section
                && (headersFooters.OwnerBase as Section).PreviousSibling != null)
            {
                isStyleWrite = true;
            }
            if (headersFooters.FirstPageHeader.Items.Count > 0 || hasWatermark)
            {
                isStyleWrite = false;
                this.nzz.WriteStartElement("spire.header", this.odc[""]);
                this.nzz.WriteAttributeString("type", this.odc[""], "0");
                // Each element gets a fresh id, which is written as an attribute and also passed
                // to WriteChildObjects with the items.
                id = this.CreateId();
                this.nzz.WriteAttributeString("", this.odc[""], id);
                this.WriteChildObjects(headersFooters.FirstPageHeader,
                                       HeaderFooterType.HeaderFirstPage, id);
                this.nzz.WriteEndElement();
            }
            if (headersFooters.FirstPageFooter.Items.Count > 0)
            {
                isStyleWrite = false;
                this.nzz.WriteStartElement("spire.footer", this.odc[""]);
                this.nzz.WriteAttributeString("type", this.odc[""], "1");
                id = this.CreateId();
                this.nzz.WriteAttributeString("", this.odc[""], id);
                this.WriteChildObjects(headersFooters.FirstPageFooter,
                                     HeaderFooterType.FooterFirstPage, id);
                this.nzz.WriteEndElement();
            }
            if (headersFooters.EvenHeader.Items.Count > 0 || hasWatermark)
            {
                isStyleWrite = false;
                this.nzz.WriteStartElement("spire.header", this.odc[""]);
                this.nzz.WriteAttributeString("type", this.odc[""], "4");
                id = this.CreateId();
                this.nzz.WriteAttributeString("", this.odc[""], id);
                this.WriteChildObjects(headersFooters.EvenHeader,
                                    HeaderFooterType.HeaderEven, id);
                this.nzz.WriteEndElement();
            }
            if (headersFooters.EvenFooter.Items.Count > 0)
            {
                isStyleWrite = false;
                this.nzz.WriteStartElement("spire.footer", this.odc[""]);
                this.nzz.WriteAttributeString("type", this.odc[""], "5");
                id = this.CreateId();
                this.nzz.WriteAttributeString("", this.odc[""], id);
                this.WriteChildObjects(headersFooters.EvenFooter,
                                    HeaderFooterType.FooterEven, id);
                this.nzz.WriteEndElement();
            }
            // When this later section had no first-page or even content and its odd header and
            // footer are both empty, an empty paragraph is added so the odd header block below has
            // an item and is written; it is removed again once written.
            if (isStyleWrite && headersFooters.OddHeader.Items.Count == 0
                && headersFooters.OddFooter.Items.Count == 0)
            {
                paragraph = headersFooters.OddHeader.AddParagraph();
            }
            if (headersFooters.OddHeader.Items.Count > 0 || hasWatermark)
            {
                isStyleWrite = false;
                this.nzz.WriteStartElement("spire.header", this.odc[""]);
                this.nzz.WriteAttributeString("type", this.odc[""], "2");
                id = this.CreateId();
                this.nzz.WriteAttributeString("", this.odc[""], id);
                this.WriteChildObjects(headersFooters.OddHeader,
                                        HeaderFooterType.HeaderOdd, id);
                this.nzz.WriteEndElement();
                // Removing the placeholder after writing leaves the caller's header collection as
                // it was before the call.
                if (paragraph != null)
                {
                    headersFooters.OddHeader.ChildObjects.Remove(paragraph);
                    paragraph = null;
                }
            }
            // An empty odd footer still gets a paragraph when no header or footer has been written
            // yet; this paragraph is not kept in the paragraph variable.
            if (isStyleWrite && headersFooters.OddFooter.Items.Count == 0)
            {
                headersFooters.OddFooter.AddParagraph();
            }
            if (headersFooters.OddFooter.Items.Count > 0)
            {
                // Odd footers carry no watermark check, so this element appears only when the
                // footer has items.
                this.nzz.WriteStartElement("spire.footer", this.odc[""]);
                this.nzz.WriteAttributeString("type", this.odc[""], "3");
                id = this.CreateId();
                this.nzz.WriteAttributeString("", this.odc[""], id);
                this.WriteChildObjects(headersFooters.OddFooter,
                                          HeaderFooterType.FooterOdd, id);
                this.nzz.WriteEndElement();
                if (paragraph != null)
                {
                    headersFooters.OddFooter.ChildObjects.Remove(paragraph);
                    paragraph = null;
                }
            }
        }

        /// <summary>
        /// 写入页边框信息
        /// </summary>
        private void writePageBorders(PageSetup pageSetup)
        {
            // Returns without writing when every setting is at its default: offset not from the
            // page edge, apply type not first page, front-page border flag set and default
            // borders.
            if (pageSetup.PageBorderOffsetFrom != PageBorderOffsetFrom.PageEdge
                && pageSetup.PageBordersApplyType != PageBordersApplyType.FirstPage
                && pageSetup.IsFrontPageBorder
                && pageSetup.Borders.IsDefault)
            {
                return;
            }
            // From here each attribute is written only for a setting that differs from the
            // default, so a borders element can hold only some of them.
            this.nzz.WriteStartElement("borders", this.odc[""]);
            if (pageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
            {
                this.nzz.WriteAttributeString("PageBorderOffsetFrom", this.odc[""], "");
            }
            if (pageSetup.PageBordersApplyType == PageBordersApplyType.FirstPage)
            {
                this.nzz.WriteAttributeString("LayoutFlags", this.odc[""], "FirstPageLayoutFlags");
            }
            if (!pageSetup.IsFrontPageBorder)
            {
                this.nzz.WriteAttributeString("PageBorderChanged", this.odc[""], "");
            }
            if (!pageSetup.Borders.IsDefault)
            {
                // Page borders pass layout 8 for the four outer edges as well; writeBorder uses 8
                // for the inner and diagonal edges anyway.
                this.writeBorder(pageSetup.Borders, 8);
            }
            this.nzz.WriteEndElement();
        }
        private void writeSectionProperties(PageSetup pageSetup)
        {
            // Margins, break type, borders, page setup and style ID are written in this fixed
            // order, which sets their order in the output.
            this.WriteMargin(pageSetup);
            WriteSectionBreakType(pageSetup);
            this.writePageBorders(pageSetup);
            WritePageSetup(pageSetup);
            WriteStyleID(pageSetup);
        }
        private void WriteTextDirection(Section section)
        {
            // The enum's default value writes no element, so only a changed direction is stored.
            if (section.TextDirection == default(WelriTec.Documents.TextDirection))
            {
                return;
            }
            this.nzz.WriteStartElement("", "textDirection", this.odc[""]);
            WelriTec.Documents.TextDirection itemValue = section.TextDirection;
            // Only RightToLeft and TopToBottomRotated get named type values; any other non-default
            // direction writes an empty type.
            if (itemValue == WelriTec.Documents.TextDirection.RightToLeft)
            {
                this.nzz.WriteAttributeString("type", this.odc[""], "TextDirection");
            }
            else if (itemValue == WelriTec.Documents.TextDirection.TopToBottomRotated)
            {
                this.nzz.WriteAttributeString("type", this.odc[""], "RotateFont");
            }
            else
            {
                this.nzz.WriteAttributeString("type", this.odc[""], "");
            }
            this.nzz.WriteEndElement();
        }
        private void WriteGrideStyle(Section section)
        {
            // The negated test also returns for NaN as well as for zero or negative pitch, so the
            // grid element is written only for a positive line pitch.
            if (!(section.PageSetup.LinePitch > 0f))
            {
                return;
            }
            this.nzz.WriteStartElement("", this.odc[""]);
            // A pitch type other than the three listed writes no PitchType attribute.
            switch (section.PageSetup.PitchType)
            {
                case WelriTec.Documents.GridPitchType.CharsAndLine:
                    this.nzz.WriteAttributeString("PitchType", this.odc[""], "1");
                    break;
                case WelriTec.Documents.GridPitchType.LinesOnly:
                    this.nzz.WriteAttributeString("PitchType", this.odc[""], "2");
                    break;
                case WelriTec.Documents.GridPitchType.SnapToChars:
                    this.nzz.WriteAttributeString("PitchType", this.odc[""], "");
                    break;
            }
            // Pitch is scaled by 20 and rounded before the ushort cast, e.g. a LinePitch of 12.5
            // gives 250 and 15.6 gives 312.
            this.nzz.WriteAttributeString("LinePitch", this.odc[""],
                                      ((ushort)Math.Round((double)(section.PageSetup.LinePitch * 20f))).ToString());
            // A CharsLine of zero leaves out the CharsPitch attribute.
            if (section.PageSetup.CharsLine != 0)
            {
                this.nzz.WriteAttributeString("CharsPitch", this.odc[""],
                                                  section.PageSetup.CharsLine.ToString());
            }
            this.nzz.WriteEndElement();
        }

        //写入保护方式
        private void WriteProtection(Section section)
        {
            // A section with ProtectForm set returns here, so the element is written only when the
            // flag is false.
            if (section.ProtectForm)
            {
                return;
            }
            this.nzz.WriteStartElement("", "", this.odc[""]);
            this.nzz.WriteAttributeString("", "FormProt", this.odc[""], "");
            this.nzz.WriteEndElement();
        }
        private void WriteColumns(Section section)
        {
            ColumnCollection columns = section.Columns;
            // The columns element is always written, even for a section with no columns, so
            // readers always find it.
            this.nzz.WriteStartElement("columns", this.odc[""]);
            if (columns.Count > 0)
            {
                this.nzz.WriteAttributeString("Count", this.odc[""], columns.Count.ToString());
            }
            if (section.PageSetup.ColumnsLineBetween)
            {
                this.nzz.WriteAttributeString("EvenlySpaced", this.odc[""], "");
            }
            // With equal widths only one Space is stored, taken from the first column and scaled
            // by 20, e.g. 36 gives 720; the other columns' values are not written.
            if (columns.OwnerSection.PageSetup.EqualColumnWidth)
            {
                this.nzz.WriteAttributeString("", this.odc[""], "");
                if (columns.Count > 0)
                {
                    this.nzz.WriteAttributeString("Space", this.odc[""],
                                     this.ToString(columns[0].Space * 20f));
                }
            }
            else if (columns.Count > 0)
            {
                this.nzz.WriteAttributeString("", this.odc[""], "");
                // Unequal widths write one child per column, scaling Width and Space by 20, e.g. a
                // width of 150 gives 3000.
                foreach (Column column in columns)
                {
                    this.nzz.WriteStartElement("column", this.odc[""]);
                    this.nzz.WriteAttributeString("Width", this.odc[""], this.ToString(column.Width * 20f));
                    this.nzz.WriteAttributeString("Space", this.odc[""], this.ToString(column.Space * 20f));
                    this.nzz.WriteEndElement();
                }
            }
            this.nzz.WriteEndElement();
        }
        private void writeBorder(Borders borders, int layout)
        {
            // Top, left, bottom and right use the caller's layout value, while the horizontal,
            // vertical and both diagonal borders always use 8.
            this.writeBorder(borders.Top, "LayoutFlags", layout);
            this.writeBorder(borders.Left, "LayoutFlags", layout);
            this.writeBorder(borders.Bottom, "LayoutFlags", layout);
            this.writeBorder(borders.Right, "LayoutFlags", layout);
            this.writeBorder(borders.Horizontal, "LayoutFlags", 8);
            this.writeBorder(borders.Vertical, "LayoutFlags", 8);
            this.writeBorder(borders.DiagonalDown, "LayoutFlags", 8);
            this.writeBorder(borders.DiagonalUp, "LayoutFlags", 8);
        }
    }
}
