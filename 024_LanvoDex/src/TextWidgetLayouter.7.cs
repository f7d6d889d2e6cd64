/*
 * Lays out a text widget's string across as many pages as it needs, drawing each part on its page.
 * LayoutElement runs a page loop: it may raise a begin event, which can cancel or change the
 * bounds, then calls LayoutOnPage to fit and draw text, then may raise an end event, which can
 * cancel or supply the next page. CurrentFormat is shared state: it is copied from the widget's
 * format at the start, and ApplyFirstLineIndent changes it before each later page. The last
 * LayoutState is turned into the returned result.
 */
using System;
using LanvoDex;
using System.Drawing;
using LanvoDex.Graphics;


	internal partial class TextWidgetLayouter : GridLayoutBase
	{
		public TextWidgetLayouter(PdfTextWidget widget)
			: base(widget)
		{
		}

		public PdfTextWidget Widget
		{
			get
			{
				return GetElement() as PdfTextWidget;
			}
		}

        /// <param name="param">An instance of the
        /// <see cref="PdfLayoutParams"/>
        /// class.</param>
		protected override PdfLayoutResult LayoutElement(PdfLayoutParams param)
		{
			if (param == null)
			{
				throw new ArgumentNullException("params");
			}

			// The clone lets ApplyFirstLineIndent write to CurrentFormat while Widget.StringFormat
			// still holds the first-line indent it reads back.
			CurrentFormat = (Widget.StringFormat != null) ? (PdfStringFormat)Widget.StringFormat.Clone() : null;
			PdfPageBase page = param.Page;
			RectangleF bounds = param.Bounds;
			string text = Widget.Value;
			PdfTextLayoutResult result = null;
			// The state starts with the starting page and the full text, so a cancel before any
			// layout reports all text as remainder.
			LayoutState state = default(LayoutState);
			state.Page = page;
			state.Remainder = text;

			while (true)
			{
				// A cancel here skips layout and ends the loop with the previous page's state.
				bool cancel = RaiseBeginPageLayout(page, ref bounds);
				EndTextPageLayoutEventArgs endArgs = null;
				if (!cancel)
				{
					state = LayoutOnPage(text, page, bounds, param);
					endArgs = RaiseEndPageLayout(state);
					cancel = (endArgs != null) && endArgs.Cancel;
				}

				// The loop also stops when the text is finished, nothing fitted, or the layout
				// type is OnePage.
				if (state.End || cancel)
				{
					break;
				}

				// Pages after the first use the paginate bounds from param, not the caller's
				// bounds.
				bounds = GetPaginateBounds(param);
				text = state.Remainder;
				// A next page supplied by the end-event handler takes priority over the default
				// next page.
				PdfNewPage nextPage = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : GetNextPage(page);
				page = nextPage;
			}

			result = GetLayoutResult(state);
			return result;
		}

        private PdfTextLayoutResult GetLayoutResult(LayoutState state)
        {
            PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
            return result;
        }

        /// <summary>
        /// Throws on null text, page or param. Unless drawing is skipped, the result gets the drawn
        /// text's bounds and the text still left.
        /// </summary>
        private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
		{
			if (text == null)
			{
				throw new ArgumentNullException();
			}
			if (page == null)
			{
				throw new ArgumentNullException();
			}
			if (param == null)
			{
				throw new ArgumentNullException();
			}

			LayoutState result = default(LayoutState);
			result.Remainder = text;
			result.Page = page;
			// A height of zero or less becomes the rest of the page below Y. For example, client
			// height 800 with Y 120 gives 680.
			bounds = CheckBounds(page, bounds);

			// A height still below zero means Y lies past the client area. The rectangle then
			// moves to the next page's top margin, keeping its width and height.
			if (bounds.Height < 0f && !page.IsConvertFromXps)
			{
				PdfNewPage nextPage = GetNextPage(page);
				PdfMargins margins = nextPage.Section.PageSettings.Margins;
				page = nextPage;
				result.Page = page;
				bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
			}

			PdfStringLayoutResult layoutResult = new PdfStringLayouter().Layout(text, Widget.Font, CurrentFormat, bounds, page.GetClientSize().Height);
			bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
			bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
			// Under FitElement, text that does not all fit on the starting page is not drawn
			// there, so the whole element moves to a later page.
			bool skipDrawing = fitElement && ReferenceEquals(page, param.Page) && !finished;

			if (!skipDrawing && !layoutResult.Empty)
			{
				PdfCanvas canvas = page.Canvas;
				canvas.DrawStringLayoutResult(layoutResult, Widget.Font, Widget.Pen, Widget.GetBrush(), bounds, CurrentFormat);
				// LineCount - 1 picks the last line; the result has at least one line here because
				// Empty was false.
				LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
				result.LastLineBounds = canvas.GetLineBounds(layoutResult.LineCount - 1, layoutResult, Widget.Font, bounds, CurrentFormat);
				result.Bounds = GetTextBounds(page, bounds, layoutResult);
				result.Remainder = layoutResult.Remainder;
				ApplyFirstLineIndent(lastLine);
			}

			// An empty result ends layout, except under FitElement on the starting page, where a
			// later page is still tried.
			bool emptyOnPage = layoutResult.Empty && (!fitElement || !ReferenceEquals(page, param.Page));
			result.End = finished || emptyOnPage || param.Format.Layout == PdfLayoutType.OnePage;
			return result;
		}

        private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            SizeF clientSize = page.Canvas.ClientSize;
            bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
            return bounds;
        }

        /// <summary>
        /// The width is the given width, or the measured width when none was given. The height is
        /// always the measured height.
        /// </summary>
        private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
        {
            if (page == null)
            {
                throw new ArgumentNullException();
            }
            if (layoutResult == null)
            {
                throw new ArgumentNullException();
            }

            SizeF actualSize = layoutResult.ActualSize;
            float x = bounds.X;
            float y = bounds.Y;
            float width = (bounds.Width > 0f) ? bounds.Width : actualSize.Width;
            float height = actualSize.Height;
            RectangleF correctedBounds = page.Canvas.CheckCorrectLayoutRectangle(actualSize, bounds.X, bounds.Y, CurrentFormat);

            // When no width or height was given, X or Y comes from the canvas's corrected
            // rectangle for the measured size.
            if (bounds.Width <= 0f)
            {
                x = correctedBounds.X;
            }
            if (bounds.Height <= 0f)
            {
                y = correctedBounds.Y;
            }

            // The vertical alignment shift moves Y to match the format's alignment within the
            // given height.
            float shift = page.Canvas.GetTextVerticalAlignShift(actualSize.Height, bounds.Height, CurrentFormat);
            y += shift;
            RectangleF result = new RectangleF(x, y, width, height);
            return result;
        }

        private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
        {
            EndTextPageLayoutEventArgs endTextPageLayoutEventArgs = null;
            // The method returns null when end events are off; the caller then sees no cancel and
            // no supplied page.
            if (Widget.RaiseEndPageLayout)
            {
                PdfTextLayoutResult result = GetLayoutResult(state);
                endTextPageLayoutEventArgs = new EndTextPageLayoutEventArgs(result);
                Widget.OnPageLayout(endTextPageLayoutEventArgs);
            }
            return endTextPageLayoutEventArgs;
        }

        private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
        {
            bool result = false;
            if (Widget.RaiseBeginPageLayout)
            {
                BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
                Widget.OnPageLayout(beginPageLayoutEventArgs);
                result = beginPageLayoutEventArgs.Cancel;
                // The handler's bounds are copied back even when it cancels.
                bounds = beginPageLayoutEventArgs.Bounds;
            }
            return result;
        }

        private void ApplyFirstLineIndent(LineInfo line)
		{
			// The next page's first line is indented only if the last drawn line ended with a
			// new-line break. A paragraph that carries on from the last page gets an indent of
			// zero.
			if (CurrentFormat != null)
			{
				CurrentFormat.FirstLineIndent = (((line.LineType & LineType.NewLineBreak) > 0) ? Widget.StringFormat.FirstLineIndent : 0f);
			}
		}
    }
