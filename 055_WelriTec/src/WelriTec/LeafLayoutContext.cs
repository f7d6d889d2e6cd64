/*
 * Lays out one leaf widget, such as a text run, break, field or picture, inside a given rectangle.
 * It measures the widget and adjusts the bounds, then decides whether the widget fits through one
 * base test and a chain of exceptions. Depending on that result, it places the widget whole, wraps
 * it around an intersecting floating item, splits it, or marks it not fitted. The state shared
 * between steps is _layoutedWidget, _layoutState and _isVerticalOverflow. BeginLayout must run
 * first, and DoLayoutAfter runs before the final adjustments to the layouted widget.
 */
using System;
using System.Drawing;

using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

namespace WelriTec
{
    internal partial class LeafLayoutContext : LayoutContext
    {
        /// <summary>
        /// Returns _layoutedWidget, which may be null, and callers read _layoutState to tell
        /// Fitted, Breaked and NotFitted apart. The early returns from LayoutTextRange and WrapText
        /// skip DoLayoutAfter and every adjustment at the end of the method.
        /// </summary>
        public override LayoutedWidget Layout(RectangleF rect)
        {
            base.BeginLayout(rect);
            // Keeps the original width, because UpdateBounds and AdjustClientArea take rect by
            // reference and may change it before SplitUpWidget uses this value in the not-fitted
            // branch.
            float width = rect.Width;
            ILeafWidget widget = GetLeafWidget();
            SizeF size = widget.Measure(GetDrawingContext());

            // A column break gets zero width and the full rectangle height so that it takes the
            // rest of the column, and its owner section is flagged. At the end of the method its
            // bounds are collapsed to an empty size.
            if (widget is Break && (widget as Break).BreakType == BreakType.ColumnBreak)
            {
                size = new SizeF(0f, rect.Height);
                Section section = GetOwnerSection(widget as Break);
                if (section != null)
                    section.IsColumnsBreak = true;
            }
            UpdateBounds(widget, size, ref rect);

            // Text ranges first try the dedicated path, and only a null result falls through to
            // the general fitting logic below.
            if (GetLeafWidget() is TextRange)
            {
                _layoutedWidget = LayoutTextRange(rect, size);
                if (_layoutedWidget != null)
                    return _layoutedWidget;
            }

            // ToTextRange also unwraps a split string piece to its source range, so the later
            // checks treat fragments like the range they came from.
            TextRange textRange = ToTextRange(GetLeafWidget());
            LeafLayoutInfo leafInfo = ((IWidget)widget).GetLayoutInfo() as LeafLayoutInfo;
            if (leafInfo != null)
            {
                if (textRange != null)
                {
                    Paragraph paragraph = textRange.OwnerParagraph != null
                        ? textRange.OwnerParagraph
                        : textRange.OwnerEmptyParagraph;
                    if (paragraph != null && paragraph.Format.IsFrame)
                    {
                        CommonLayoutInfo frameInfo = ((IWidget)paragraph).GetLayoutInfo() as CommonLayoutInfo;
                        if (frameInfo.GetFrameOffset() != float.MinValue)
                            leafInfo.UpdateFrame(paragraph, frameInfo.GetFrameOffset(), leafInfo);
                    }
                }
                // Both rect and size are passed by reference, so the fitting checks below use
                // whatever values this call leaves.
                AdjustClientArea(ref rect, ref size);
                ILayoutProcessHandler handler = _processHandler as ILayoutProcessHandler;
                if (handler.ShouldClearText() || handler.ShouldHideText())
                    (widget as TextRange).Text = BookmarkStart.b("", 12);
            }

            // The first item of a line must start from a zero used width, so width left over from
            // the previous line is cleared.
            if (GetLayoutInfo().IsFirstItemInLine() && LayoutArea.GetUsedWidth() != 0d)
                LayoutArea.ResetUsedWidth();

            // The absolute right edge of the widget, compared against the container's right edge
            // in the fit test.
            float right = rect.X + size.Width;
            SizeF measuredSize = size;
            if (textRange != null)
            {
                string text = GetWidgetText(GetLeafWidget());
                Paragraph ownerParagraph = textRange.OwnerParagraph;
                // For a piece that starts the range and holds its whole text, the paragraph's x
                // position is added to the width used only for the wrap check; size itself is
                // unchanged. Example: a 40-wide run at x position 15 is checked as 55 wide.
                if (textRange.StartPos == 0 && !string.IsNullOrEmpty(text) && text == textRange.Text && ownerParagraph != null)
                {
                    Paragraph.ParagraphLayoutInfo paragraphInfo = ((IWidget)ownerParagraph).GetLayoutInfo() as Paragraph.ParagraphLayoutInfo;
                    measuredSize.Width += paragraphInfo.GetXPosition();
                }
            }

            // The widget fits when no wrap is needed, when its right edge stays inside the
            // container and its height fits the active area, or when it is strictly narrower than
            // and no taller than the active area. Example: with a 100x20 active area, 99x20 passes
            // the last test but 100x20 does not.
            bool needWrap = IsNeedToWrap(measuredSize);
            bool isFitted = !needWrap
                || (leafInfo != null && right <= leafInfo.ContainerBounds.GetRight()
                    && size.Height <= LayoutArea.GetClientActiveArea().Height)
                || (size.Width < LayoutArea.GetClientActiveArea().Width
                    && size.Height <= LayoutArea.GetClientActiveArea().Height);

            // Each block from here to the merge field check can only turn a failed fit into a fit.
            // A page or page-count field, or a range next to one, is accepted when the client area
            // has no width left.
            if (LayoutArea.GetClientArea().Width <= 0f && !isFitted && IsPageField(widget))
                isFitted = true;

            if (!isFitted && widget is TextRange)
            {
                // A range in an empty paragraph inside a cell whose body holds at most one item is
                // accepted when the rectangle has positive height.
                Paragraph emptyParagraph = (widget as TextRange).OwnerEmptyParagraph;
                if (emptyParagraph != null && emptyParagraph.IsInCell && rect.Height > 0f
                    && emptyParagraph.OwnerTextBody != null && emptyParagraph.OwnerTextBody.Items.Count <= 1)
                    isFitted = true;
            }

            // With less than one unit of height, text in a cell of a frame table is accepted.
            if (!isFitted && rect.Height < 1f)
            {
                Paragraph ownerParagraph = null;
                TextRange range = ToTextRange(widget);
                if (range != null)
                    ownerParagraph = range.OwnerParagraph != null ? range.OwnerParagraph : range.OwnerEmptyParagraph;
                if (ownerParagraph != null && ownerParagraph.IsInCell
                    && (ownerParagraph.Owner.Owner.Owner as Table).IsFrame)
                    isFitted = true;
            }

            if (!isFitted && widget is TextRange)
            {
                string text = (widget as TextRange).Text;
                // A single closing punctuation character is always accepted. Longer text ending in
                // closing punctuation is accepted only if the paragraph allows overflowing
                // punctuation and the text without that last character fits rect. Example: "end."
                // measuring 52 wide in a 50-wide rect fits if "end" measures 48.
                if (text.Length == 1 && GetDrawingContext().IsPunctuation(text[0])
                    && !GetDrawingContext().IsOpeningPunctuation(text[0]))
                {
                    isFitted = true;
                }
                else if (text.Length > 1 && GetDrawingContext().IsPunctuation(text[text.Length - 1])
                    && !GetDrawingContext().IsOpeningPunctuation(text[text.Length - 1]))
                {
                    SizeF trimmedSize = GetDrawingContext().MeasureTextRange(widget as TextRange, text.Substring(0, text.Length - 1));
                    Paragraph ownerParagraph = (widget as TextRange).OwnerParagraph;
                    if (trimmedSize.Width <= rect.Width && trimmedSize.Height <= rect.Height
                        && ownerParagraph != null && ownerParagraph.Format.OverflowPunc)
                        isFitted = true;
                }
            }

            if (!isFitted && (widget is TextRange || widget is SplitStringWidget))
            {
                string text = GetWidgetText(widget);
                TextRange range = ToTextRange(widget);
                if (!string.IsNullOrEmpty(text) && !text.Contains(BookmarkStart.b("", 12))
                    && range != null && range.OwnerEmptyParagraph == null)
                {
                    // Trailing spaces are trimmed before remeasuring, so a run that overflows only
                    // because of its spaces is accepted. For text that was all spaces, only the
                    // height is checked.
                    text = text.TrimEnd(new char[] { ' ' });
                    SizeF textSize = GetDrawingContext().MeasureTextRange(range, text);
                    bool textFits = text.Length > 0
                        ? rect.Width > 0f && rect.Height > 0f && textSize.Width <= rect.Width && textSize.Height <= rect.Height
                        : rect.Height > 0f && textSize.Height <= rect.Height;
                    if (textFits && !text.Contains(BookmarkStart.b("", 12)) && !text.Contains(BookmarkStart.b("", 12)))
                        isFitted = true;
                }
            }

            // This reverses an earlier acceptance for a merge field whose text contains that
            // string when it overruns the active area by more than one unit in width or height.
            if (isFitted && widget is MergeField && (widget as MergeField).Text.Contains(BookmarkStart.b("", 12))
                && (size.Width - LayoutArea.GetClientActiveArea().Width > 1f
                    || size.Height - LayoutArea.GetClientActiveArea().Height > 1f))
                isFitted = false;

            if (isFitted)
            {
                // In the fitted branch, wrapping around floating items is tried first with the
                // full client width, and a non-null result is returned directly.
                LayoutedWidget wrapped = WrapText(GetLeafWidget(), size, rect, LayoutArea.GetClientArea().Width);
                if (wrapped != null)
                    return wrapped;

                FitWidget(size, (IWidget)widget);
                string text = GetWidgetText(widget);
                // The lookup reads _layoutedWidget, so FitWidget must leave the placed widget
                // there before this call.
                FloatingItem floatingItem = GetDrawingContext().GetLayouter().FindIntersectingItem(
                    _layoutedWidget.GetBounds(), _layoutedWidget.GetWidget());

                bool splitByFloating = false;
                // A text piece that overlaps the wrap bounds of a floating item with a wrapping
                // style other than Inline, Behind or InFrontOfText is split instead of placed
                // whole. The exception for text containing that string applies only when the text
                // is exactly one character.
                if ((_layoutedWidget.GetWidget() is TextRange || _layoutedWidget.GetWidget() is SplitStringWidget)
                    && !floatingItem.GetTextWrappingBounds().IsEmpty)
                {
                    TextWrappingStyle style = floatingItem.GetFloatingEntity().GetTextWrappingStyle();
                    if (style != TextWrappingStyle.Inline && style != TextWrappingStyle.Behind
                        && style != TextWrappingStyle.InFrontOfText && text != null
                        && (!text.Contains(BookmarkStart.b("", 12)) || text.Length != 1))
                        splitByFloating = true;
                }

                if (splitByFloating)
                {
                    ISplitWidget splitWidget = GetLeafWidget() as ISplitWidget;
                    // The split goes ahead when the height fits, is within 0.5 of the active
                    // height, or fitting is forced. Otherwise the widget is NotFitted, and
                    // vertical overflow is recorded only when it is taller than the area.
                    if (splitWidget != null
                        && (size.Height <= LayoutArea.GetClientActiveArea().Height
                            || Math.Abs(LayoutArea.GetClientActiveArea().Height - size.Height) <= 0.5
                            || IsForceFit()))
                    {
                        SplitUpWidget(splitWidget, LayoutArea.GetClientArea().Width);
                        RectangleF bounds = _layoutedWidget.GetBounds();
                        // A split piece that reaches below the floating item's wrap bounds is cut
                        // at that bottom edge. Example: bounds with Y 100 and height 30 (bottom
                        // 130) against a wrap bottom of 120 give a height of 30 - 10 = 20.
                        if (bounds.Bottom > floatingItem.GetTextWrappingBounds().Bottom)
                        {
                            float height = bounds.Height - (bounds.Bottom - floatingItem.GetTextWrappingBounds().Bottom);
                            _layoutedWidget.SetBounds(new RectangleF(bounds.Location, new SizeF(bounds.Width, height)));
                        }
                    }
                    else
                    {
                        _layoutState = LayoutState.NotFitted;
                        _isVerticalOverflow = size.Height > LayoutArea.GetClientActiveArea().Height;
                    }
                }
                else
                {
                    CommonLayoutInfo layoutInfo = GetLayoutInfo() as CommonLayoutInfo;
                    bool isPageBreakItem = layoutInfo != null ? layoutInfo.IsPageBreakItem() : false;
                    // A page-break item that is not the last item in the page ends as Breaked;
                    // every other case ends as Fitted.
                    if (isPageBreakItem && !GetLayoutInfo().IsLastItemInPage())
                        _layoutState = LayoutState.Breaked;
                    else
                        _layoutState = LayoutState.Fitted;
                }
            }
            else
            {
                string previousText = string.Empty;
                string currentText = string.Empty;
                if (GetLeafWidget() is TextRange)
                {
                    TextRange previousRange = (GetLeafWidget() as TextRange).PreviousSibling as TextRange;
                    if (previousRange != null)
                        previousText = previousRange.Text;
                    currentText = (GetLeafWidget() as TextRange).Text;
                }

                // When neither the current range nor the previous one has that string or
                // punctuation at their shared boundary, wrapping around an intersecting floating
                // item is tried with only the width on the near side of it.
                if (!string.IsNullOrEmpty(currentText) && !currentText.StartsWith(BookmarkStart.b("", 12))
                    && !char.IsPunctuation(currentText, 0)
                    && !string.IsNullOrEmpty(previousText) && !previousText.EndsWith(BookmarkStart.b("", 12))
                    && !char.IsPunctuation(previousText, previousText.Length - 1))
                {
                    RectangleF widgetBounds = new RectangleF(rect.Location, size);
                    FloatingItem floatingItem = GetDrawingContext().GetLayouter().FindIntersectingItem(
                        widgetBounds, (IWidget)GetLeafWidget());
                    if (GetLeafWidget() is TextRange && !floatingItem.GetTextWrappingBounds().IsEmpty)
                    {
                        TextWrappingStyle style = floatingItem.GetFloatingEntity().GetTextWrappingStyle();
                        if (style != TextWrappingStyle.Inline && style != TextWrappingStyle.Behind
                            && style != TextWrappingStyle.InFrontOfText)
                        {
                            float offset;
                            // Example: with rect.X at 50 and a wrap X of 200, 150 is available to
                            // the left. If rect starts at or after the wrap X, the space from the
                            // wrap's right edge to the client's right edge is used instead.
                            if (rect.X < floatingItem.GetTextWrappingBounds().X)
                                offset = floatingItem.GetTextWrappingBounds().X - rect.X;
                            else
                                offset = LayoutArea.GetClientArea().Right - floatingItem.GetTextWrappingBounds().Right;
                            LayoutedWidget wrapped = WrapText(GetLeafWidget(), size, rect, offset);
                            if (wrapped != null)
                                return wrapped;
                        }
                    }
                }

                ISplitWidget splitWidget = GetLeafWidget() as ISplitWidget;
                bool isFirstItem = false;
                if (GetLeafWidget() is TextRange || GetLeafWidget() is SplitStringWidget)
                    isFirstItem = ((IWidget)GetLeafWidget()).GetLayoutInfo().IsFirstItemInLine();

                // A text piece that is first in its line may also split when it is taller than the
                // active area, as long as some height remains.
                if (splitWidget != null
                    && (size.Height <= LayoutArea.GetClientActiveArea().Height
                        || Math.Abs(LayoutArea.GetClientActiveArea().Height - size.Height) <= 0.5
                        || IsForceFit()
                        || (isFirstItem && LayoutArea.GetClientActiveArea().Height > 0f)))
                {
                    // The split uses the width saved before the bounds were adjusted.
                    SplitUpWidget(splitWidget, width);
                }
                else
                {
                    _layoutState = LayoutState.NotFitted;
                    _isVerticalOverflow = size.Height > LayoutArea.GetClientActiveArea().Height;
                }
            }

            // DoLayoutAfter runs before the null check, so it also runs when nothing was laid out.
            DoLayoutAfter();
            if (_layoutedWidget == null)
                return _layoutedWidget;

            TextRange realRange = ToTextRange(widget);
            // A range followed directly by a line break marks its layouted widget accordingly.
            if (realRange != null && realRange.NextSibling is Break
                && (realRange.NextSibling as Break).BreakType == BreakType.LineBreak)
                _layoutedWidget.SetHasLineBreak(true);

            // When the drawing context clips to the page, an inline picture whose right edge
            // passes the page width is flagged for clipping.
            if (GetDrawingContext().IsClipToPage() && _layoutedWidget.GetWidget() is DocPicture
                && (_layoutedWidget.GetWidget() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
                && _layoutedWidget.GetBounds().Right > GetDrawingContext().GetLayouter().GetCurrentPageSetup().PageSize.Width)
                _layoutedWidget.SetNeedClip(true);

            if (widget is Break && (widget as Break).BreakType == BreakType.ColumnBreak)
                _layoutedWidget.SetBounds(new RectangleF(_layoutedWidget.GetBounds().Location, new SizeF()));

            return _layoutedWidget;
        }

        /// <summary>
        /// Returns null for widgets that are neither ranges nor split pieces.
        /// </summary>
        private static TextRange ToTextRange(ILeafWidget widget)
        {
            if (widget is TextRange)
                return widget as TextRange;
            if (widget is SplitStringWidget)
                return (widget as SplitStringWidget).GetRealStringWidget() as TextRange;
            return null;
        }

        /// <summary>
        /// A split piece returns only its own fragment's text rather than the whole source range,
        /// and other widgets return null.
        /// </summary>
        private static string GetWidgetText(ILeafWidget widget)
        {
            if (widget is TextRange)
                return (widget as TextRange).Text;
            if (widget is SplitStringWidget)
                return (widget as SplitStringWidget).GetSplittedText();
            return null;
        }

        /// <summary>
        /// True for a Page or NumPages field, for a range directly before one, or for a range
        /// between a preceding field mark whose Type casts to 0 and a following field end mark.
        /// </summary>
        private static bool IsPageField(object obj)
        {
            TextRange range = obj as TextRange;
            if (range != null && range.NextSibling is Field)
            {
                Field nextField = range.NextSibling as Field;
                if (nextField.DocumentObjectType == DocumentObjectType.Field
                    && (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages))
                    return true;
            }

            Field field = obj as Field;
            if (field != null && field.DocumentObjectType == DocumentObjectType.Field
                && (field.Type == FieldType.FieldPage || field.Type == FieldType.FieldNumPages))
                return true;

            if (range != null && range.NextSibling is FieldMark
                && (range.NextSibling as FieldMark).Type == FieldMarkType.FieldEnd
                && range.PreviousSibling is FieldMark
                && (int)(range.PreviousSibling as FieldMark).Type == 0)
                return true;

            return false;
        }
    }
}
