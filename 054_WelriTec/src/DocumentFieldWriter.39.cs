/*
 * Writes the section-level parts of a document as namespaced XML elements through the shared
 * writer field. Element and attribute names come from BookmarkStart.b, and namespaces are looked
 * up in namespaceMap. The header/footer method emits one reference element per part that has
 * content, and passes a freshly generated id to AddHeaderFooter for that part. The grid, form
 * protection, text direction and column methods read the section's own properties, or the
 * properties held by its format revision while inRevisionBlock is set. WriteSectionBody fixes the
 * order of the page-level writers, and WriteBorders expands a border set into eight border
 * entries.
 */
using WelriTec;
using System;
using System.Collections.Generic;


internal partial class DocumentFieldWriter : IDisposable{
    /// <summary>
    /// Emits up to six header/footer reference elements in a fixed order: first-page header,
    /// first-page footer, even header, even footer, odd header, odd footer. Each element gets a
    /// fixed attribute and a new id from NextGeneratedName, and the same id goes to AddHeaderFooter
    /// so the reference and the written part match.
    /// </summary>
    private void WriteHeadersAndFooters(HeadersFooters headersFooters) {
        // Becomes true only for a section that has a previous sibling. It is cleared as soon as
        // any part is written, so padding happens only when the first-page and even parts were all
        // empty.
        bool padOddParts = false;
        string partId = string.Empty;
        WelriTec.Documents.Paragraph placeholder = null;
        // A linked set writes nothing at all, including no padding.
        if (headersFooters.LinkToPrevious) {
            return;
        }
        // The owner may not be a Section, and then no padding is considered.
        if ((headersFooters.OwnerBase is Section) && (headersFooters.OwnerBase as Section).PreviousSibling != null) {
            padOddParts = true;
        }
        // Headers are written when they have items or only a watermark; footers are checked by
        // item count alone.
        if (headersFooters.FirstPageHeader.Items.Count > 0 || headersFooters.FirstPageHeader.HasWatermark) {
            padOddParts = false;
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)]);
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], WelriTec.BookmarkStart.b("", 11));
            // A fresh id is drawn for each written part, so no two references in one call share an
            // id.
            partId = NextGeneratedName();
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], partId);
            AddHeaderFooter(headersFooters.FirstPageHeader, WelriTec.Documents.HeaderFooterType.HeaderFirstPage, partId);
            writer.EndElement();
        }
        if (headersFooters.FirstPageFooter.Items.Count > 0) {
            padOddParts = false;
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)]);
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], WelriTec.BookmarkStart.b("", 11));
            partId = NextGeneratedName();
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], partId);
            AddHeaderFooter(headersFooters.FirstPageFooter, WelriTec.Documents.HeaderFooterType.FooterFirstPage, partId);
            writer.EndElement();
        }
        if (headersFooters.EvenHeader.Items.Count > 0 || headersFooters.EvenHeader.HasWatermark) {
            padOddParts = false;
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)]);
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], WelriTec.BookmarkStart.b("", 11));
            partId = NextGeneratedName();
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], partId);
            AddHeaderFooter(headersFooters.EvenHeader, WelriTec.Documents.HeaderFooterType.HeaderEven, partId);
            writer.EndElement();
        }
        if (headersFooters.EvenFooter.Items.Count > 0) {
            padOddParts = false;
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)]);
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], WelriTec.BookmarkStart.b("", 11));
            partId = NextGeneratedName();
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], partId);
            AddHeaderFooter(headersFooters.EvenFooter, WelriTec.Documents.HeaderFooterType.FooterEven, partId);
            writer.EndElement();
        }
        // Example: a second section whose parts are all empty reaches here with padOddParts still
        // true. A paragraph is added to the odd header so it has content, and the next block
        // writes that header.
        if (padOddParts && headersFooters.OddHeader.Items.Count == 0 && headersFooters.OddFooter.Items.Count == 0) {
            placeholder = headersFooters.OddHeader.AddParagraph();
        }
        // Writing the odd header clears padOddParts, so the footer padding below does not also
        // run.
        if (headersFooters.OddHeader.Items.Count > 0 || headersFooters.OddHeader.HasWatermark) {
            padOddParts = false;
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)]);
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], WelriTec.BookmarkStart.b("", 11));
            partId = NextGeneratedName();
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], partId);
            AddHeaderFooter(headersFooters.OddHeader, WelriTec.Documents.HeaderFooterType.HeaderOdd, partId);
            writer.EndElement();
            // Removes the temporary paragraph after the part has been written, leaving the model's
            // odd header as it was before this call.
            if (placeholder != null) {
                headersFooters.OddHeader.ChildObjects.Remove(placeholder);
                placeholder = null;
            }
        }
        // A paragraph added here is kept as a local variable nowhere, so the removal step after
        // the odd footer does not apply to it.
        if (padOddParts && headersFooters.OddFooter.Items.Count == 0) {
            headersFooters.OddFooter.AddParagraph();
        }
        if (headersFooters.OddFooter.Items.Count > 0) {
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)]);
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], WelriTec.BookmarkStart.b("", 11));
            partId = NextGeneratedName();
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 11), namespaceMap[WelriTec.BookmarkStart.b("", 11)], partId);
            AddHeaderFooter(headersFooters.OddFooter, WelriTec.Documents.HeaderFooterType.FooterOdd, partId);
            writer.EndElement();
            // placeholder is already null here whenever the odd header block ran and removed it.
            if (placeholder != null) {
                headersFooters.OddFooter.ChildObjects.Remove(placeholder);
                placeholder = null;
            }
        }
    }
    /// <summary>
    /// Writes the document grid element only when agvu() is positive. The grid type attribute
    /// depends on agwu(), followed by a line pitch and an optional agwt() value.
    /// </summary>
    private void WriteGridLayout(Section section) {
        ushort linePitch;
        SectionProperties properties;
        // Inside a revision block, the properties come from the format revision instead of the
        // current section properties; the same choice is made in the other section writers here.
        if (inRevisionBlock) {
            properties = section.SectPr.FormatRevision.abvj() as SectionProperties;
        } else {
            properties = section.SectPr;
        }
        // Zero or negative values mean no grid element is written at all.
        if ((properties.agvu() > 0) == false) {
            return;
        }
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)]);
        // Only three grid types add a type attribute; any other value leaves the element without
        // one.
        switch (properties.agwu()) {
            case WelriTec.Documents.GridPitchType.CharsAndLine:
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18));
                break;
            case WelriTec.Documents.GridPitchType.LinesOnly:
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18));
                break;
            case WelriTec.Documents.GridPitchType.SnapToChars:
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], WelriTec.BookmarkStart.b("", 18));
                break;
            default:
                break;
        }
        // The value is multiplied by 20 and rounded; for example 15.6 gives 312.
        linePitch = (ushort) System.Math.Round((double) (properties.agvu() * 20));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], linePitch.ToString());
        // A zero agwt() value is omitted rather than written as 0.
        if (properties.agwt() != 0) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 18), namespaceMap[WelriTec.BookmarkStart.b("", 18)], properties.agwt().ToString());
        }
        writer.EndElement();
    }
    /// <summary>
    /// Writes the form-protection element only when the section counts as unprotected.
    /// </summary>
    private void WriteFormProtection(Section section) {
        bool unprotected;
        // The revision path reads agve() as-is, while the normal path negates ProtectForm, so both
        // yield the same "unprotected" sense.
        if (inRevisionBlock) {
            unprotected = (section.SectPr.FormatRevision.abvj() as SectionProperties).agve();
        } else {
            unprotected = !section.ProtectForm;
        }
        // When the section is protected, no element is written.
        if (unprotected == false) {
            return;
        }
        writer.StartFullElement(WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)]);
        writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)], WelriTec.BookmarkStart.b("", 12));
        writer.EndElement();
    }
    /// <summary>
    /// Writes a text-direction element unless the direction is TopToBottom.
    /// </summary>
    private void WriteTextDirection(Section section) {
        WelriTec.Documents.TextDirection direction;
        if (inRevisionBlock) {
            direction = (section.SectPr.FormatRevision.abvj() as SectionProperties).agwv();
        } else {
            direction = section.TextDirection;
        }
        // TopToBottom produces no element at all.
        if (direction == WelriTec.Documents.TextDirection.TopToBottom) {
            return;
        }
        writer.StartFullElement(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), namespaceMap[WelriTec.BookmarkStart.b("", 1)]);
        if (direction == WelriTec.Documents.TextDirection.RightToLeft) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 1), namespaceMap[WelriTec.BookmarkStart.b("", 1)], WelriTec.BookmarkStart.b("", 1));
        } else if (direction == WelriTec.Documents.TextDirection.TopToBottomRotated) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 1), namespaceMap[WelriTec.BookmarkStart.b("", 1)], WelriTec.BookmarkStart.b("", 1));
        } else {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 1), namespaceMap[WelriTec.BookmarkStart.b("", 1)], WelriTec.BookmarkStart.b("", 1));
        }
        writer.EndElement();
    }
    /// <summary>
    /// Writes the columns element; the element is always written, even when the collection is
    /// empty.
    /// </summary>
    private void WriteColumns(Section section) {
        SectionProperties properties;
        if (inRevisionBlock) {
            properties = section.SectPr.FormatRevision.abvj() as SectionProperties;
        } else {
            properties = section.SectPr;
        }
        WelriTec.Collections.ColumnCollection columns = properties.agwq();
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)]);
        // The column count attribute is written only for a non-empty collection.
        if (columns.Count > 0) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)], columns.Count.ToString());
        }
        if (properties.agvh()) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)], WelriTec.BookmarkStart.b("", 8));
        }
        // When agwo() is true, only one spacing value, taken from the first column, is written,
        // and no per-column elements follow.
        if (properties.agwo()) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)], WelriTec.BookmarkStart.b("", 8));
            if (columns.Count > 0) {
                // Spacing is scaled by 20 before FormatRoundedNumber formats it; for example 36
                // becomes 720.
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)], FormatRoundedNumber(columns[0].Space * 20));
            }
        } else if (columns.Count > 0) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)], WelriTec.BookmarkStart.b("", 8));
            foreach (WelriTec.Column column in columns) {
                writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)]);
                // Width and space are both scaled by 20; for example a width of 216.5 gives 4330.
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)], FormatRoundedNumber(column.Width * 20));
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 8), namespaceMap[WelriTec.BookmarkStart.b("", 8)], FormatRoundedNumber(column.Space * 20));
                writer.EndElement();
            }
        }
        writer.EndElement();
    }
    /// <summary>
    /// Writes the page borders element unless every setting matches the state that needs no output.
    /// </summary>
    private void WritePageBorders(SectionProperties properties) {
        // The early return needs all four conditions: offset not from the page edge, borders not
        // first-page-only, agvz() true and default borders.
        if (properties.agwb() != WelriTec.PageBorderOffsetFrom.PageEdge
            && properties.agvy() != WelriTec.PageBordersApplyType.FirstPage
            && properties.agvz()
            && properties.agux().IsDefault) {
            return;
        }
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)]);
        // Each setting that differs from that state adds its own attribute, so the element carries
        // only the non-default parts.
        if (properties.agwb() == WelriTec.PageBorderOffsetFrom.PageEdge) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)], WelriTec.BookmarkStart.b("", 12));
        }
        if (properties.agvy() == WelriTec.PageBordersApplyType.FirstPage) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)], WelriTec.BookmarkStart.b("", 12));
        }
        if (properties.agvz() == false) {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)], WelriTec.BookmarkStart.b("", 12));
        }
        // The border entries are written with a default spacing of 8.
        if (properties.agux().IsDefault == false) {
            WriteBorders(properties.agux(), 8);
        }
        writer.EndElement();
    }
    /// <summary>
    /// The five page-level writers run in this fixed order, and their elements appear in the output
    /// in the same order.
    /// </summary>
    private void WriteSectionBody(SectionProperties properties) {
        WritePageSize(properties);
        WriteMargins(properties);
        WritePageBorders(properties);
        WriteLineNumbering(properties);
        WriteVerticalAlignment(properties);
    }
    /// <summary>
    /// The four outer sides use the caller's defaultSpacing. The horizontal, vertical and two
    /// diagonal borders always use 8, whatever the caller passes.
    /// </summary>
    private void WriteBorders(WelriTec.Documents.Borders borders, int defaultSpacing) {
        WriteBorder(borders.Top, WelriTec.BookmarkStart.b(" ", 16), defaultSpacing);
        WriteBorder(borders.Left, WelriTec.BookmarkStart.b(" ", 16), defaultSpacing);
        WriteBorder(borders.Bottom, WelriTec.BookmarkStart.b(" ", 16), defaultSpacing);
        WriteBorder(borders.Right, WelriTec.BookmarkStart.b(" ", 16), defaultSpacing);
        WriteBorder(borders.Horizontal, WelriTec.BookmarkStart.b(" ", 16), 8);
        WriteBorder(borders.Vertical, WelriTec.BookmarkStart.b(" ", 16), 8);
        WriteBorder(borders.DiagonalDown, WelriTec.BookmarkStart.b(" ", 16), 8);
        WriteBorder(borders.DiagonalUp, WelriTec.BookmarkStart.b(" ", 16), 8);
    }
}
