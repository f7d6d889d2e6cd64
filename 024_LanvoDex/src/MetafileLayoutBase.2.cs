using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.HtmlToPdf;

/// <summary>
/// Lays out a shape widget on one or more pages.
/// </summary>
internal partial class MetafileLayoutBase : LayoutElementBase
{
	#region Constructors

	/// <summary> 
	/// Creates an instance of the layouter. 
	/// </summary> 
	/// <param name="element">The shape.</param>
	public MetafileLayoutBase(PdfShapeWidget element)
		: base(element)
	{
	}

	#endregion

	#region Properties

	/// <summary> 
	/// Gets the shape to layout. 
	/// </summary> 
	public PdfShapeWidget Shape
	{
		get
		{
			return jje() as PdfShapeWidget;
		}
	}

	#endregion

	#region Implementation

	/// <summary> 
	/// Implements layouting. 
	/// </summary> 
	/// <param name="param">PDF layout preferences.</param> 
	/// <returns> 
	/// Result of the layouting - the layouted element, and the rectangle it occupies 
	/// after layouting.</returns> 
	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF shapeBounds = Shape.GetBounds();
		PdfTemplate template = (object)Shape as PdfTemplate;
		if (template != null
			&& (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
			&& template.blg.Width > 0f)
		{
			shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.blg.Height, template.blg.Width);
		}
		shapeBounds.Location = PointF.Empty;
		LayoutState state = new LayoutState();
		state.alml = page;

