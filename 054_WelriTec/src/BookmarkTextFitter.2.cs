/*
 * adwg places one inline item from adwe() inside the given bounds and returns the resulting layout
 * node, recording the outcome in owu and oxd. It first rejects items whose effective line height
 * cannot fit. It then lays out footnote bodies and reserves their height, handles column breaks,
 * tab stops and empty paragraph marks, and trims bounds around floating objects. A chain of checks
 * then decides placeAsRun: when it holds the item goes through LayoutTextRun or LayoutRange,
 * otherwise it may wrap around a float or be marked NotFitted. Finally owx gets its flags and size
 * adjusted for breaks, pictures, OLE objects and the gap below an empty paragraph mark.
 */
using System;
using System.Drawing;

internal partial class BookmarkTextFitter : LayoutBase2
{
    public override LayoutNode adwg(RectangleF bounds)
    {
        // stringKey is passed unchanged to every BookmarkStart.b call in this method.
        int stringKey = 1;
        // oxx is called with the incoming bounds before any measuring or fitting in this method.
        oxx(bounds);
        // availableWidth starts as the bounds width and is replaced only in the character-spacing
        // branch further down.
        float availableWidth = bounds.Width;
        // item holds the adwe() result used for most type tests; later steps call adwe() again
        // directly.
        IMeasurable item = adwe();

        bool wrapsText;
        // Only a non-inline ShapeObject, or an XmlParagraphItem whose ymt() style is Behind or
        // InFrontOfText, sets wrapsText and gets the early line-height check.
        if (adwe() is WelriTec.Fields.ShapeObject && (adwe() as WelriTec.Fields.ShapeObject).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
        {
            wrapsText = true;
        }
        else
        {
            XmlParagraphItem xmlItem = adwe() as XmlParagraphItem;
            wrapsText = xmlItem != null && xmlItem.ymt() != null
                && (xmlItem.ymt().TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
                    || xmlItem.ymt().TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText);
        }

        if (wrapsText)
        {
            // The item is cast to ParagraphBase so he() can give the paragraph that owns it.
            WelriTec.Documents.Paragraph paragraph = (adwe() as WelriTec.Fields.ParagraphBase).he();
            WelriTec.Fields.TextRange paragraphRange = paragraph.adoh();
            // The base line height is the measured height of the paragraph's adoh() range with the
            // string from BookmarkStart.b.
            float lineHeight = oxl().elx(paragraphRange, WelriTec.BookmarkStart.b("", stringKey)).Height;
            // AtLeast raises the height to LineSpacing and Exactly replaces it, while any other
            // rule keeps the measured value; e.g. measured 14 with AtLeast 12 stays 14, with
            // Exactly 12 becomes 12.
            switch (paragraph.Format.LineSpacingRule)
            {
                case WelriTec.LineSpacingRule.AtLeast:
                    lineHeight = Math.Max(paragraph.Format.LineSpacing, lineHeight);
                    break;
                case WelriTec.LineSpacingRule.Exactly:
                    lineHeight = paragraph.Format.LineSpacing;
                    break;
            }
            // A row with an exact height caps the line height, so a 20 high line in a 15 high row
            // counts as 15.
            if (paragraph.IsInCell)
            {
                WelriTec.TableCell cell = paragraph.adof();
                if (cell.OwnerRow.RowFormat.HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
                {
                    lineHeight = Math.Min(lineHeight, cell.OwnerRow.RowFormat.Height);
                }
            }
            // A line taller than the bounds cannot start here: owu becomes NotFitted, oxd records
            // whether it is also taller than oxb.tmu(), and owx is returned unchanged.
            if (FloatComparer.cnf((double)lineHeight, (double)bounds.Height, false) > 0)
            {
                owu = LayoutState.NotFitted;
                oxd = lineHeight > oxb.tmu().Height;
                return owx;
            }
        }

        // footnoteSize stays empty unless the footnote branch below lays out a footnote body.
        SizeF footnoteSize = SizeF.Empty;
        SizeF size = item.Measure(oxl());

        if (item is WelriTec.Fields.TextRange || item is FieldWrapper)
        {
            // A FieldWrapper is resolved through mlt() so that both cases read the line spacing of
            // a text run.
            IMeasurable measured = item is WelriTec.Fields.TextRange ? item : (item as FieldWrapper).mlt();
            WelriTec.Fields.TextRange range = measured as WelriTec.Fields.TextRange;
            // A run in an empty paragraph takes that paragraph's format in preference to he().
            WelriTec.Documents.Paragraph rangeParagraph = range.OwnerEmptyParagraph != null ? range.OwnerEmptyParagraph : range.he();
            float rangeLineHeight = size.Height;
            if (rangeParagraph != null)
            {
                switch (rangeParagraph.Format.LineSpacingRule)
                {
                    case WelriTec.LineSpacingRule.AtLeast:
                        rangeLineHeight = Math.Max(rangeParagraph.Format.LineSpacing, rangeLineHeight);
                        break;
                    case WelriTec.LineSpacingRule.Exactly:
                        rangeLineHeight = rangeParagraph.Format.LineSpacing;
                        break;
                }
                // The run is rejected only when adob() is false, the rule is not Multiple, the
                // line exceeds the bounds, eij().liv() is taller than the line, and the paragraph
                // is not in an exact-height row.
                if (!rangeParagraph.adob()
                    && rangeParagraph.Format.LineSpacingRule != WelriTec.LineSpacingRule.Multiple
                    && FloatComparer.cnf((double)rangeLineHeight, (double)bounds.Height, false) > 0
                    && FloatComparer.cnf((double)oxl().eij().liv().Height, (double)rangeLineHeight, false) > 0
                    && (!rangeParagraph.IsInCell || rangeParagraph.adof().OwnerRow.RowFormat.HeightType != WelriTec.Documents.TableRowHeightType.Exactly))
                {
                    // Same outcome as the early check: NotFitted, with oxd telling whether the
                    // line is taller than oxb.tmu().
                    owu = LayoutState.NotFitted;
                    oxd = rangeLineHeight > oxb.tmu().Height;
                    return owx;
                }
            }
        }

        WelriTec.Fields.Footnote footnote = item as WelriTec.Fields.Footnote;
        // Only ordinary footnotes are handled, and only while evh() on the item's BlockSpacing is
        // false; evi(true) is later called on that same object.
        if (footnote != null && footnote.FootnoteType == WelriTec.FootnoteType.Footnote
            && !(((IHasIdentity)item).Identity() as BlockSpacing).evh())
        {
            WelriTec.Documents.Paragraph footnoteParagraph = footnote.OwnerParagraph;
            WelriTec.Section section = footnoteParagraph.adoe();
            IIndexedCollection footnoteBody = footnote.TextBody;
            // A separate layouter is built for the footnote's text body with oxv() and the current
            // bounds width.
            LayoutBase2 footnoteLayouter = LayoutBase2.oxs((IHasIdentity)footnoteBody, oxv(), bounds.Width);
            // The footnote area starts from eij().liv(); its width is the single column's width
            // when that is nonzero, otherwise the width of elw().tmu().
            RectangleF footnoteBounds = oxl().eij().liv();
            if (section.Columns.Count == 1 && section.Columns[0].Width != 0f)
            {
                footnoteBounds.Width = section.Columns[0].Width;
            }
            else
            {
                footnoteBounds.Width = oxl().elw().tmu().Width;
            }
            // The footnote body is laid out; its height goes to the item's SpacingAdjuster and its
            // size is kept so requiredSize can reserve room for it.
            LayoutNode footnoteNode = footnoteLayouter.oxs(footnoteBounds);
            SpacingAdjuster adjuster = ((IHasIdentity)item).Identity() as SpacingAdjuster;
            adjuster.ljh(footnoteNode.itw().Height);
            footnoteSize = footnoteNode.itw().Size;
            // The footnote node is added to lho() only once, even if this item is laid out again.
            if (!oxl().eij().lho().Contains(footnoteNode))
            {
                oxl().eij().lho().ius(footnoteNode);
            }
            (section.hk as BlockSpacing).evg(true);
            (footnoteParagraph.hk as BlockSpacing).evg(true);
            (((IHasIdentity)item).Identity() as BlockSpacing).evi(true);
            // In a table cell the footnote height is also added to the row's and the table's evj()
            // value; e.g. a row at 30 with a 10 high footnote becomes 40.
            if (footnoteParagraph.IsInCell)
            {
                WelriTec.TableRow row = footnoteParagraph.Owner.Owner as WelriTec.TableRow;
                (row.hk as BlockSpacing).evg(true);
                BlockSpacing rowSpacing = row.hk as BlockSpacing;
                rowSpacing.evk(rowSpacing.evj() + footnoteNode.itw().Height);
                (row.OwnerTable.hk as BlockSpacing).evg(true);
                BlockSpacing tableSpacing = row.OwnerTable.hk as BlockSpacing;
                tableSpacing.evk(tableSpacing.evj() + footnoteNode.itw().Height);
            }
        }

        WelriTec.Break breakItem = item as WelriTec.Break;
        if (breakItem != null && breakItem.BreakType == WelriTec.Documents.BreakType.ColumnBreak)
        {
            // A column break takes no width and the full remaining bounds height.
            size = new SizeF(0f, bounds.Height);
            // The identity of the section that owns the break gets its flag set to true.
            WelriTec.Section breakSection = breakItem.aow();
            if (breakSection != null)
            {
                ((IHasIdentity)breakSection).Identity().__nc2356069e9d1e79ca9243781(true);
            }
        }
        // Bounds are passed by reference so the floats around the item can narrow the area used by
        // every later check.
        TrimRectangleAroundFloats(item, size, ref bounds);

        if (adwe() is WelriTec.Fields.TextRange)
        {
            // For text runs a non-null result from ClearPendingLayout is stored in owx and
            // returned before any fitting.
            owx = ClearPendingLayout(bounds, size);
            if (owx != null)
            {
                return owx;
            }
        }

        WelriTec.Fields.TextRange textRange;
        // textRange is adwe() itself or the run inside a FieldWrapper, and stays null for any
        // other item.
        if (adwe() is WelriTec.Fields.TextRange)
        {
            textRange = adwe() as WelriTec.Fields.TextRange;
        }
        else if (adwe() is FieldWrapper && (adwe() as FieldWrapper).mlt() is WelriTec.Fields.TextRange)
        {
            textRange = (adwe() as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
        }
        else
        {
            textRange = null;
        }

        // Tab-stop handling runs only when the item's identity is a TabStopLayout.
        TabStopLayout tabStops = ((IHasIdentity)item).Identity() as TabStopLayout;
        if (tabStops != null)
        {
            if (textRange != null)
            {
                WelriTec.Documents.Paragraph textParagraph = textRange.OwnerParagraph != null ? textRange.OwnerParagraph : textRange.OwnerEmptyParagraph;
                // float.MinValue from pcl() is treated as unset, so only frame paragraphs with a
                // real value update the tab stops.
                if (textParagraph != null && textParagraph.Format.IsFrame
                    && (textParagraph.hk as ParagraphLayoutInfo).pcl() != float.MinValue)
                {
                    tabStops.ks(textParagraph, (textParagraph.hk as ParagraphLayoutInfo).pcl(), tabStops);
                }
            }
            // LayoutTextBox may change both bounds and size by reference before the fitting
            // checks.
            LayoutTextBox(ref bounds, ref size);
            if ((oxc as LayoutContext2).gnn() || (oxc as LayoutContext2).gnp())
            {
                textRange.Text = WelriTec.BookmarkStart.b("", stringKey);
            }
        }

        // tml() is called on oxb only when the oxj() flag is set and tmm() is nonzero.
        if (oxj().__n5feceb66ffc86f38d952786c() && oxb.tmm() != 0d)
        {
            oxb.tml();
        }

        // rightEdge uses the trimmed bounds and is compared with the current tab stop below.
        float rightEdge = bounds.X + size.Width;
        SizeF requiredSize = size;
        // requiredSize adds the footnote height, plus 12 when this footnote is the only node in
        // lho(); e.g. a 14 high run with a 30 high footnote needs 56.
        requiredSize.Height += footnoteSize.Height;
        if (footnoteSize.Height != 0f && oxl().eij().lho().Count == 1)
        {
            requiredSize.Height += 12f;
        }

        bool isEmptyParagraphMark = false;
        if (textRange != null)
        {
            string text = adwe() is WelriTec.Fields.TextRange ? (adwe() as WelriTec.Fields.TextRange).Text : (adwe() as FieldWrapper).mls();
            WelriTec.Documents.Paragraph ownerParagraph = textRange.OwnerParagraph;
            // When the run starts at position 0 and the text covers the whole run, pcr() from the
            // paragraph's format is added to the required width.
            if (textRange.StartPos == 0 && !string.IsNullOrEmpty(text) && text == textRange.Text && ownerParagraph != null)
            {
                ParagraphFormat2 format = ((IHasIdentity)ownerParagraph).Identity() as ParagraphFormat2;
                requiredSize.Width += format.pcr();
            }
            else if (ownerParagraph == null && textRange.OwnerEmptyParagraph != null
                && ((IHasIdentity)adwe()).Identity().__n4a44dc15364204a80fe80e90())
            {
                // For a flagged run in an empty paragraph, the required width becomes the width of
                // the BookmarkStart.b string in the break character format.
                WelriTec.Documents.Paragraph emptyParagraph = textRange.OwnerEmptyParagraph;
                SizeF markSize = oxl().elx(WelriTec.BookmarkStart.b("", stringKey), emptyParagraph.BreakCharacterFormat);
                requiredSize.Width = markSize.Width;
                isEmptyParagraphMark = true;
            }
        }

        // CanFitInBounds is evaluated on the size that includes any footnote reserve and extra
        // width.
        bool withinBounds = CanFitInBounds(requiredSize);
        if (isEmptyParagraphMark)
        {
            // An empty paragraph mark takes the mark's measured width as its own size.
            size = requiredSize;
        }

        bool placeAsRun;
        // The first branch that applies decides the initial placeAsRun; the later blocks can only
        // turn a false into true, apart from the merge-field check.
        if (!withinBounds)
        {
            // A false result from CanFitInBounds sets placeAsRun directly.
            placeAsRun = true;
        }
        else if (tabStops != null && rightEdge <= tabStops.currentStop.evt() && size.Height <= oxb.tmu().Height)
        {
            placeAsRun = true;
        }
        else if (size.Width < oxb.tmu().Width && size.Height <= oxb.tmu().Height)
        {
            placeAsRun = true;
        }
        else if (item is WelriTec.Fields.Symbol && size.Width < oxb.tmu().Width)
        {
            // For a Symbol narrower than oxb.tmu(), only the height decides.
            placeAsRun = size.Height <= oxb.tmu().Height;
        }
        else
        {
            placeAsRun = false;
        }

        // When oxb.tmv() has no width left, a run followed by a PAGE or NUMPAGES field, such a
        // field itself, or a run between a default-type FieldMark and a FieldEnd is still placed,
        // but only outside table cells.
        if (oxb.tmv().Width <= 0f && !placeAsRun)
        {
            WelriTec.Documents.Paragraph itemParagraph = FindParagraph(item);
            object current = item;
            if (itemParagraph != null && !itemParagraph.IsInCell)
            {
                WelriTec.Fields.TextRange currentRange = current as WelriTec.Fields.TextRange;
                WelriTec.Fields.Field nextField = currentRange != null ? currentRange.NextSibling as WelriTec.Fields.Field : null;
                WelriTec.Fields.Field currentField = current as WelriTec.Fields.Field;
                if (nextField != null && nextField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                    && (nextField.Type == WelriTec.FieldType.FieldPage || nextField.Type == WelriTec.FieldType.FieldNumPages))
                {
                    placeAsRun = true;
                }
                else if (currentField != null && currentField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                    && (currentField.Type == WelriTec.FieldType.FieldPage || currentField.Type == WelriTec.FieldType.FieldNumPages))
                {
                    placeAsRun = true;
                }
                else if (currentRange != null
                    && currentRange.NextSibling is WelriTec.Fields.FieldMark
                    && (currentRange.NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd
                    && currentRange.PreviousSibling is WelriTec.Fields.FieldMark
                    && (currentRange.PreviousSibling as WelriTec.Fields.FieldMark).Type == default(WelriTec.Documents.FieldMarkType))
                {
                    placeAsRun = true;
                }
            }
        }

        if (!placeAsRun && item is WelriTec.Fields.TextRange)
        {
            WelriTec.Documents.Paragraph emptyOwner = (item as WelriTec.Fields.TextRange).OwnerEmptyParagraph;
            // A run in an empty single-item paragraph inside a cell is placed whenever any
            // positive height remains.
            if (emptyOwner != null && emptyOwner.IsInCell && bounds.Height > 0f
                && emptyOwner.OwnerTextBody != null && emptyOwner.OwnerTextBody.Items.Count <= 1)
            {
                placeAsRun = true;
            }
        }

        if (!placeAsRun && bounds.Height < 1f)
        {
            WelriTec.Documents.Paragraph runParagraph = null;
            if (item is WelriTec.Fields.TextRange || (item is FieldWrapper && (item as FieldWrapper).mlt() is WelriTec.Fields.TextRange))
            {
                WelriTec.Fields.TextRange run = item is WelriTec.Fields.TextRange
                    ? item as WelriTec.Fields.TextRange
                    : (item as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
                if (run.OwnerParagraph != null)
                {
                    runParagraph = run.OwnerParagraph;
                }
                else if (run.OwnerEmptyParagraph != null)
                {
                    runParagraph = run.OwnerEmptyParagraph;
                }
            }
            // With less than one unit of height left, a run is still placed when its cell belongs
            // to a table, three Owner steps up, that has IsFrame set.
            if (runParagraph != null && runParagraph.IsInCell && (runParagraph.Owner.Owner.Owner as WelriTec.Table).IsFrame)
            {
                placeAsRun = true;
            }
        }

        if (!placeAsRun && item is WelriTec.BookmarkEnd)
        {
            // A BookmarkEnd is always placed.
            placeAsRun = true;
        }

        if (!placeAsRun && item is WelriTec.Fields.TextRange)
        {
            string runText = (item as WelriTec.Fields.TextRange).Text;
            // When the last character passes eth() and fails eti(), the run is measured without
            // it; e.g. "abc." is measured as "abc" and placed if that fits and OverflowPunc is on.
            if (runText.Length > 1 && CharClassifier2.eth(runText[runText.Length - 1]) && !CharClassifier2.eti(runText[runText.Length - 1]))
            {
                SizeF trimmedSize = oxl().elx(item as WelriTec.Fields.TextRange, runText.Substring(0, runText.Length - 1));
                WelriTec.Documents.Paragraph runOwner = (item as WelriTec.Fields.TextRange).OwnerParagraph;
                if (trimmedSize.Width <= bounds.Width && trimmedSize.Height <= bounds.Height
                    && runOwner != null && runOwner.Format.OverflowPunc)
                {
                    placeAsRun = true;
                }
            }
        }

        if (!placeAsRun && (item is WelriTec.Fields.TextRange || item is FieldWrapper))
        {
            string itemText = item is WelriTec.Fields.TextRange ? (item as WelriTec.Fields.TextRange).Text : (item as FieldWrapper).mls();
            WelriTec.Fields.TextRange itemRange = item is WelriTec.Fields.TextRange
                ? item as WelriTec.Fields.TextRange
                : (item as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
            // Runs that are not in an empty paragraph and do not contain the BookmarkStart.b
            // string are retried with trailing spaces removed.
            if (!string.IsNullOrEmpty(itemText) && !itemText.Contains(WelriTec.BookmarkStart.b("", stringKey))
                && itemRange != null && itemRange.OwnerEmptyParagraph == null)
            {
                itemText = itemText.TrimEnd(new char[] { ' ' });
                SizeF itemTextSize = oxl().elx(itemRange, itemText);
                // After trimming, an empty text needs only positive height that fits, so "   " is
                // placed when its height fits; non-empty text must fit in both dimensions.
                bool textFits = itemText.Length > 0
                    ? bounds.Width > 0f && bounds.Height > 0f && itemTextSize.Width <= bounds.Width && itemTextSize.Height <= bounds.Height
                    : bounds.Height > 0f && itemTextSize.Height <= bounds.Height;
                if (textFits && !itemText.Contains(WelriTec.BookmarkStart.b("", stringKey))
                    && !itemText.Contains(WelriTec.BookmarkStart.b("", stringKey)))
                {
                    placeAsRun = true;
                    ((IHasIdentity)item).Identity().__n4523540f1504cd17100c4835(true);
                }
            }
            if (!placeAsRun && itemRange != null)
            {
                WelriTec.Section itemSection = itemRange.aow();
                // A run taller than both the section's ClientHeight and oxb.tmu(), with a 0.005
                // tolerance, is placed instead of rejected.
                if (itemSection != null
                    && FloatComparer.cnf(size.Height, itemSection.PageSetup.ClientHeight, 0.005f) > 0
                    && FloatComparer.cnf(size.Height, oxb.tmu().Height, 0.005f) > 0)
                {
                    placeAsRun = true;
                }
            }
        }

        // A MergeField containing the BookmarkStart.b string is rejected again when it overshoots
        // oxb.tmu() by more than 1 in width or height.
        if (placeAsRun && item is WelriTec.Fields.MergeField
            && (item as WelriTec.Fields.MergeField).Text.Contains(WelriTec.BookmarkStart.b("", stringKey))
            && (size.Width - oxb.tmu().Width > 1f || size.Height - oxb.tmu().Height > 1f))
        {
            placeAsRun = false;
        }

        if (placeAsRun)
        {
            // LayoutTextRun gets the remaining width of oxb.tmv(); a non-null node, or a NotFitted
            // state it set, ends the method here.
            LayoutNode textRunNode = LayoutTextRun(adwe(), size, bounds, oxb.tmv().Width);
            if (textRunNode != null || owu == LayoutState.NotFitted)
            {
                return textRunNode;
            }
            // Otherwise the item goes through LayoutWrappedPicture and the following checks decide
            // whether it is finished or laid out as a range.
            LayoutWrappedPicture(size, (IHasIdentity)item);

            string wrappedText = item is WelriTec.Fields.TextRange
                ? (item as WelriTec.Fields.TextRange).Text
                : item is FieldWrapper ? (item as FieldWrapper).mls() : null;
            // cellLayout is the float that eij().lhj() finds for owx's bounds and item.
            CellLayout cellLayout = oxl().eij().lhj(owx.itw(), owx.iua());
            WelriTec.Interface.IDocumentObject previous = adwe() is WelriTec.Fields.TextRange
                ? (adwe() as WelriTec.Fields.TextRange).PreviousSibling
                : null;
            string previousText = previous is WelriTec.Fields.TextRange ? (previous as WelriTec.Fields.TextRange).Text : string.Empty;

            bool finishLayout;
            // Layout finishes when owx holds neither a run nor a wrapper, when there is no
            // wrapping float, when the text or the previous run is only the BookmarkStart.b
            // string, or when a Field's FlagState is enabled or missing.
            if (!(owx.iua() is WelriTec.Fields.TextRange) && !(owx.iua() is FieldWrapper))
            {
                finishLayout = true;
            }
            else if (cellLayout.Bounds().IsEmpty
                || cellLayout.Style().hih() == WelriTec.Documents.TextWrappingStyle.Inline
                || cellLayout.Style().hih() == WelriTec.Documents.TextWrappingStyle.Behind
                || cellLayout.Style().hih() == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            {
                finishLayout = true;
            }
            else if (wrappedText == null
                || (wrappedText.Contains(WelriTec.BookmarkStart.b("", stringKey)) && wrappedText.Length == 1)
                || (previousText != null && previousText.Contains(WelriTec.BookmarkStart.b("", stringKey)) && previousText.Length == 1))
            {
                finishLayout = true;
            }
            else if (owx.iua() is WelriTec.Fields.Field)
            {
                finishLayout = !(owx.iua().Identity() is FlagState) || (owx.iua().Identity() as FlagState).Enabled();
            }
            else
            {
                finishLayout = false;
            }

            if (finishLayout)
            {
                ParagraphLayoutInfo layoutInfo = oxj() as ParagraphLayoutInfo;
                bool pending = layoutInfo != null ? layoutInfo.pbq() : false;
                // A pending pbq() on the paragraph info gives Breaked unless the oxj() flag is
                // set; every other finish is Fitted.
                if (pending && !oxj().__n4523540f1504cd17100c4835())
                {
                    owu = LayoutState.Breaked;
                }
                else
                {
                    owu = LayoutState.Fitted;
                }
            }
            else
            {
                DocElement element = adwe() as DocElement;
                // The range is laid out only when its height fits oxb.tmu() within 0.5 or
                // HasBookmarkText() is true; otherwise it is NotFitted.
                if (element != null
                    && (size.Height <= oxb.tmu().Height || Math.Abs(oxb.tmu().Height - size.Height) <= 0.5 || HasBookmarkText()))
                {
                    LayoutRange(element, oxb.tmv().Width);
                    RectangleF nodeBounds = owx.itw();
                    // The node is clipped to the float's bottom; e.g. Y 100 with height 30 and a
                    // float bottom of 120 leaves height 20.
                    if (nodeBounds.Bottom > cellLayout.Bounds().Bottom)
                    {
                        float height = nodeBounds.Height - (nodeBounds.Bottom - cellLayout.Bounds().Bottom);
                        owx.isl(new RectangleF(nodeBounds.Location, new SizeF(nodeBounds.Width, height)));
                    }
                }
                else
                {
                    owu = LayoutState.NotFitted;
                    oxd = size.Height > oxb.tmu().Height;
                }
            }
        }
        else
        {
            WelriTec.Interface.IDocumentObject previousSibling = adwe() is WelriTec.Fields.TextRange
                ? (adwe() as WelriTec.Fields.TextRange).PreviousSibling
                : null;
            string previousSiblingText = previousSibling is WelriTec.Fields.TextRange ? (previousSibling as WelriTec.Fields.TextRange).Text : string.Empty;
            string currentText = adwe() is WelriTec.Fields.TextRange ? (adwe() as WelriTec.Fields.TextRange).Text : string.Empty;

            // Wrapping around a float is tried only between two non-empty runs whose join is
            // neither punctuation nor the BookmarkStart.b string.
            if (!string.IsNullOrEmpty(currentText)
                && !currentText.StartsWith(WelriTec.BookmarkStart.b("", stringKey))
                && !char.IsPunctuation(currentText, 0)
                && !string.IsNullOrEmpty(previousSiblingText)
                && !previousSiblingText.EndsWith(WelriTec.BookmarkStart.b("", stringKey))
                && !char.IsPunctuation(previousSiblingText, previousSiblingText.Length - 1))
            {
                float offset = 0f;
                RectangleF runBounds = bounds;
                RectangleF floatBounds = new RectangleF(bounds.Location, size);
                CellLayout floatLayout = oxl().eij().lhj(floatBounds, (IHasIdentity)adwe());
                // Only floats whose style actually wraps text are used; Inline, Behind and
                // InFrontOfText floats are skipped.
                if (adwe() is WelriTec.Fields.TextRange
                    && !floatLayout.Bounds().IsEmpty
                    && floatLayout.Style().hih() != WelriTec.Documents.TextWrappingStyle.Inline
                    && floatLayout.Style().hih() != WelriTec.Documents.TextWrappingStyle.Behind
                    && floatLayout.Style().hih() != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                {
                    // When the bounds start left of the float, the offset is the gap up to the
                    // float; otherwise it is the space from the float's right edge to
                    // oxb.tmv().Right.
                    if (bounds.X < floatLayout.Bounds().X)
                    {
                        offset = floatLayout.Bounds().X - bounds.X;
                    }
                    else
                    {
                        offset = oxb.tmv().Right - floatLayout.Bounds().Right;
                    }
                    // A non-null node from wrapping around the float is returned at once;
                    // otherwise the range layout below is attempted.
                    LayoutNode wrappedNode = LayoutTextRun(adwe(), size, runBounds, offset);
                    if (wrappedNode != null)
                    {
                        return wrappedNode;
                    }
                }
            }

            DocElement docElement = adwe() as DocElement;
            // allowsOverflow lets a run or wrapper with the identity flag set be laid out whenever
            // oxb.tmu() has any height at all.
            bool allowsOverflow = (adwe() is WelriTec.Fields.TextRange || adwe() is FieldWrapper)
                ? ((IHasIdentity)adwe()).Identity().__n5feceb66ffc86f38d952786c()
                : false;
            if (docElement != null
                && (size.Height <= oxb.tmu().Height
                    || Math.Abs(oxb.tmu().Height - size.Height) <= 0.5
                    || HasBookmarkText()
                    || (allowsOverflow && oxb.tmu().Height > 0f)))
            {
                WelriTec.Fields.TextRange firstRun;
                if (adwe() is WelriTec.Fields.TextRange)
                {
                    firstRun = adwe() as WelriTec.Fields.TextRange;
                }
                else if (adwe() is FieldWrapper && (adwe() as FieldWrapper).mlt() is WelriTec.Fields.TextRange)
                {
                    firstRun = (adwe() as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
                }
                else
                {
                    firstRun = null;
                }

                float spacing = 0f;
                WelriTec.Section runSection = firstRun.aow();
                // With character spacing control on, the average spacing widens both oxb.tmv() and
                // oxb.tmu() to the left by that amount before the range is laid out.
                if (runSection != null && (int)runSection.PageSetup.CharacterSpacingControl != 0)
                {
                    spacing = adwf().oxm().GetAverageSpacing(firstRun, oxl());
                    adwf().oxm().isj(adwf().oxm().iub().Count);
                    CellBounds cellBounds = adwf().oxk();
                    cellBounds.tmq(new RectangleF(oxb.tmv().X - spacing, oxb.tmv().Y, oxb.tmv().Width + spacing, oxb.tmv().Height));
                    oxb.tmp(new RectangleF(oxb.tmu().X - spacing, oxb.tmu().Y, oxb.tmu().Width + spacing, oxb.tmu().Height));
                    availableWidth = adwf().oxk().tmv().Width;
                    // When the spacing is at least the required width, or the run is a single
                    // character passing eth() and failing eti(), the item is finished as a picture
                    // and marked Fitted.
                    if (spacing >= requiredSize.Width
                        || (firstRun.Text.Length == 1 && CharClassifier2.eth(firstRun.Text[0]) && !CharClassifier2.eti(firstRun.Text[0])))
                    {
                        LayoutWrappedPicture(size, (IHasIdentity)adwe());
                        owu = LayoutState.Fitted;
                    }
                    else
                    {
                        LayoutRange(docElement, availableWidth);
                    }
                    // isg(true) is called on owx only in the character-spacing branch.
                    owx.isg(true);
                }
                else
                {
                    if (firstRun.Text.Length == 1 && CharClassifier2.eth(firstRun.Text[0]) && !CharClassifier2.eti(firstRun.Text[0]))
                    {
                        LayoutWrappedPicture(size, (IHasIdentity)adwe());
                        owu = LayoutState.Fitted;
                    }
                    else
                    {
                        LayoutRange(docElement, availableWidth);
                    }
                }
                // oxb.tmu() is shifted again by spacing, which is zero and changes nothing when
                // spacing control is off.
                oxb.tmp(new RectangleF(oxb.tmu().X - spacing, oxb.tmu().Y, oxb.tmu().Width + spacing, oxb.tmu().Height));
                // RemoveLastRun follows every range layout in this branch.
                RemoveLastRun();
            }
            else
            {
                // Without a DocElement, or when the height does not fit, the item is NotFitted and
                // oxd tells whether it is taller than oxb.tmu().
                owu = LayoutState.NotFitted;
                oxd = size.Height > oxb.tmu().Height;
            }
        }

        // This call runs on every path that reaches this point, before owx is checked.
        __n4b227777d4dd1fc61c6f884f();
        // A null owx is returned without the post-processing below.
        if (owx == null)
        {
            return owx;
        }
        // isj takes oxl().ekw, and a line break always forces it to true.
        owx.isj(oxl().ekw);
        if (item is WelriTec.Break && (item as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
        {
            owx.isj(true);
        }

        // An inline picture is flagged with isi(true) when emb() holds, the document's zje() is
        // below 15, and its right edge passes the page width per FloatComparer.cnf with 20.
        if (oxl().emb() && owx.iua() is WelriTec.Fields.DocPicture
            && (owx.iua() as WelriTec.Fields.DocPicture).Document.Settings.zje() < 15
            && (owx.iua() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline
            && FloatComparer.cnf((double)owx.itw().Right, (double)oxl().eij().lif().PageSize.Width, 20d) > 0)
        {
            owx.isi(true);
        }
        else if (oxl().emb() && owx.iua() is WelriTec.Fields.DocOleObject
            && size.Width > oxb.tmu().Width
            && oxb.tmu().X + size.Width > oxl().eij().lif().PageSize.Width
            && placeAsRun)
        {
            owx.isi(true);
        }

        if (item is WelriTec.Break && (item as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
        {
            // A column break keeps its location but its node size becomes zero, so it takes no
            // room once placed.
            owx.isl(new RectangleF(owx.itw().Location, default(SizeF)));
        }

        // The gap extension applies only to an empty paragraph mark that was not placed as a run,
        // whose identity flag is set and whose target value is not float.MinValue.
        if (!isEmptyParagraphMark || placeAsRun
            || !((IHasIdentity)item).Identity().__n4a44dc15364204a80fe80e90()
            || ((IHasIdentity)item).Identity().__n4fc82b26aecb47d2868c4efb() == float.MinValue)
        {
            return owx;
        }

        // The gap is the target value minus the node bottom; e.g. bottom 100, height 12 and target
        // 108 give 8, so the height becomes 20.
        float gap = ((IHasIdentity)item).Identity().__n4fc82b26aecb47d2868c4efb() - owx.itw().Bottom;
        // Only gaps that are positive and smaller than the node's height, with a 0.005 tolerance,
        // stretch the node, and the identity flag is then set.
        if (FloatComparer.cnf((double)gap, 0d, 0.005) > 0
            && FloatComparer.cnf((double)gap, (double)owx.itw().Height, 0.005) < 0)
        {
            owx.isl(new RectangleF(owx.itw().Location, new SizeF(owx.itw().Width, owx.itw().Height + gap)));
            ((IHasIdentity)item).Identity().__n4fc82b26aecb47d2868c4efb(true);
        }
        // owx is returned whether or not the gap stretched it.
        return owx;
    }
}
