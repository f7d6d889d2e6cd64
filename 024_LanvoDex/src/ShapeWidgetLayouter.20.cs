internal partial class ShapeWidgetLayouter : GridLayoutBase
{
	/// <summary>
	/// Passes the widget to the base layouter, which the ShapeWidget property later reads back.
	/// </summary>
	public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget)
		: base(widget)
	{
	}

	/// <summary>
	/// Yields null when the object held by the base is not a PdfShapeWidget, so every member that
	/// dereferences ShapeWidget relies on the constructor having received one.
	/// </summary>
	public LanvoDex.Graphics.PdfShapeWidget ShapeWidget
	{
		get
		{
			return base.gju() as LanvoDex.Graphics.PdfShapeWidget;
		}
	}

	/// <summary>
	/// Lays the shape out page by page. Each pass draws as much of the shape as fits in the current
	/// bounds, then shifts the shape's own bounds down by the height just used, so the next page
	/// continues where the previous one stopped. The loop ends when a pass reports completion or a
	/// begin or end handler cancels.
	/// </summary>
	protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException("param");
		}
		LanvoDex.PdfPageBase page = param.Page;
		System.Drawing.RectangleF rectangleF = param.Bounds;
		System.Drawing.RectangleF rectangleF2 = ShapeWidget.GetBounds();
		LanvoDex.Graphics.PdfTemplate pdfTemplate = ShapeWidget as LanvoDex.Graphics.PdfTemplate;
		if (pdfTemplate != null)
		{
			// For a quarter-turn template the width and height are swapped. For example, amfr of
			// 200 by 100 gives a shape 100 wide and 200 tall. The Width check skips templates
			// whose amfr has no width.
			if ((pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90 || pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270) && pdfTemplate.amfr.Width > 0f)
			{
				rectangleF2 = new System.Drawing.RectangleF(rectangleF2.X, rectangleF2.Y, pdfTemplate.amfr.Height, pdfTemplate.amfr.Width);
			}
		}
		// Shape bounds are kept relative to the shape itself, so Y counts how much of the shape is
		// already placed.
		rectangleF2.Location = System.Drawing.PointF.Empty;
		LanvoDex.Graphics.PdfLayoutResult result = null;
		ShapeWidgetLayouter.LayoutPassState state = default(ShapeWidgetLayouter.LayoutPassState);
		state.acjs = page;
		bool cancel = OnBeginPageLayout(page, ref rectangleF);
		LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;
		while (!cancel)
		{
			state = LayoutOnPage(page, rectangleF, rectangleF2, param);
			endPageLayoutEventArgs = OnEndPageLayout(state);
			cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			if (state.acju || cancel)
			{
				break;
			}
			rectangleF = gju(param);
			rectangleF2 = ShiftBounds(rectangleF2, state);
			// An end handler may pick the next page; otherwise gjx supplies it.
			page = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) ? endPageLayoutEventArgs.NextPage : gjx(page);
			cancel = OnBeginPageLayout(page, ref rectangleF);
			endPageLayoutEventArgs = null;
		}
		result = GetLayoutResult(state);
		return result;
	}

	/// <summary>
	/// Splits the shape at the given vertical offsets. The fields acjn (current offset index), acjo
	/// (height carried into the next pass) and acjp (set once the offsets run out) persist across
	/// calls, and they are reset only when the section has a single page.
	/// </summary>
	protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ЂЂЄЌЌЏДѮЪЍЄЏЋ،ЋавЗбЉЩвЦЍвЦҢЋҡЕЬҠҡӪӪҡҒһҏҡқձӱҪӱԬӯӯԽҪԿՀԭб", 4));
		}
		LanvoDex.Graphics.PdfLayoutParams pdfLayoutParams = new LanvoDex.Graphics.PdfLayoutParams();
		pdfLayoutParams.Bounds = param.Bounds;
		pdfLayoutParams.Format = param.Format;
		pdfLayoutParams.Page = param.Page;
		// A single offset is delegated to the PdfLayoutParams overload through gjx.
		if (param.VerticalOffsets.Length == 1)
		{
			return gjx(pdfLayoutParams);
		}
		LanvoDex.PdfPageBase page = param.Page;
		System.Drawing.RectangleF rectangleF = param.Bounds;
		System.Drawing.RectangleF rectangleF2 = ShapeWidget.GetBounds();
		rectangleF2.Location = System.Drawing.PointF.Empty;
		LanvoDex.Graphics.PdfLayoutResult result = null;
		ShapeWidgetLayouter.LayoutPassState state = default(ShapeWidgetLayouter.LayoutPassState);
		state.acjs = page;
		if (param.Page.Section.Count == 1)
		{
			acjp = false;
			acjn = 0;
			acjo = 0f;
		}
		int passCount = 0;
		float overflow = 0f;
		float requestedHeight = 0f;
		float adjustedHeight = 0f;
		int offsetCount = param.VerticalOffsets.Length;
		float[] verticalOffsets = param.VerticalOffsets;
		for (int index = 0; index < verticalOffsets.Length; index++)
		{
			float offset = verticalOffsets[index];
			// Re-evaluates the offset at acjn, which can be stepped back at the end of the list,
			// so the same offset can drive repeated passes.
			while (param.VerticalOffsets[acjn] == offset)
			{
				if (passCount == 0)
				{
					// The first pass spans from the bounds' top down to the offset, and acjo is
					// reduced by that same span.
					rectangleF = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					acjo -= offset - param.Bounds.Y;
				}
				else if (acjp)
				{
					// Empty bounds have zero width and height, so the bounds-filling method
					// expands them to the full client area.
					rectangleF = System.Drawing.RectangleF.Empty;
				}
				else
				{
					rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
				}
				if (acjo > 0f)
				{
					rectangleF.Height += acjo;
				}
				// Bounds taller than the page are clamped and the excess is kept as overflow. For
				// example, 900 against a client height of 800 leaves overflow 100 and height 800.
				if (rectangleF.Height > page.GetClientSize().Height)
				{
					overflow = rectangleF.Height - page.GetClientSize().Height;
					rectangleF.Height = page.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				requestedHeight = rectangleF.Height;
				bool cancel = OnBeginPageLayout(page, ref rectangleF);
				LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;
				if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
				{
					// With the default hook this just returns the height, so the subtraction below
					// sets Height to adjustedHeight and leaves it unchanged.
					adjustedHeight = __n5feceb66ffc86f38d952786c(rectangleF, rectangleF2, page);
					rectangleF.Height -= rectangleF.Height - adjustedHeight;
				}
				if (!cancel)
				{
					state = LayoutOnPage(page, rectangleF, rectangleF2, pdfLayoutParams);
					endPageLayoutEventArgs = OnEndPageLayout(state);
					cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
				}
				// Height left unused in this pass, plus any clamped overflow, is carried to the
				// next pass through acjo.
				acjo = rectangleF.Height - state.acjt.Height;
				acjo += overflow;
				if (state.acju || cancel)
				{
					result = GetLayoutResult(state);
					break;
				}
				rectangleF = gju(pdfLayoutParams);
				rectangleF2 = ShiftBounds(rectangleF2, state);
				page = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) ? endPageLayoutEventArgs.NextPage : gjx(page);
				if (offset < page.GetClientSize().Height && requestedHeight + acjo > page.GetClientSize().Height)
				{
					acjo += requestedHeight - adjustedHeight;
					// Spreads the carried height over following pages, at most one client height
					// per page, and moves the shape bounds down after each piece. Rounding means a
					// remainder below 0.5 ends the loop.
					while (acjo > 0f)
					{
						if (acjo > page.GetClientSize().Height)
						{
							rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						}
						else
						{
							rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, acjo);
						}
						state = LayoutOnPage(page, rectangleF, rectangleF2, pdfLayoutParams);
						rectangleF2.Y += state.acjt.Height;
						rectangleF2.Height -= state.acjt.Height;
						acjo -= state.acjt.Height;
						acjo = (float)System.Math.Round((double)acjo);
						// Reuses the end-layout arguments from the outer pass, since none are
						// raised inside this loop.
						page = (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null) ? endPageLayoutEventArgs.NextPage : gjx(page);
					}
					acjo = 0f;
					overflow = 0f;
				}
				acjn++;
				passCount++;
				// Past the last offset the index steps back and acjp is set, so later passes use
				// full-page bounds.
				if (acjn == offsetCount)
				{
					acjn--;
					acjp = true;
					acjo = 0f;
				}
			}
			if (state.acju)
			{
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Fills a zero or negative width or height with the client space right of X or below Y. For
	/// example, X 50, width 0 and client width 500 give width 450. shapeBounds and layoutParams are
	/// not used here.
	/// </summary>
	protected virtual System.Drawing.RectangleF __n5feceb66ffc86f38d952786c(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("łųųľĸĵıİŰŹįŵįůűŪŮůűŵŰƬžŰƦżźżžƥŧžƷƶùƽƽƾƺƿşŵŭŦŴűƤůţƲƱŽŷţưƱůƳƥůƧżŻ左žƺƹƿƱƿǂťƸƷƿƳ", 10));
		}
		System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
		bounds.Width = ((!(bounds.Width > 0f)) ? (clientSize.Width - bounds.X) : bounds.Width);
		bounds.Height = ((!(bounds.Height > 0f)) ? (clientSize.Height - bounds.Y) : bounds.Height);
		return bounds;
	}

	private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(ShapeWidgetLayouter.LayoutPassState state)
	{
		LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(state.acjs, state.acjt);
		return result;
	}

	/// <summary>
	/// Draws one page's slice and reports its page, the laid-out bounds (acjt) and whether layout
	/// is finished (acju).
	/// </summary>
	private ShapeWidgetLayouter.LayoutPassState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ĐĔďČǋĥŅĈďĵĞĜĈGDFĭő", 18));
		}
		if (layoutParams == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ĐĔďČǋĥŅĈďĵĞĜĈGDFĭő", 18));
		}
		ShapeWidgetLayouter.LayoutPassState result = default(ShapeWidgetLayouter.LayoutPassState);
		bounds = __n5feceb66ffc86f38d952786c(page, bounds, shapeBounds, layoutParams);
		float scaleX = 1f;
		float scaleY = 1f;
		bool flag = FitsInBounds(bounds, shapeBounds);
		// A one-page layout always draws, scaling the shape to the page size minus margins. For
		// example, 612 minus 36 minus 36 gives 540, and a 1080-wide shape gets scaleX 0.5.
		if (layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && shapeBounds.Width > 0f && shapeBounds.Height > 0f)
		{
			flag = true;
			float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			scaleX = width / shapeBounds.Width;
			scaleY = height / shapeBounds.Height;
		}
		// A shape is skipped only under a FitElement break when it does not fit and the page is
		// still the starting page. The pass then returns empty bounds with acju false, so layout
		// moves on.
		bool draw = layoutParams.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || flag || !((object)page == (object)layoutParams.Page);
		bool flag2 = false;
		if (draw)
		{
			System.Drawing.RectangleF returnBounds = GetDrawBounds(bounds, shapeBounds);
			DrawShape(page.Canvas, bounds, returnBounds, scaleX, scaleY);
			result.acjt = GetLayoutedBounds(bounds, shapeBounds);
			// The 0.01 tolerance absorbs float error, so a remainder of 300 fits in 299.995.
			flag2 = bounds.Height + 0.01f >= shapeBounds.Height;
		}
		// A one-page layout is always treated as finished after a single pass.
		result.acju = flag2 || layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		result.acjs = page;
		return result;
	}

	/// <summary>
	/// Advances past the part already placed. For example, a 1000-tall remainder with 700 laid out
	/// becomes Y 700 and height 300.
	/// </summary>
	private System.Drawing.RectangleF ShiftBounds(System.Drawing.RectangleF bounds, ShapeWidgetLayouter.LayoutPassState state)
	{
		System.Drawing.RectangleF acjt = state.acjt;
		bounds.Y = bounds.Y + acjt.Height;
		bounds.Height = bounds.Height - acjt.Height;
		return bounds;
	}

	private bool FitsInBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
	{
		return shapeBounds.Height <= bounds.Height + 0.01f;
	}

	private System.Drawing.RectangleF GetDrawBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
	{
		// Moves the drawing origin up by the already placed height and grows the height to match,
		// so the clip shows only the next slice. For example, bounds Y 0 with shape Y 300 draws at
		// Y -300.
		return new System.Drawing.RectangleF(bounds.X, bounds.Y - shapeBounds.Y, bounds.Width, bounds.Height + shapeBounds.Y);
	}

	private System.Drawing.RectangleF GetLayoutedBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
	{
		// The reported height never exceeds what remains of the shape.
		return new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, System.Math.Min(bounds.Height, shapeBounds.Height));
	}

	private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY)
	{
		if (canvas == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("χϩϩϪϦMOϡϯϯ῭ϺϾϾϾ῾ϿГϩϨϡϩϪϦMOϡϯϯ῭ϺϾϾϾ῾ϿГϽЪϦ", 3));
		}
		// Restoring in finally keeps the clip and scale from leaking into later drawing, even when
		// Draw throws.
		LanvoDex.Graphics.PdfGraphicsState state = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			ShapeWidget.Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	/// <summary>
	/// Returns null when the widget does not raise the event, and callers test for null before
	/// reading Cancel or NextPage.
	/// </summary>
	private LanvoDex.Graphics.EndPageLayoutEventArgs OnEndPageLayout(ShapeWidgetLayouter.LayoutPassState state)
	{
		LanvoDex.Graphics.EndPageLayoutEventArgs result = null;
		if (ShapeWidget.RaiseEndPageLayout)
		{
			LanvoDex.Graphics.PdfLayoutResult lr = GetLayoutResult(state);
			LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = new LanvoDex.Graphics.EndPageLayoutEventArgs(lr);
			ShapeWidget.bva(endPageLayoutEventArgs);
			result = endPageLayoutEventArgs;
		}
		return result;
	}

	/// <summary>
	/// A handler may replace the bounds through the ref parameter and may cancel the page.
	/// </summary>
	private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
	{
		bool result = false;
		if (ShapeWidget.RaiseBeginPageLayout)
		{
			LanvoDex.Graphics.BeginPageLayoutEventArgs beginPageLayoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
			ShapeWidget.bva(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	/// <summary>
	/// Hook for adjusting the height of a pass that crosses the page; by default it returns the
	/// height unchanged.
	/// </summary>
	protected virtual float __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
	{
		return bounds.Height;
	}

	static ShapeWidgetLayouter()
	{
	}
}