		while (true)
		{
			bool cancel = OnBeginPageLayout(page, ref bounds);
			EndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(page, bounds, shapeBounds, param);
				endArgs = OnEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (state.almn || cancel)
			{
				break;
			}
			bounds = jje(param);
			shapeBounds = CalculateRemainder(shapeBounds, state);
			if (endArgs != null && endArgs.NextPage != null)
			{
				page = endArgs.NextPage;
			}
			else
			{
				page = jjh(page);
			}
		}
		return CreateResult(state);
	}

	/// <summary> 
	/// Implements layouting split at the vertical offsets of the HTML pages. 
	/// </summary> 
	/// <param name="param">HTML layout preferences.</param> 
	/// <returns>Result of the layouting.</returns> 
	protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = param.Bounds;
		layoutParams.Format = param.Format;
		layoutParams.Page = param.Page;
		if (param.VerticalOffsets.Length == 1)
		{
			return jjh(layoutParams);
		}

		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		RectangleF shapeBounds = Shape.GetBounds();
		shapeBounds.Location = PointF.Empty;
		PdfLayoutResult result = null;
		LayoutState state = new LayoutState();
		state.alml = page;
		if (param.Page.Section.Count == 1)
		{
			this.almi = false;
			this.almg = 0;
			this.almh = 0f;
		}
		int pass = 0;
		float overflow = 0f;
		float startHeight = 0f;
		float measuredHeight = 0f;
		int offsetCount = param.VerticalOffsets.Length;
		float[] offsets = param.VerticalOffsets;
		for (int index = 0; index < offsets.Length; index++)
		{
			float offset = offsets[index];
			while (param.VerticalOffsets[this.almg] == offset)
			{
				if (pass == 0)
				{
					bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
					this.almh -= offset - param.Bounds.Y;
				}
				else if (this.almi)
				{
					bounds = RectangleF.Empty;
				}
				else
				{
					bounds = new RectangleF(0f, 0f, 0f, offset);
				}
				if (this.almh > 0f)
				{
					bounds.Height += this.almh;
				}
				if (bounds.Height > page.GetClientSize().Height)
				{
					overflow = bounds.Height - page.GetClientSize().Height;
					bounds.Height = page.GetClientSize().Height;
				}
				else
				{
					overflow = 0f;
				}
				startHeight = bounds.Height;
				bool cancel = OnBeginPageLayout(page, ref bounds);
				EndPageLayoutEventArgs endArgs = null;
				if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
				{
					measuredHeight = MeasureHeight(bounds, shapeBounds, page);
					bounds.Height -= bounds.Height - measuredHeight;
				}
				if (!cancel)
				{
					state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
					endArgs = OnEndPageLayout(state);
					cancel = endArgs != null && endArgs.Cancel;
				}
				this.almh = bounds.Height - state.almm.Height;
				this.almh += overflow;
				if (state.almn || cancel)
				{
					result = CreateResult(state);
					break;
				}
				bounds = jje(layoutParams);
				shapeBounds = CalculateRemainder(shapeBounds, state);
				if (endArgs != null && endArgs.NextPage != null)
				{
					page = endArgs.NextPage;
				}
				else
				{
					page = jjh(page);
				}
				if (offset < page.GetClientSize().Height && startHeight + this.almh > page.GetClientSize().Height)
				{
					this.almh += startHeight - measuredHeight;
					while (this.almh > 0f)
					{
						if (this.almh > page.GetClientSize().Height)
						{
							bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
						}
						else
						{
							bounds = new RectangleF(0f, 0f, 0f, this.almh);
						}
						state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
						shapeBounds.Y += state.almm.Height;
						shapeBounds.Height -= state.almm.Height;
						this.almh -= state.almm.Height;
						this.almh = (float)Math.Round(this.almh);
						if (endArgs != null && endArgs.NextPage != null)
						{
							page = endArgs.NextPage;
						}
						else
						{
							page = jjh(page);
						}
					}
					this.almh = 0f;
					overflow = 0f;
				}
				this.almg++;
				pass++;
				if (this.almg == offsetCount)
				{
					this.almg--;
					this.almi = true;
					this.almh = 0f;
				}
			}
			if (state.almn)
			{
				return result;
			}
		}
		return result;
	}

	#region Implementation

	/// <summary> 
	/// Completes the bounds with the client size of the page where they are not set. 
	/// </summary> 
	/// <param name="page">The current page.</param>
	/// <param name="bounds"> <see cref="RectangleF"/> that represents the 
	/// new location and size of the control. </param>
	/// <param name="shapeBounds">The shape bounds.</param>
	/// <param name="param">PDF layout preferences.</param> 
	protected virtual RectangleF NormalizeBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		SizeF clientSize;
		if ((page == null))
		{
			throw (new ArgumentNullException(PdfNamedAction.b("", 6)));
		}
		clientSize = page.Canvas.ClientSize;
		bounds.Width = (((bounds.Width > 0)) ? (bounds.Width) : ((clientSize.Width - bounds.X)));
		bounds.Height = (((bounds.Height > 0)) ? (bounds.Height) : ((clientSize.Height - bounds.Y)));
		return bounds;
	}

	/// <summary> 
	/// Creates PdfLayoutResult object. 
	/// </summary> 
	/// <param name="state"> 
	/// Request and result structure. 
	/// </param>
	/// <returns>Result of the layouting - the layouted element, and the rectangle it occupies 
	/// after layouting.</returns> 
	private PdfLayoutResult CreateResult(LayoutState state)
	{
		PdfLayoutResult result = null;
		result = new PdfLayoutResult(state.alml, state.almm);
		return result;
	}

	/// <summary> 
	/// Performs the layout on the specified page with the 
	/// specified layout parameters. 
	/// </summary> 
	/// <param name="page">The current page.</param> 
	/// <param name="bounds"> <see cref="RectangleF"/> that represents the 
	/// new location and size of the control. </param>
	/// <param name="shapeBounds">The shape bounds to layout.</param>
	/// <param name="param">PDF layout preferences.</param>
	/// <returns>Result of the layouting - the page on which the shape ends, and the rectangle it occupies 
	/// after layouting on that page.</returns> 
	private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		LayoutState state = new LayoutState();
		bounds = NormalizeBounds(page, bounds, shapeBounds, param);
		float scaleX = 1f;
		float scaleY = 1f;
		bool fits = FitsOnPage(bounds, shapeBounds);
		if (param.Format.Layout == PdfLayoutType.OnePage
			&& page.Section != null
			&& page.Section.PageSettings != null
			&& page.Section.PageSettings.Margins != null
			&& shapeBounds.Width > 0f
			&& shapeBounds.Height > 0f)
		{
			fits = true;
			float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
			float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
			scaleX = width / shapeBounds.Width;
			scaleY = height / shapeBounds.Height;
		}
		bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
		bool finished = false;
		if (draw)
		{
			RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
			DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
			state.almm = GetActualBounds(bounds, shapeBounds);
			finished = bounds.Height + 0.01f >= shapeBounds.Height;
		}
		state.almn = finished || param.Format.Layout == PdfLayoutType.OnePage;
		state.alml = page;
		return state;
	}

	/// <summary>
	/// Calculates the part of the shape that remains after drawing.
	/// </summary>
	/// <param name="bounds">Old bounds.</param>
	/// <param name="state">Drawing result info.</param>
	/// <returns>New bounds.</returns>
	private RectangleF CalculateRemainder(RectangleF bounds, LayoutState state)
	{
		RectangleF drawn = state.almm;
		bounds.Y += drawn.Height;
		bounds.Height -= drawn.Height;
		return bounds;
	}

	/// <summary>
	/// Determines whether the shape fits into the bounds.
	/// </summary>
	/// <param name="bounds">Available bounds.</param>
	/// <param name="shapeBounds">The part of the shape that remains to be drawn.</param>
	/// <returns>True if the shape fits, otherwise false.</returns>
	private bool FitsOnPage(RectangleF bounds, RectangleF shapeBounds)
	{
		bool fits = false;
		fits = (shapeBounds.Height <= bounds.Height + 0.01f);

		return fits;
	}

	/// <summary>
	/// Calculates the rectangle where the shape is drawn.
	/// </summary>
	/// <param name="bounds">Available bounds.</param>
	/// <param name="shapeBounds">The part of the shape that remains to be drawn.</param>
	/// <returns>The drawing rectangle.</returns>
	private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF result = bounds;
		result.Y -= shapeBounds.Y;
		result.Height += shapeBounds.Y;
		return result;
	}

	/// <summary>
	/// Calculates the rectangle that the shape occupies within the bounds.
	/// </summary>
	/// <param name="bounds">Available bounds.</param>
	/// <param name="shapeBounds">The part of the shape that remains to be drawn.</param>
	/// <returns>The new rectangle.</returns>
	private RectangleF GetActualBounds(RectangleF bounds, RectangleF shapeBounds)
	{
		RectangleF result = bounds;
		result.Height = Math.Min(result.Height, shapeBounds.Height);

		return result;
	}

	/// <summary> 
	/// Draws the shape on the current page. 
	/// </summary> 
	/// <param name="canvas">Canvas to draw the shape.</param> 
	/// <param name="clipBounds">The clip rectangle.</param> 
	/// <param name="drawBounds">The rectangle to draw the shape at.</param>
	/// <param name="scaleX">Horizontal scale.</param>
	/// <param name="scaleY">Vertical scale.</param>
	private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
	{
		PdfGraphicsState state;
		if ((canvas == null))
		{
			throw (new ArgumentNullException(PdfNamedAction.b("", 10)));
		}
		state = canvas.Save();
		try
		{
			canvas.SetClip(clipBounds);
			if (scaleX != 1f || scaleY != 1f)
			{
				canvas.ScaleTransform(scaleX, scaleY);
			}
			this.Shape.Draw(canvas, drawBounds.Location);
		}
		finally
		{
			canvas.Restore(state);
		}
	}

	/// <summary> 
	/// Raises the end page layout event. 
	/// </summary> 
	/// <param name="state">The result of layouting.</param>
	private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
	{
		EndPageLayoutEventArgs args = null;
		if (Shape.RaiseEndPageLayout)
		{
			PdfLayoutResult result = CreateResult(state);
			args = new EndPageLayoutEventArgs(result);
			Shape.biu(args);
		}

		return args;
	}

	/// <summary> 
	/// Raises the begin page layout event. 
	/// </summary> 
	/// <param name="page">The current PDF page.</param>
	/// <param name="bounds"> <see cref="RectangleF"/> that represents the 
	/// location and size of the control before layouting. </param> 
	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (Shape.RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
			Shape.biu(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
		}
		return cancel;
	}

	/// <summary>
	/// Calculates the shape height on the current page.
	/// </summary>
	/// <param name="bounds"> <see cref="RectangleF"/> that represents the 
	/// location and size of the control that remains on page.</param>
	/// <param name="shapeBounds">The shape bounds.</param>
	/// <param name="page">The current page.</param>
	/// <returns>Shape height on current page</returns>
	protected virtual float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
	{
		float height = bounds.Height;

		return height;
	}

	#endregion

	static MetafileLayoutBase()
	{
	}

	#endregion
}
