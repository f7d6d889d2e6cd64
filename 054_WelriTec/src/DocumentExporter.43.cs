/*
 * Writes section-level settings from the document model through the shared writer and
 * namespaceMap: header and footer parts, document grid, protection, text direction, columns, page
 * borders and the grouped page format. Methods that read a SectionFormat first pick the live
 * section format, or the one from FormatRevision when the hasContent field is set, so the same
 * code serves both cases. Most outputs are skipped when the model value is empty or default.
 * Header and footer export can add a temporary paragraph to the model and remove it after it is
 * written.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
    private void ApplyHeadersFooters(HeadersFooters headersFooters)
    {
        bool isFirstSection = false;
        Paragraph placeholder = null;
        // Linked headers and footers reuse the previous section's parts, so nothing is written for
        // them here.
        bool linkToPrevious = headersFooters.LinkToPrevious;
        string id = string.Empty;
        if (linkToPrevious)
        {
            return;
        }

        // Only a Section with no previous sibling counts as first; any other owner type leaves the
        // flag false.
        if ((headersFooters.OwnerBase is Section) && ((headersFooters.OwnerBase as Section).PreviousSibling == null))
        {
            isFirstSection = true;
        }

        // Each part below follows the same sequence: writer calls, a fresh id from NextIdName, a
        // writer call with that id, AddHeaderFooter with the matching type, then the closing
        // parameterless writer call. Headers also qualify when they hold only a watermark; footers
        // need at least one item.
        if (headersFooters.FirstPageHeader.Items.Count > 0 || headersFooters.FirstPageHeader.HasWatermark)
        {
            // Writing any first-page or even part clears the first-section flag, so the blank odd
            // parts below are not forced.
            isFirstSection = false;
            writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            id = NextIdName();
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], id);
            AddHeaderFooter(headersFooters.FirstPageHeader, HeaderFooterType.HeaderFirstPage, id);
            writer.ᜁ();
        }

        if (headersFooters.FirstPageFooter.Items.Count > 0)
        {
            isFirstSection = false;
            writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            id = NextIdName();
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], id);
            AddHeaderFooter(headersFooters.FirstPageFooter, HeaderFooterType.FooterFirstPage, id);
            writer.ᜁ();
        }

        if (headersFooters.EvenHeader.Items.Count > 0 || headersFooters.EvenHeader.HasWatermark)
        {
            isFirstSection = false;
            writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            id = NextIdName();
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], id);
            AddHeaderFooter(headersFooters.EvenHeader, HeaderFooterType.HeaderEven, id);
            writer.ᜁ();
        }

        if (headersFooters.EvenFooter.Items.Count > 0)
        {
            isFirstSection = false;
            writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            id = NextIdName();
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], id);
            AddHeaderFooter(headersFooters.EvenFooter, HeaderFooterType.FooterEven, id);
            writer.ᜁ();
        }

        // A first section whose other parts were all empty and whose odd header and footer are
        // both empty gets a paragraph added to OddHeader. That makes the Items.Count check below
        // pass, so an odd header is still written.
        if (isFirstSection && headersFooters.OddHeader.Items.Count == 0 && headersFooters.OddFooter.Items.Count == 0)
        {
            placeholder = headersFooters.OddHeader.AddParagraph() as Paragraph;
        }

        if (headersFooters.OddHeader.Items.Count > 0 || headersFooters.OddHeader.HasWatermark)
        {
            isFirstSection = false;
            writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            id = NextIdName();
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], id);
            AddHeaderFooter(headersFooters.OddHeader, HeaderFooterType.HeaderOdd, id);
            writer.ᜁ();

            // The paragraph was added only for export; removing it leaves the model as it was
            // before this call.
            if (placeholder != null)
            {
                headersFooters.OddHeader.ChildObjects.Remove(placeholder);
                placeholder = null;
            }
        }

        // The paragraph added to OddFooter here is not tracked in placeholder, so it stays in the
        // model after export.
        if (isFirstSection && headersFooters.OddFooter.Items.Count == 0)
        {
            headersFooters.OddFooter.AddParagraph();
        }

        if (headersFooters.OddFooter.Items.Count > 0)
        {
            writer.ᜃ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            id = NextIdName();
            writer.ᜁ(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], id);
            AddHeaderFooter(headersFooters.OddFooter, HeaderFooterType.FooterOdd, id);
            writer.ᜁ();

            // Clears placeholder if it is still set after the footer is written.
            if (placeholder != null)
            {
                headersFooters.OddFooter.ChildObjects.Remove(placeholder);
                placeholder = null;
            }
        }
    }

    private void ApplyDocumentGrid(Section section)
    {
        SectionFormat current = section.SectPr;
        if (hasContent)
        {
            // With hasContent set, the SectionFormat from FormatRevision.ᜀ() replaces SectPr for
            // every value read below.
            current = ((section.SectPr.FormatRevision.ᜀ() as SectionFormat));
        }

        SectionFormat format = current;
        // The negated comparison also returns for zero, negative and NaN values, so no grid output
        // appears unless the value is strictly positive.
        if (!(format.ᜱ() > 0f))
        {
            return;
        }

        writer.ᜃ(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)]);
        GridPitchType pitchType = format.ᜈ();
        // Each of the three named pitch types writes its own value; any other pitch type writes
        // none of them, but the line pitch below is still written.
        switch (pitchType)
        {
            case GridPitchType.SnapToChars:
                writer.ᜁ(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], BookmarkStart.b("", 0));
                break;
            case GridPitchType.LinesOnly:
                writer.ᜁ(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], BookmarkStart.b("", 0));
                break;
            case GridPitchType.CharsAndLine:
                writer.ᜁ(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], BookmarkStart.b("", 0));
                break;
        }

        // Example: 15.6 × 20 = 312, which rounds to 312. The ushort cast holds results up to
        // 65535, which means input values up to about 3276.75.
        ushort linePitch = (ushort)System.Math.Round((float)((format.ᜱ() * 20f)));
        writer.ᜁ(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], (linePitch).ToString());

        // Written only when nonzero; a negative value is written with its sign.
        if (format.lrw() != 0)
        {
            int charSpace = format.lrw();
            writer.ᜁ(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], (charSpace).ToString());
        }

        writer.ᜁ();
    }

    private void ApplySectionProtection(Section section)
    {
        bool write;
        // With hasContent set, the revision format's lru() decides. Otherwise output happens only
        // when ProtectForm is false.
        if (hasContent)
        {
            write = ((section.SectPr.FormatRevision.ᜀ() as SectionFormat).lru());
        }
        else
        {
            write = !section.ProtectForm;
        }

        if (write)
        {
            writer.ᜂ(BookmarkStart.b("", 4), BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)]);
            writer.ᜀ(BookmarkStart.b("", 4), BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
            writer.ᜁ();
        }
    }

    private void ApplyTextDirection(Section section)
    {
        WelriTec.Documents.TextDirection current = section.TextDirection;
        if (hasContent)
        {
            current = ((section.SectPr.FormatRevision.ᜀ() as SectionFormat)).ᜃ();
        }

        WelriTec.Documents.TextDirection direction = current;
        // The enum's default value produces no output at all.
        if (direction == default(WelriTec.Documents.TextDirection))
        {
            return;
        }

        writer.ᜂ(BookmarkStart.b("", 7), BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
        // RightToLeft and TopToBottomRotated each have their own branch; every other non-default
        // direction takes the last branch.
        if (direction == WelriTec.Documents.TextDirection.RightToLeft)
        {
            writer.ᜁ(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], BookmarkStart.b("", 7));
        }
        else if (direction == WelriTec.Documents.TextDirection.TopToBottomRotated)
        {
            writer.ᜁ(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], BookmarkStart.b("", 7));
        }
        else
        {
            writer.ᜁ(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], BookmarkStart.b("", 7));
        }

        writer.ᜁ();
    }

    private void ApplyColumns(Section section)
    {
        SectionFormat current = section.SectPr;
        if (hasContent)
        {
            current = ((section.SectPr.FormatRevision.ᜀ() as SectionFormat));
        }

        SectionFormat format = current;
        WelriTec.Collections.ColumnCollection columns = format.ᜋ();
        writer.ᜃ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)]);
        // The column count is written only when the collection is nonempty, but the surrounding
        // writer calls happen in every case.
        if (columns.Count > 0)
        {
            writer.ᜁ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], (columns.Count).ToString());
        }

        if (format.lrj())
        {
            writer.ᜁ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
        }

        // When ᜡ() is true, only the first column's Space is written, scaled by 20 and rounded.
        // Otherwise each column's Width and Space are written separately. Example: a Width of
        // 144.5 gives 2890.
        if (format.ᜡ())
        {
            writer.ᜁ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
            if (columns.Count > 0)
            {
                writer.ᜁ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], RoundToIntegerString(columns[0].Space * 20));
            }
        }
        else if (columns.Count > 0)
        {
            writer.ᜁ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], BookmarkStart.b("", 4));
            foreach (Column column in columns)
            {
                writer.ᜃ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)]);
                writer.ᜁ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], RoundToIntegerString(column.Width * 20f));
                writer.ᜁ(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], RoundToIntegerString(column.Space * 20f));
                writer.ᜁ();
            }
        }

        writer.ᜁ();
    }

    private void ApplyPageBorders(SectionFormat format)
    {
        // Returns only when all four conditions hold: the offset is not PageEdge, the borders do
        // not apply to the first page, lro() is true, and the borders are default. Any single
        // differing setting writes the block, and only the differing parts are emitted.
        if (format.ᜨ() != WelriTec.PageBorderOffsetFrom.PageEdge
            && format.ᜦ() != WelriTec.PageBordersApplyType.FirstPage
            && format.lro()
            && format.lrf().IsDefault)
        {
            return;
        }

        writer.ᜃ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
        if (format.ᜨ() == WelriTec.PageBorderOffsetFrom.PageEdge)
        {
            writer.ᜁ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
        }

        if (format.ᜦ() == WelriTec.PageBordersApplyType.FirstPage)
        {
            writer.ᜁ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
        }

        if (!format.lro())
        {
            writer.ᜁ(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
        }

        if (!format.lrf().IsDefault)
        {
            // Page borders pass 8 as the option, so all eight sides use the same value in
            // ApplyBorders.
            ApplyBorders(format.lrf(), 8);
        }

        writer.ᜁ();
    }

    private void ApplySectionFormat(SectionFormat format)
    {
        // The calls are made in this fixed order, so the output follows page size, margins,
        // borders, line numbering, then page numbering.
        WritePageSize(format);
        WriteMargins(format);
        ApplyPageBorders(format);
        WriteLineNumbering(format);
        WritePageNumbering(format);
    }

    private void ApplyBorders(Borders borders, int borderOption)
    {
        // The four outer sides use the caller's borderOption. The inner and diagonal borders below
        // always use 8, whatever the caller passes.
        WriteBorder(borders.Top, BookmarkStart.b("", 13), borderOption);
        WriteBorder(borders.Left, BookmarkStart.b("", 13), borderOption);
        WriteBorder(borders.Bottom, BookmarkStart.b("", 13), borderOption);
        WriteBorder(borders.Right, BookmarkStart.b("", 13), borderOption);
        WriteBorder(borders.Horizontal, BookmarkStart.b("", 13), 8);
        WriteBorder(borders.Vertical, BookmarkStart.b("", 13), 8);
        WriteBorder(borders.DiagonalDown, BookmarkStart.b("", 13), 8);
        WriteBorder(borders.DiagonalUp, BookmarkStart.b("", 13), 8);
    }
}
