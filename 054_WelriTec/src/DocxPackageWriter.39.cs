/*
 * Writes section-level settings through the shared `writer`, using element and attribute names
 * built by `BookmarkStart.b` and looked up in `tagNames`. Each writer method opens one element
 * with `aezt` or `aezr`, adds values with `aezp`, and closes it with `aezq`, so every open needs
 * its matching close. Most writers first choose their property source: the section's
 * `FormatRevision` copy while `inRevisionBlock` is set, otherwise the live `SectPr`.
 * `WriteSection` fixes the order of the page-level writers, and `WriteHeadersFooters` gives each
 * non-empty header or footer a relation id from `knn()` and passes it to `RegisterHeaderFooter`.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Emits one reference per non-empty header or footer, in the fixed order first-page header,
    /// first-page footer, even header, even footer, odd header, odd footer, and returns at once
    /// when the set is linked to the previous one. Headers also count as present when they only
    /// hold a watermark; footers count only on items.
    /// </summary>
    private void WriteHeadersFooters(HeadersFooters headersFooters)
    {
        // Becomes true only for a section that has a previous sibling, and is cleared whenever any
        // reference is written, so it stays set only while nothing has been written yet.
        bool footerInLeftPage = false;
        WelriTec.Documents.Paragraph lastPargraphOddHeader = null;
        bool linkToPrevious = headersFooters.LinkToPrevious;
        string relationId = string.Empty;
        if (linkToPrevious)
        {
            return;
        }
        footerInLeftPage = false;
        lastPargraphOddHeader = null;
        if (((object)headersFooters.OwnerBase is Section) && ((object)headersFooters.OwnerBase as Section).PreviousSibling != null)
        {
            footerInLeftPage = true;
        }
        if (headersFooters.FirstPageHeader.Items.Count > 0 || headersFooters.FirstPageHeader.HasWatermark)
        {
            footerInLeftPage = false;
            writer.aezt(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)]);
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
            // The same id from `knn()` goes into the written reference and into
            // `RegisterHeaderFooter`, so the reference and the registered part stay paired; the
            // later blocks follow the same pattern.
            relationId = knn();
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], relationId);
            RegisterHeaderFooter(headersFooters.FirstPageHeader, HeaderFooterType.HeaderFirstPage, relationId);
            writer.aezq();
        }
        if (headersFooters.FirstPageFooter.Items.Count > 0)
        {
            footerInLeftPage = false;
            writer.aezt(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)]);
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
            relationId = knn();
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], relationId);
            RegisterHeaderFooter(headersFooters.FirstPageFooter, HeaderFooterType.FooterFirstPage, relationId);
            writer.aezq();
        }
        if (headersFooters.EvenHeader.Items.Count > 0 || headersFooters.EvenHeader.HasWatermark)
        {
            footerInLeftPage = false;
            writer.aezt(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)]);
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
            relationId = knn();
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], relationId);
            RegisterHeaderFooter(headersFooters.EvenHeader, HeaderFooterType.HeaderEven, relationId);
            writer.aezq();
        }
        if (headersFooters.EvenFooter.Items.Count > 0)
        {
            footerInLeftPage = false;
            writer.aezt(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)]);
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
            relationId = knn();
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], relationId);
            RegisterHeaderFooter(headersFooters.EvenFooter, HeaderFooterType.FooterEven, relationId);
            writer.aezq();
        }
        // When nothing has been written yet and both odd parts are empty, a temporary paragraph is
        // added to the odd header so that header is still written and referenced.
        if (footerInLeftPage && headersFooters.OddHeader.Items.Count == 0 && headersFooters.OddFooter.Items.Count == 0)
        {
            lastPargraphOddHeader = headersFooters.OddHeader.AddParagraph();
        }
        if (headersFooters.OddHeader.Items.Count > 0 || headersFooters.OddHeader.HasWatermark)
        {
            footerInLeftPage = false;
            writer.aezt(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)]);
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
            relationId = knn();
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], relationId);
            RegisterHeaderFooter(headersFooters.OddHeader, HeaderFooterType.HeaderOdd, relationId);
            writer.aezq();
            // The temporary paragraph is taken out again right after registration, leaving the
            // document model as it was before the call.
            if (lastPargraphOddHeader != null)
            {
                headersFooters.OddHeader.ChildObjects.Remove(lastPargraphOddHeader);
                lastPargraphOddHeader = null;
            }
        }
        // Adds a paragraph to an empty odd footer when the flag is still set at this point; this
        // paragraph is not removed afterwards.
        if (footerInLeftPage && headersFooters.OddFooter.Items.Count == 0)
        {
            headersFooters.OddFooter.AddParagraph();
        }
        if (headersFooters.OddFooter.Items.Count > 0)
        {
            writer.aezt(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)]);
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
            relationId = knn();
            writer.aezp(BookmarkStart.b("", 11), tagNames[BookmarkStart.b("", 11)], relationId);
            RegisterHeaderFooter(headersFooters.OddFooter, HeaderFooterType.FooterOdd, relationId);
            writer.aezq();
            if (lastPargraphOddHeader != null)
            {
                headersFooters.OddFooter.ChildObjects.Remove(lastPargraphOddHeader);
                lastPargraphOddHeader = null;
            }
        }
    }

    /// <summary>
    /// Writes the grid element only when `agwr()` is positive; the `!(x &gt; 0f)` test also returns
    /// for zero, negative and NaN values.
    /// </summary>
    private void WriteGridSettings(Section section)
    {
        SectionProperties properties;
        if (inRevisionBlock)
        {
            properties = section.SectPr.FormatRevision.abwg() as SectionProperties;
        }
        else
        {
            properties = section.SectPr;
        }
        if (!(properties.agwr() > 0f))
        {
            return;
        }
        writer.aezt(BookmarkStart.b("", 19), tagNames[BookmarkStart.b("", 19)]);
        WelriTec.Documents.GridPitchType pitchType = properties.agxr();
        // Pitch types other than these three cases get no type attribute, while the line pitch
        // attribute below is still written.
        switch (pitchType)
        {
            case WelriTec.Documents.GridPitchType.CharsAndLine:
                writer.aezp(BookmarkStart.b("", 19), tagNames[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case WelriTec.Documents.GridPitchType.LinesOnly:
                writer.aezp(BookmarkStart.b("", 19), tagNames[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
            case WelriTec.Documents.GridPitchType.SnapToChars:
                writer.aezp(BookmarkStart.b("", 19), tagNames[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
                break;
        }
        // Scales `agwr()` by 20 and rounds to an integer, e.g. 12.5 becomes 250 and 13.6 becomes
        // 272.
        ushort linePitch = (ushort)Math.Round((double)(properties.agwr() * 20f));
        writer.aezp(BookmarkStart.b("", 19), tagNames[BookmarkStart.b("", 19)], linePitch.ToString());
        // The character spacing attribute is left out when `agxq()` is zero.
        if (properties.agxq() != 0)
        {
            int charSpace = properties.agxq();
            writer.aezp(BookmarkStart.b("", 19), tagNames[BookmarkStart.b("", 19)], charSpace.ToString());
        }
        writer.aezq();
    }

    /// <summary>
    /// In a revision block the flag comes straight from the revision copy's `agwb()`, otherwise it
    /// is the inverse of `ProtectForm`; the element is written only when the flag is true.
    /// </summary>
    private void WriteFormProtection(Section section)
    {
        bool unprotected;
        if (inRevisionBlock)
        {
            unprotected = ((SectionProperties)section.SectPr.FormatRevision.abwg()).agwb();
        }
        else
        {
            unprotected = !section.ProtectForm;
        }
        if (unprotected)
        {
            writer.aezr(BookmarkStart.b("", 3), BookmarkStart.b("", 3), tagNames[BookmarkStart.b("", 3)]);
            writer.aezq(BookmarkStart.b("", 3), BookmarkStart.b("", 3), tagNames[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
            writer.aezq();
        }
    }

    private void WriteTextDirection(Section section)
    {
        WelriTec.Documents.TextDirection textDirection;
        if (inRevisionBlock)
        {
            textDirection = ((SectionProperties)section.SectPr.FormatRevision.abwg()).agxs();
        }
        else
        {
            textDirection = section.TextDirection;
        }
        // The enum's default value writes nothing; each of the three other branches writes its own
        // value inside one element.
        if (textDirection == default(WelriTec.Documents.TextDirection))
        {
            return;
        }
        writer.aezr(BookmarkStart.b("", 3), BookmarkStart.b("", 3), tagNames[BookmarkStart.b("", 3)]);
        if (textDirection == WelriTec.Documents.TextDirection.RightToLeft)
        {
            writer.aezp(BookmarkStart.b("", 3), tagNames[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
        }
        else if (textDirection == WelriTec.Documents.TextDirection.TopToBottomRotated)
        {
            writer.aezp(BookmarkStart.b("", 3), tagNames[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
        }
        else
        {
            writer.aezp(BookmarkStart.b("", 3), tagNames[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
        }
        writer.aezq();
    }

    /// <summary>
    /// The element is always opened and closed, even for a section with no columns and no flags
    /// set.
    /// </summary>
    private void WriteColumns(Section section)
    {
        SectionProperties properties;
        if (inRevisionBlock)
        {
            properties = section.SectPr.FormatRevision.abwg() as SectionProperties;
        }
        else
        {
            properties = section.SectPr;
        }
        WelriTec.Collections.ColumnCollection columnCollection = properties.agxn();
        writer.aezt(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)]);
        // The count attribute is written only when the collection holds at least one column.
        if (columnCollection.Count > 0)
        {
            int count = columnCollection.Count;
            writer.aezp(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)], count.ToString());
        }
        if (properties.agwe())
        {
            writer.aezp(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
        }
        // When `agxl()` is true only one spacing value is written, taken from the first column and
        // scaled by 20 through `koe`; per-column entries are skipped.
        if (properties.agxl())
        {
            writer.aezp(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            if (columnCollection.Count > 0)
            {
                writer.aezp(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)], koe(columnCollection[0].Space * 20f));
            }
        }
        else if (columnCollection.Count > 0)
        {
            writer.aezp(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
            // Otherwise each column gets its own child element holding its width and its space,
            // both scaled by 20, e.g. a width of 72 is passed to `koe` as 1440.
            foreach (WelriTec.Column column in columnCollection)
            {
                writer.aezt(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)]);
                writer.aezp(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)], koe(column.Width * 20f));
                writer.aezp(BookmarkStart.b("", 2), tagNames[BookmarkStart.b("", 2)], koe(column.Space * 20f));
                writer.aezq();
            }
        }
        writer.aezq();
    }

    /// <summary>
    /// Skips the element only when all four settings hold at once: the offset is not `PageEdge`,
    /// the borders do not apply to `FirstPage`, `agww()` is true and the border set is default. Any
    /// one difference writes the element with just the attributes that differ.
    /// </summary>
    private void WritePageBorders(SectionProperties properties)
    {
        if (properties.agwy() != PageBorderOffsetFrom.PageEdge
            && properties.agwv() != PageBordersApplyType.FirstPage
            && properties.agww()
            && properties.agvu().IsDefault)
        {
            return;
        }
        writer.aezt(BookmarkStart.b("", 5), tagNames[BookmarkStart.b("", 5)]);
        if (properties.agwy() == PageBorderOffsetFrom.PageEdge)
        {
            writer.aezp(BookmarkStart.b("", 5), tagNames[BookmarkStart.b("", 5)], BookmarkStart.b("", 5));
        }
        if (properties.agwv() == PageBordersApplyType.FirstPage)
        {
            writer.aezp(BookmarkStart.b("", 5), tagNames[BookmarkStart.b("", 5)], BookmarkStart.b("", 5));
        }
        if (!properties.agww())
        {
            writer.aezp(BookmarkStart.b("", 5), tagNames[BookmarkStart.b("", 5)], BookmarkStart.b("", 5));
        }
        if (!properties.agvu().IsDefault)
        {
            // Uses 8 for the outer edges, the same value `WriteBorders` always uses for the inner
            // and diagonal lines.
            WriteBorders(properties.agvu(), 8);
        }
        writer.aezq();
    }

    /// <summary>
    /// Calls the five page-level writers in this fixed sequence, each reading the same `properties`
    /// instance.
    /// </summary>
    private void WriteSection(SectionProperties properties)
    {
        WritePageSize(properties);
        WritePageMargins(properties);
        WritePageBorders(properties);
        WriteLineNumbering(properties);
        WriteLayoutOptions(properties);
    }

    /// <summary>
    /// Writes all eight border lines in the order top, left, bottom, right, horizontal, vertical,
    /// diagonal down, diagonal up. Only the four outer edges use `borderWidth`; the inner and
    /// diagonal lines always get 8.
    /// </summary>
    private void WriteBorders(Borders borders, int borderWidth)
    {
        WriteBorder(borders.Top, BookmarkStart.b("", 0), borderWidth);
        WriteBorder(borders.Left, BookmarkStart.b("", 0), borderWidth);
        WriteBorder(borders.Bottom, BookmarkStart.b("", 0), borderWidth);
        WriteBorder(borders.Right, BookmarkStart.b("", 0), borderWidth);
        WriteBorder(borders.Horizontal, BookmarkStart.b("", 0), 8);
        WriteBorder(borders.Vertical, BookmarkStart.b("", 0), 8);
        WriteBorder(borders.DiagonalDown, BookmarkStart.b("", 0), 8);
        WriteBorder(borders.DiagonalUp, BookmarkStart.b("", 0), 8);
    }
}
