/*
 * Converts section formatting in both directions between the coded property entries held by an
 * SprmWriter and a Section with its PageSetup. WriteSectionProperties walks the writer's entry
 * list, maps each recognised code onto a section, footnote, endnote, page or border property
 * (dividing lengths by 20), then copies the column list and can keep the raw entries in
 * Section.DataArray. WriteSectionSettings goes the other way: it first merges that stored byte
 * array back into the writer's list, then sets values from the model, multiplying lengths by 20
 * and rounding. ApplyBorder and FillBorderData convert one border each way, scaling line width by
 * 8.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

class SectionPropertiesConverter
{
    public static void WriteSectionProperties(SprmWriter writer, Section section, bool storeData)
    {
        // Fetched from the page setup only when the first border entry is seen, so a section
        // without border entries never touches PageSetup.Borders.
        Borders borders = null;
        PageSetup pageSetup = section.PageSetup;
        pageSetup.DefaultTabWidth = writer.GetDefaultTabWidth() / 20f;
        // The count is taken once before the loop, so it covers only the entries in the list at
        // this point.
        List<Sprm> sprms = writer.Sprms().GetSprms();
        int count = sprms.Count;
        // Runs before the loop: if the list has no 12317 entry, a non-portrait orientation left on
        // the page setup is forced back to Portrait, and when the entry does exist the loop sets
        // the orientation itself.
        ResetOrientation(writer.Sprms(), pageSetup);
        for (int index = 0; index < count; index++)
        {
            Sprm sprm = sprms[index];
            // Codes not listed here are skipped, leaving their model properties unchanged.
            switch (sprm.GetCode())
            {
                case 12294:
                    // The model stores the inverse of the writer's unprotected flag;
                    // WriteSectionSettings passes ProtectForm to SetProtectForm without inverting
                    // it.
                    section.ProtectForm = !writer.GetUnprotected();
                    break;
                case 12297:
                    section.BreakCode = (SectionBreakType)writer.GetBreakCode();
                    break;
                case 12298:
                    pageSetup.DifferentFirstPageHeaderFooter = writer.GetTitlePage();
                    break;
                case 12306:
                    if (writer.GetEndnotesAtEndOfDocument())
                        section.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfDocument;
                    else
                        section.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfSection;
                    break;
                case 12307:
                    // Line numbering is copied only if the writer also holds all three related
                    // codes; otherwise all four line-numbering properties keep their current
                    // values.
                    if (writer.HasSprm(20501) && writer.HasSprm(20507) && writer.HasSprm(36886))
                    {
                        pageSetup.LineNumberingRestartMode = writer.GetLineNumberingRestartMode();
                        pageSetup.LineNumberingStep = writer.GetLineNumberingStep();
                        pageSetup.LineNumberingStartValue = writer.GetLineNumberingStartValue();
                        // The stored distance is divided by 20, so 360 becomes 18.
                        pageSetup.LineNumberingDistanceFromText = writer.GetLineNumberingDistance() / 20f;
                    }
                    break;
                case 12313:
                    pageSetup.ColumnsLineBetween = writer.GetColumnsLineBetween();
                    break;
                case 12314:
                    pageSetup.VerticalAlignment = (PageAlignment)writer.GetVerticalAlignment();
                    break;
                case 12317:
                    pageSetup.Orientation = (PageOrientation)writer.GetOrientation();
                    break;
                case 12347:
                    section.FootnoteOptions.Position = (FootnotePosition)writer.GetFootnotePosition();
                    break;
                case 12348:
                    section.FootnoteOptions.RestartRule = (FootnoteRestartRule)writer.GetFootnoteRestartRule();
                    break;
                case 12350:
                    section.EndnoteOptions.RestartRule = (FootnoteRestartRule)writer.GetEndnoteRestartRule();
                    break;
                case 12840:
                    pageSetup.Bidi = writer.GetBidi();
                    break;
                case 20530:
                    pageSetup.PitchType = (GridPitchType)writer.GetPitchType();
                    break;
                case 20531:
                    int textDirection = writer.GetTextDirection();
                    // Value 1 maps to RightToLeft, 4 to TopToBottomRotated, and any other value,
                    // including 0, to LeftToRight; WriteSectionSettings uses the same mapping in
                    // reverse.
                    if (textDirection == 1)
                        section.SetTextDirection(TextDirection.RightToLeft);
                    else if (textDirection == 4)
                        section.SetTextDirection(TextDirection.TopToBottomRotated);
                    else
                        section.SetTextDirection(TextDirection.LeftToRight);
                    break;
                case 20543:
                    section.FootnoteOptions.StartNumber = writer.GetFootnoteStartNumber();
                    break;
                case 20544:
                    section.FootnoteOptions.NumberFormat = (FootEndnoteNumberFormat)writer.GetFootnoteNumberFormat();
                    break;
                case 20545:
                    section.EndnoteOptions.StartNumber = writer.GetEndnoteStartNumber();
                    break;
                case 20546:
                    section.EndnoteOptions.NumberFormat = (FootEndnoteNumberFormat)writer.GetEndnoteNumberFormat();
                    break;
                case 21039:
                    pageSetup.PageBordersApplyType = writer.GetPageBordersApplyType();
                    pageSetup.IsFrontPageBorder = writer.GetFrontPageBorder();
                    pageSetup.PageBorderOffsetFrom = writer.GetPageBorderOffsetFrom();
                    break;
                case 28715:
                case 53812:
                    // Both codes in each pair target the same side, so if both are present, the
                    // later entry overwrites the fields the earlier one set.
                    borders = EnsureBorders(borders, pageSetup);
                    ApplyBorder(writer.GetBorder(sprm), borders.Top);
                    break;
                case 28716:
                case 53813:
                    borders = EnsureBorders(borders, pageSetup);
                    ApplyBorder(writer.GetBorder(sprm), borders.Left);
                    break;
                case 28717:
                case 53814:
                    borders = EnsureBorders(borders, pageSetup);
                    ApplyBorder(writer.GetBorder(sprm), borders.Bottom);
                    break;
                case 28718:
                case 53815:
                    borders = EnsureBorders(borders, pageSetup);
                    ApplyBorder(writer.GetBorder(sprm), borders.Right);
                    break;
                case 36899:
                    pageSetup.Margins.Top = writer.GetTopMargin() / 20f;
                    break;
                case 36900:
                    pageSetup.Margins.Bottom = writer.GetBottomMargin() / 20f;
                    break;
                case 36913:
                    pageSetup.LinePitch = writer.GetLinePitch() / 20f;
                    break;
                case 45079:
                    pageSetup.HeaderDistance = writer.GetHeaderDistance() / 20f;
                    break;
                case 45080:
                    pageSetup.FooterDistance = writer.GetFooterDistance() / 20f;
                    break;
                case 45087:
                    // Width and height arrive as separate entries, so each case replaces one
                    // dimension and keeps the other. For example, 12240 gives a width of 612.
                    pageSetup.PageSize = new SizeF(writer.GetPageWidth() / 20f, pageSetup.PageSize.Height);
                    break;
                case 45088:
                    pageSetup.PageSize = new SizeF(pageSetup.PageSize.Width, writer.GetPageHeight() / 20f);
                    break;
                case 45089:
                    pageSetup.Margins.Left = writer.GetLeftMargin() / 20f;
                    break;
                case 45090:
                    pageSetup.Margins.Right = writer.GetRightMargin() / 20f;
                    break;
                case 45093:
                    pageSetup.Margins.Gutter = writer.GetGutter() / 20f;
                    break;
            }
        }

        // These page-numbering values are read after the loop whether or not entries for them
        // exist; the starting number is copied only when numbering restarts.
        section.PageSetup.EqualColumnWidth = writer.Columns().GetEqualWidth();
        section.PageSetup.PageNumberStyle = (PageNumberStyle)writer.GetPageNumberStyle();
        section.PageSetup.RestartPageNumbering = writer.GetRestartPageNumbering();
        if (writer.GetRestartPageNumbering())
            section.PageSetup.PageStartingNumber = writer.GetPageStartingNumber();

        for (int index = 0, columnCount = writer.Columns().Count; index < columnCount; index++)
        {
            ColumnDescriptor descriptor = writer.Columns().Get(index);
            // Descriptors with zero width are skipped, so section.Columns can end up with fewer
            // entries than the writer's column list.
            if (descriptor.GetWidth() != 0)
            {
                // The column is created with zero sizes, and the next two lines then fill in width
                // and space divided by 20.
                Column column = section.AddColumn(0f, 0f);
                column.Width = descriptor.GetWidth() / 20f;
                column.Space = descriptor.GetSpace() / 20f;
            }
        }

        if (storeData)
        {
            // The collected entries are flattened into a new byte array that WriteSectionSettings
            // can read back later.
            CellDataList data = writer.CollectSprms();
            section.DataArray = new byte[data.GetByteLength()];
            data.CopyTo(section.DataArray, 0);
        }
    }

    /// <summary>
    /// Leaves the orientation alone when the entry list is null.
    /// </summary>
    private static void ResetOrientation(CellDataList sprms, PageSetup pageSetup)
    {
        if (sprms != null && !sprms.Contains(12317) && pageSetup.Orientation != PageOrientation.Portrait)
            pageSetup.Orientation = PageOrientation.Portrait;
    }

    public static void WriteSectionSettings(SprmWriter writer, Section section)
    {
        // Rounded with Math.Round's default to-even rule; for example, a tab width of 36 becomes
        // 720.
        writer.SetDefaultTabWidth((ushort)Math.Round((double)(section.PageSetup.DefaultTabWidth * 20f)));

        // Stored data is merged back only when it holds between 1 and 299 bytes.
        if (section.DataArray != null && section.DataArray.Length < 300 && section.DataArray.Length > 0)
        {
            CellDataList stored = new CellDataList(section.DataArray, 0);
            for (int index = 0, count = stored.GetCount(); index < count; index++)
            {
                Sprm sprm = stored.GetAt(index);
                // A stored entry is appended when the writer has no entry with that code. If the
                // writer holds 21039 or 53799, every stored entry is appended, even one whose code
                // already exists.
                if (!writer.HasSprm(sprm.GetCode()) || writer.HasSprm(21039) || writer.HasSprm(53799))
                    writer.Sprms().GetSprms().Add(sprm);
            }
        }

        // Text direction is written only when it differs from the enum default; the final else
        // writes 0.
        if (section.TextDirection != default(TextDirection))
        {
            if (section.TextDirection == TextDirection.RightToLeft)
                writer.SetTextDirection(1);
            else if (section.TextDirection == TextDirection.TopToBottomRotated)
                writer.SetTextDirection(4);
            else
                writer.SetTextDirection(0);
        }

        // Each HasValue key guards one property, so only properties explicitly set on the options
        // are written. A position other than end of document or end of section writes nothing.
        if (!section.EndnoteOptions.IsDefault)
        {
            if (section.EndnoteOptions.HasValue(2))
            {
                if (section.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
                    writer.SetEndnotesAtEndOfDocument(true);
                else if (section.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfSection)
                    writer.SetEndnotesAtEndOfDocument(false);
            }
            if (section.EndnoteOptions.HasValue(1))
                writer.SetEndnoteNumberFormat((ushort)section.EndnoteOptions.NumberFormat);
            if (section.EndnoteOptions.HasValue(3))
                writer.SetEndnoteRestartRule((byte)section.EndnoteOptions.RestartRule);
            if (section.EndnoteOptions.HasValue(4))
                writer.SetEndnoteStartNumber((ushort)section.EndnoteOptions.StartNumber);
        }

        if (!section.FootnoteOptions.IsDefault)
        {
            if (section.FootnoteOptions.HasValue(2))
                writer.SetFootnotePosition((byte)section.FootnoteOptions.Position);
            if (section.FootnoteOptions.HasValue(1))
                writer.SetFootnoteNumberFormat((ushort)section.FootnoteOptions.NumberFormat);
            if (section.FootnoteOptions.HasValue(3))
                writer.SetFootnoteRestartRule((byte)section.FootnoteOptions.RestartRule);
            if (section.FootnoteOptions.HasValue(4))
                writer.SetFootnoteStartNumber((ushort)section.FootnoteOptions.StartNumber);
        }

        // PageSize is scaled by 20 before the orientation check, so both dimensions are in the
        // writer's units when they are compared.
        bool landscape = section.PageSetup.Orientation == PageOrientation.Landscape;
        ushort width = (ushort)Math.Round((double)(section.PageSetup.PageSize.Width * 20f));
        ushort height = (ushort)Math.Round((double)(section.PageSetup.PageSize.Height * 20f));
        ushort pageWidth = width;
        ushort pageHeight = height;
        // Dimensions are swapped so that a landscape page is wider than tall and a portrait page
        // is taller than wide. For example, landscape at 612x792 gives 12240x15840, which is
        // written as width 15840 and height 12240.
        if (landscape ? width < height : width > height)
        {
            pageWidth = height;
            pageHeight = width;
        }
        // A zero dimension is not written.
        if (pageWidth != 0)
            writer.SetPageWidth(pageWidth);
        if (pageHeight != 0)
            writer.SetPageHeight(pageHeight);

        if (section.PageSetup.VerticalAlignment != default(PageAlignment))
            writer.SetVerticalAlignment((byte)section.PageSetup.VerticalAlignment);

        // Orientation is written only for non-portrait pages, as 2 when landscape and 0 otherwise.
        if (section.PageSetup.Orientation != PageOrientation.Portrait)
            writer.SetOrientation(landscape ? (byte)2 : (byte)0);

        // Margins and header/footer distances are always written, zero included, each rounded
        // after multiplying by 20.
        writer.SetLeftMargin((short)Math.Round((double)(section.PageSetup.Margins.Left * 20f)));
        writer.SetRightMargin((short)Math.Round((double)(section.PageSetup.Margins.Right * 20f)));
        writer.SetTopMargin((short)Math.Round((double)(section.PageSetup.Margins.Top * 20f)));
        writer.SetBottomMargin((short)Math.Round((double)(section.PageSetup.Margins.Bottom * 20f)));
        writer.SetGutter((short)Math.Round((double)(section.PageSetup.Margins.Gutter * 20f)));
        writer.SetHeaderDistance((short)Math.Round((double)(section.PageSetup.HeaderDistance * 20f)));
        writer.SetFooterDistance((short)Math.Round((double)(section.PageSetup.FooterDistance * 20f)));

        if (section.PageSetup.DifferentFirstPageHeaderFooter)
            writer.SetTitlePage(section.PageSetup.DifferentFirstPageHeaderFooter);

        // Line numbering is written only when a restart mode is set. Within it, a zero step or
        // zero distance is left out, but the start value is always written.
        if (section.PageSetup.LineNumberingRestartMode != LineNumberingRestartMode.None)
        {
            writer.SetLineNumberingRestartMode(section.PageSetup.LineNumberingRestartMode);
            if (section.PageSetup.LineNumberingStep != 0)
                writer.SetLineNumberingStep((ushort)section.PageSetup.LineNumberingStep);
            writer.SetLineNumberingStartValue((short)section.PageSetup.LineNumberingStartValue);
            if (section.PageSetup.LineNumberingDistanceFromText != 0f)
                writer.SetLineNumberingDistance((short)Math.Round((double)(section.PageSetup.LineNumberingDistanceFromText * 20f)));
        }

        if (section.PageSetup.Bidi)
            writer.SetBidi(section.PageSetup.Bidi);

        // The same BorderData instance is reused for all four sides; this works because
        // FillBorderData sets every field it writes in both of its branches. Each side is written
        // through both the "80" setter and the plain setter.
        if (!section.PageSetup.Borders.IsDefault)
        {
            Borders borders = section.PageSetup.Borders;
            BorderData data = new BorderData();
            FillBorderData(data, borders.Top);
            writer.SetTopBorder80(data);
            writer.SetTopBorder(data);
            FillBorderData(data, borders.Left);
            writer.SetLeftBorder80(data);
            writer.SetLeftBorder(data);
            FillBorderData(data, borders.Bottom);
            writer.SetBottomBorder80(data);
            writer.SetBottomBorder(data);
            FillBorderData(data, borders.Right);
            writer.SetRightBorder80(data);
            writer.SetRightBorder(data);
        }

        // These border placement and page-number style values are written whether or not the
        // borders are default.
        writer.SetPageBordersApplyType(section.PageSetup.PageBordersApplyType);
        writer.SetFrontPageBorder(section.PageSetup.IsFrontPageBorder);
        writer.SetPageBorderOffsetFrom(section.PageSetup.PageBorderOffsetFrom);
        writer.SetPageNumberStyle((byte)section.PageSetup.PageNumberStyle);

        if (section.PageSetup.RestartPageNumbering)
        {
            writer.SetRestartPageNumbering(section.PageSetup.RestartPageNumbering);
            writer.SetPageStartingNumber((ushort)section.PageSetup.PageStartingNumber);
        }
        else
        {
            // When numbering does not restart, entries with these two codes are removed from the
            // writer's list instead of being written.
            writer.Sprms().Remove(12305);
            writer.Sprms().Remove(20508);
        }

        // The writer's columns are rebuilt from the model each time. A section with no columns
        // gets a single fixed entry (36876 with 720) instead.
        writer.Columns().Clear();
        if (section.Columns.Count > 0)
        {
            for (int index = 0, columnCount = section.Columns.Count; index < columnCount; index++)
            {
                Column column = section.Columns[index];
                ColumnDescriptor descriptor = writer.Columns().AddNew();
                descriptor.SetWidth((ushort)Math.Round((double)(column.Width * 20f)));
                descriptor.SetSpace((ushort)Math.Round((double)(column.Space * 20f)));
            }
            // EqualWidth is set to false only when there is more than one column and the model
            // disables equal widths.
            if (section.Columns.Count > 1 && !section.PageSetup.EqualColumnWidth)
                writer.Columns().SetEqualWidth(false);
        }
        else
            writer.Sprms().Add(36876, (short)720);

        writer.SetColumnsLineBetween(section.PageSetup.ColumnsLineBetween);
        writer.SetBreakCode((byte)section.BreakCode);
        writer.SetProtectForm(section.ProtectForm);
        writer.SetLinePitch((ushort)Math.Round((double)(section.PageSetup.LinePitch * 20f), 0));
        writer.SetPitchType((ushort)section.PageSetup.PitchType);
    }

    /// <summary>
    /// A nil border entry leaves the target border unchanged. Line width is divided by 8, so 12
    /// becomes 1.5, while Space is copied unscaled.
    /// </summary>
    private static void ApplyBorder(BorderData data, Border border)
    {
        if (data.IsNil())
            return;
        border.Color = data.GetColor();
        border.BorderType = (BorderStyle)data.GetBorderType();
        border.LineWidth = data.GetLineWidth() / 8f;
        border.Space = data.GetSpace();
        border.Shadow = data.GetShadow();
    }

    /// <summary>
    /// For a non-default border, both the nearest named-colour index and the full colour are
    /// stored, and line width is multiplied by 8 and rounded (1.5 becomes 12). For a default
    /// border, every field is zeroed and the colour is Color.Empty.
    /// </summary>
    private static void FillBorderData(BorderData data, Border border)
    {
        if (!border.IsDefault)
        {
            data.SetColorIndex((byte)NamedColor.NearestIndex(border.Color));
            data.SetColor(border.Color);
            data.SetBorderType((byte)border.BorderType);
            data.SetLineWidth((byte)Math.Round((double)(border.LineWidth * 8f)));
            data.SetSpace((byte)Math.Round((double)border.Space));
            data.SetShadow(border.Shadow);
            return;
        }
        data.SetColorIndex((byte)0);
        data.SetColor(Color.Empty);
        data.SetBorderType((byte)0);
        data.SetLineWidth((byte)0);
        data.SetSpace((byte)0);
        data.SetShadow(false);
    }

    /// <summary>
    /// Returns the cached instance when there is one, so PageSetup.Borders is read at most once for
    /// each WriteSectionProperties call.
    /// </summary>
    private static Borders EnsureBorders(Borders borders, PageSetup pageSetup)
    {
        if (borders == null)
            borders = pageSetup.Borders;
        return borders;
    }
}
