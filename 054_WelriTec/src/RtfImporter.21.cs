/*
 * Turns border keywords read during import into border settings on the document model, using ten
 * boolean fields as a record of which border sides later keywords should affect. The selection
 * keywords key01 to key11 only rewrite those fields. The attribute keywords key12 to key31 then
 * write a style, width, spacing or color to every side currently selected, so a side must be
 * selected before its attributes arrive. Inside a table, six flags address the current row format
 * and four address the current cell. Outside a table only those four are read, and they address
 * the current paragraph. The flags keep their values between calls, so one selection serves any
 * number of following attribute keywords until another selection replaces it.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class RtfImporter : IDisposable
{
    /// <summary>
    /// The keyword decides the action, and value is read only by the width, spacing and color
    /// cases. A keyword that matches no case leaves every flag and every format unchanged. Calls
    /// must arrive in document order, because a selection only affects the attribute keywords
    /// handled after it.
    /// </summary>
    private void ApplyBorderStyles(string destination, string keyword, string value)
    {
        // The cases fall into three groups. key00 clears cell sides at once. key01 to key11 change
        // only the selection flags and touch no format. key12 to key31 write one attribute to each
        // selected side, choosing row and cell or paragraph targets from isInTable.
        switch (keyword)
        {
            // Unlike the other style cases, this one acts only inside a table and never falls back
            // to the paragraph. Outside a table it does nothing. Inside, it clears only cell sides
            // and ignores the six row flags.
            case "key00":
                if (!isInTable)
                    break;
                // The four cell-side flags map to sides by position, not by their names.
                // isRowPending drives the bottom side, isTableStarted the left, isCellPending the
                // top and isParagraphOpen the right. The same mapping is used by every attribute
                // case below, for cells and paragraphs alike.
                if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                break;
            // key01 to key06 each select exactly one row-level side and reset the other nine
            // flags, so the attributes that follow land on that side alone. For example, key01
            // then key14 inside a table sets only CurrentRowFormat().Borders.Top to Double.
            case "key01":
                isRowTopBorder = true;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                // The four cell-side flags are reset here as well. Otherwise a cell side chosen
                // earlier would keep receiving the attributes meant for the row's top.
                isParagraphOpen = false;
                isRowPending = false;
                isTableStarted = false;
                isCellPending = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                break;
            // Selects only the row's bottom. Outside a table this selection has no effect at all,
            // because the paragraph branches read only the four cell-side flags.
            case "key02":
                isRowTopBorder = false;
                isRowBottomBorder = true;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                isParagraphOpen = false;
                isRowPending = false;
                isTableStarted = false;
                isCellPending = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                break;
            // Selects only the row's left side. A following key29 inside a table writes only
            // CurrentRowFormat().Borders.Left.LineWidth, while outside a table the same pair
            // changes nothing.
            case "key03":
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = true;
                isRowRightBorder = false;
                isParagraphOpen = false;
                isRowPending = false;
                isTableStarted = false;
                isCellPending = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                break;
            // Selects only the row's right side. Like the cases above, it assigns all ten flags
            // explicitly, so no earlier selection leaks into the next attributes.
            case "key04":
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = true;
                isParagraphOpen = false;
                isRowPending = false;
                isTableStarted = false;
                isCellPending = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                break;
            // Selects the row's inside horizontal border. Only the row format has this border, so
            // it is never written to a cell or a paragraph.
            case "key05":
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                isParagraphOpen = false;
                isRowPending = false;
                isTableStarted = false;
                isCellPending = false;
                isInsideHorizontalBorder = true;
                isInsideVerticalBorder = false;
                break;
            // Selects the row's inside vertical border. The last two assignments come in the
            // opposite order from key05, which changes nothing because both are plain field
            // writes.
            case "key06":
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                isParagraphOpen = false;
                isRowPending = false;
                isTableStarted = false;
                isCellPending = false;
                isInsideVerticalBorder = true;
                isInsideHorizontalBorder = false;
                break;
            // key07 to key10 each select one cell or paragraph side and reset all other flags,
            // including the row and inside flags. This one picks the top side, through
            // isCellPending.
            case "key07":
                isCellPending = true;
                isRowPending = false;
                isTableStarted = false;
                isParagraphOpen = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                break;
            // Selects the bottom side through isRowPending. For example, outside a table, key08
            // then key13 sets CurrentParagraph().Format.Borders.Bottom to Thick and nothing else.
            case "key08":
                isRowPending = true;
                isTableStarted = false;
                isParagraphOpen = false;
                isCellPending = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                break;
            // Selects the left side through isTableStarted, with every other flag reset.
            case "key09":
                isTableStarted = true;
                isParagraphOpen = false;
                isCellPending = false;
                isRowPending = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                break;
            // Selects the right side through isParagraphOpen, with every other flag reset.
            case "key10":
                isParagraphOpen = true;
                isRowPending = false;
                isTableStarted = false;
                isCellPending = false;
                isInsideHorizontalBorder = false;
                isInsideVerticalBorder = false;
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                break;
            // Selects all four cell or paragraph sides at once, so one following attribute keyword
            // writes the same value to top, bottom, left and right. For example, key11 then key15
            // inside a table sets all four sides of the current cell to Dot.
            case "key11":
                isCellPending = true;
                isRowPending = true;
                isTableStarted = true;
                isParagraphOpen = true;
                // Only the four outer row flags are reset here. isInsideHorizontalBorder and
                // isInsideVerticalBorder keep their previous values, so after key05 then key11 an
                // attribute keyword inside a table also reaches the row's inside horizontal
                // border.
                isRowTopBorder = false;
                isRowBottomBorder = false;
                isRowLeftBorder = false;
                isRowRightBorder = false;
                break;
            // Writes Single to every selected side. This body is the template that key13 to key28
            // repeat, with only the BorderStyle value changing.
            case "key12":
                // isInTable is read when the attribute arrives, not when the side was selected. A
                // selection made before a table starts therefore applies to row and cell formats
                // once isInTable is set, and to the paragraph otherwise.
                if (isInTable)
                {
                    // Row-level sides: each of the six row flags maps directly to the row border
                    // of the same name. Several can be true at once only through the key11
                    // carry-over described above.
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Single;
                    // Cell sides follow the positional mapping described at key00. After key11 all
                    // four are written in turn. Each assignment makes its own call to
                    // CurrentCellFormat().
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Single;
                }
                else
                {
                    // Outside a table the six row flags are not consulted, so a row-only selection
                    // such as key01 turns this keyword into a no-op.
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Single;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Single;
                }
                break;
            // Thick, with the same targeting as key12. For example, key09 then key13 outside a
            // table sets CurrentParagraph().Format.Borders.Left to Thick.
            case "key13":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Thick;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Thick;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Thick;
                }
                break;
            // Double, same targeting. For example, key04 then key14 inside a table sets
            // CurrentRowFormat().Borders.Right to Double and leaves every cell side untouched.
            case "key14":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Double;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Double;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Double;
                }
                break;
            // Dot, same targeting. For example, key06 then key15 inside a table sets the row's
            // inside Vertical border to Dot, while the same pair outside a table does nothing.
            case "key15":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Dot;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Dot;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Dot;
                }
                break;
            // DashSmallGap, same targeting. For example, key10 then key16 inside a table sets only
            // the current cell's Right side.
            case "key16":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DashSmallGap;
                }
                break;
            // DashLargeGap, same targeting. For example, key07 then key17 outside a table sets
            // only the paragraph's Top side.
            case "key17":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DashLargeGap;
                }
                break;
            // DotDotDash, same targeting. Style keywords may repeat. Each one overwrites the
            // BorderType of the same selected sides, so the last style before the next selection
            // change is the one that remains.
            case "key18":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.DotDotDash;
                }
                break;
            // key19 and key20 share this body, so both produce ThickThinMediumGap and cannot be
            // told apart once imported.
            case "key19":
            case "key20":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                }
                break;
            // key21 and key22 likewise share one body and both produce ThinThickMediumGap.
            case "key21":
            case "key22":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                }
                break;
            // ThickThinLargeGap, with the same row, cell and paragraph targeting as key12.
            case "key23":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                }
                break;
            // ThinThickLargeGap, with the same targeting as key12.
            case "key24":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                }
                break;
            // Emboss3D, same targeting. A selection keyword between two style keywords splits
            // them: key01, key25, key02, key26 inside a table leaves the row's top as Emboss3D and
            // its bottom as Engrave3D.
            case "key25":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Emboss3D;
                }
                break;
            // Engrave3D, with the same targeting as key12.
            case "key26":
                if (isInTable)
                {
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                }
                else
                {
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Engrave3D;
                }
                break;
            // key27 and key28 share this body and remove the selected sides, using a different
            // value depending on context. A removed side reads Cleared on row and cell formats but
            // None on paragraph formats.
            case "key27":
            case "key28":
                if (isInTable)
                {
                    // Unlike key00, this removal also reaches the row's outer and inside sides
                    // when their flags are set.
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isCellPending) CurrentCellFormat().Borders.Top.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.BorderType = WelriTec.Documents.BorderStyle.Cleared;
                }
                else
                {
                    // Paragraph sides get None here, not the Cleared used for tables; the two
                    // values are distinct members of BorderStyle.
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.BorderType = WelriTec.Documents.BorderStyle.None;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.BorderType = WelriTec.Documents.BorderStyle.None;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.BorderType = WelriTec.Documents.BorderStyle.None;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.BorderType = WelriTec.Documents.BorderStyle.None;
                }
                break;
            // Sets line width on the selected sides. The braces give the case its own scope for
            // the local variable.
            case "key29":
            {
                // The value is parsed once, and the same float goes to every selected side.
                // Whatever ParseBorderMeasure returns for a malformed or missing value therefore
                // applies to all of those sides alike.
                float width = ParseBorderMeasure(value);
                // Only LineWidth changes here; BorderType is left alone. A side that receives a
                // width but no style keyword keeps whatever style it already had.
                if (isInTable)
                {
                    // Width reaches the row's inside borders too, when key05 or key06 selected
                    // them.
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.LineWidth = width;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.LineWidth = width;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.LineWidth = width;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.LineWidth = width;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.LineWidth = width;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.LineWidth = width;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.LineWidth = width;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.LineWidth = width;
                    if (isCellPending) CurrentCellFormat().Borders.Top.LineWidth = width;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.LineWidth = width;
                }
                else
                {
                    // As in the style cases, the paragraph branch reads only the four side flags.
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.LineWidth = width;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.LineWidth = width;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.LineWidth = width;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.LineWidth = width;
                }
                break;
            }
            // Writes Space instead of LineWidth, parsed by the same helper and targeted by exactly
            // the same flags as key29.
            case "key30":
            {
                // Parsed once and shared by every selected side. Like width, it leaves BorderType
                // and Color unchanged.
                float space = ParseBorderMeasure(value);
                if (isInTable)
                {
                    // Inside a table, the six row flags and four cell flags are checked
                    // independently. Both a row side and a cell side can receive the value in one
                    // call if the key11 carry-over left an inside flag set.
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.Space = space;
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.Space = space;
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.Space = space;
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.Space = space;
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.Space = space;
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.Space = space;
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.Space = space;
                    if (isTableStarted) CurrentCellFormat().Borders.Left.Space = space;
                    if (isCellPending) CurrentCellFormat().Borders.Top.Space = space;
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.Space = space;
                }
                else
                {
                    // Outside a table, the spacing goes to the paragraph sides chosen through the
                    // four positional flags.
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.Space = space;
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.Space = space;
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.Space = space;
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.Space = space;
                }
                break;
            }
            // Sets the color of the selected sides from an index into ColorsByIndex. This is the
            // only case that changes a selection other than the border flags, namely the current
            // color entry.
            case "key31":
            {
                // Convert.ToInt32 throws FormatException for text that is not an integer and
                // OverflowException for values outside the Int32 range. It returns 0 for a null
                // string, so a missing argument looks up index 0.
                int colorIndex = Convert.ToInt32(value);
                // Scans every entry rather than doing a direct lookup, and calls SelectColor on
                // each match. If several entries share the index, the last one found stays
                // selected. If none matches, the previously selected color stays current, and that
                // earlier color is what the sides below receive.
                foreach (KeyValuePair<int, BorderEntry> entry in ColorsByIndex)
                {
                    if (entry.Key == colorIndex)
                        SelectColor(entry.Value);
                }

                // The color written is whatever CurrentColorEntry returns after the scan, so the
                // scan must come before these assignments.
                if (isInTable)
                {
                    // CurrentColorEntry().ToColor() is evaluated once per selected side, each time
                    // on the same current entry.
                    if (isInsideHorizontalBorder) CurrentRowFormat().Borders.Horizontal.Color = CurrentColorEntry().ToColor();
                    if (isInsideVerticalBorder) CurrentRowFormat().Borders.Vertical.Color = CurrentColorEntry().ToColor();
                    if (isRowTopBorder) CurrentRowFormat().Borders.Top.Color = CurrentColorEntry().ToColor();
                    if (isRowBottomBorder) CurrentRowFormat().Borders.Bottom.Color = CurrentColorEntry().ToColor();
                    if (isRowLeftBorder) CurrentRowFormat().Borders.Left.Color = CurrentColorEntry().ToColor();
                    if (isRowRightBorder) CurrentRowFormat().Borders.Right.Color = CurrentColorEntry().ToColor();
                    if (isRowPending) CurrentCellFormat().Borders.Bottom.Color = CurrentColorEntry().ToColor();
                    if (isTableStarted) CurrentCellFormat().Borders.Left.Color = CurrentColorEntry().ToColor();
                    if (isCellPending) CurrentCellFormat().Borders.Top.Color = CurrentColorEntry().ToColor();
                    if (isParagraphOpen) CurrentCellFormat().Borders.Right.Color = CurrentColorEntry().ToColor();
                }
                else
                {
                    // Outside a table, the color goes to the paragraph sides selected by the four
                    // positional flags, matching the other attribute cases.
                    if (isRowPending) CurrentParagraph().Format.Borders.Bottom.Color = CurrentColorEntry().ToColor();
                    if (isTableStarted) CurrentParagraph().Format.Borders.Left.Color = CurrentColorEntry().ToColor();
                    if (isCellPending) CurrentParagraph().Format.Borders.Top.Color = CurrentColorEntry().ToColor();
                    if (isParagraphOpen) CurrentParagraph().Format.Borders.Right.Color = CurrentColorEntry().ToColor();
                }
                break;
            }
        }
    }
}
