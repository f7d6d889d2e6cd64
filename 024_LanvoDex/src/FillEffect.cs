/*
 * Holds an ordered list of drawing nodes plus size, visibility and fill mode, and turns them into
 * a LineShape. RenderEffects draws each node into temporary PdfPath2 objects through the shared
 * IPathPoint context, which carries the current point from node to node, and appends each
 * non-empty path to the target shape. BuildFill wraps this in a new shape with a stroke and a
 * brush chosen by the fill mode, while Render only adds geometry to an existing shape.
 */
using System;
using System.Collections;

internal class FillEffect
{
	private readonly ArrayList m_effects = new ArrayList();
	/// <summary>
	/// Width and height start at -1 and reach SetPathSize unchanged when they are never set.
	/// </summary>
	private double m_height = -1d;
	private bool m_visible = true;
	private double m_width = -1d;
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode m_fillMode;

	public ArrayList GetEffects()
	{
		return this.m_effects;
	}

	public double GetWidth()
	{
		return this.m_width;
	}

	public void SetWidth(double value)
	{
		this.m_width = value;
	}

	public double GetHeight()
	{
		return this.m_height;
	}

	public void SetHeight(double value)
	{
		this.m_height = value;
	}

	public bool GetVisible()
	{
		return this.m_visible;
	}

	public void SetVisible(bool value)
	{
		this.m_visible = value;
	}

	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode GetFillMode()
	{
		return this.m_fillMode;
	}

	public void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode value)
	{
		this.m_fillMode = value;
	}

	internal void Render(LineShape path, IPathPoint context)
	{
		// A None fill mode adds no geometry here, even when the shape is visible.
		if (this.GetFillMode() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None)
		{
			return;
		}

		this.RenderEffects(context, path);
	}

	internal void AddEffect(ActionNode renderable)
	{
		// Null nodes are dropped, so every stored effect can be drawn without a null check.
		if (renderable == null)
		{
			return;
		}

		this.m_effects.Add(renderable);
	}

	internal LineShape BuildFill(IPathPoint cxt)
	{
		LineShape result;

		// Only the None-and-invisible combination returns before drawing; other cases still render
		// and may yield null further down.
		if (this.GetFillMode() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None && !this.GetVisible())
		{
			return null;
		}

		try
		{
			LineShape renderable = new LineShape();
			this.RenderEffects(cxt, renderable);
			if (this.GetVisible())
			{
				renderable.SetStroke(cxt.GetSegment());
			}
			// A brush is added only when the context is not closed; GetBrush still returns null
			// for None, so a visible None shape ends up with a stroke only.
			if (!cxt.IsClosed())
			{
				renderable.SetFill(this.GetBrush(cxt, renderable));
			}
			// A shape with neither stroke nor fill is reported as null, and so is any exception
			// thrown while drawing or building the brush.
			if (renderable.GetStroke() != null || renderable.GetFill() != null)
			{
				result = renderable;
			}
			else
			{
				result = null;
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	// Builds the shape's geometry; may be overridden in a derived class.
	protected virtual void RenderEffects(IPathPoint context, LineShape path)
	{
		context.SetPathSize(this.GetWidth(), this.GetHeight());
		PdfPath2 gdiRenderable = null;

		foreach (ActionNode element in this.GetEffects())
		{
			if (gdiRenderable == null)
			{
				gdiRenderable = new PdfPath2();
			}

			element.Draw(context, gdiRenderable);

			bool flush = false;
			// A VisibleShapeRule always ends the current sub-path; a PatternNode2 ends it only
			// when segments have been collected, so consecutive nodes share one PdfPath2 until
			// such a break.
			if (element is VisibleShapeRule)
			{
				flush = true;
			}
			if (element is PatternNode2 && gdiRenderable.Count() > 0)
			{
				flush = true;
			}

			if (flush)
			{
				this.AddPath(path, gdiRenderable);
				gdiRenderable = null;
			}
		}

		if (gdiRenderable != null)
		{
			this.AddPath(path, gdiRenderable);
		}
	}

	private ChartAxis2 GetShadeEffect()
	{
		// Darken and Lighten use factor 0.6 and their Less variants 0.8; None and Norm give no
		// effect, and any other enum value throws.
		switch (this.GetFillMode())
		{
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Darken:
				return new AuthorizationAction(FixedDecimal.FromDouble(0.6d));

			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.DarkenLess:
				return new AuthorizationAction(FixedDecimal.FromDouble(0.8d));

			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Lighten:
				return new CubicEasing(FixedDecimal.FromDouble(0.6d));

			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.LightenLess:
				return new CubicEasing(FixedDecimal.FromDouble(0.8d));

			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None:
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm:
				return null;
		}
		throw new ArgumentOutOfRangeException();
	}

	private BrushElement GetBrush(IPathPoint cxt, LineShape opath)
	{
		if (this.GetFillMode() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None)
		{
			return null;
		}

		return cxt.CreateBrush(this.GetShadeEffect(), opath);
	}

	private void AddPath(LineShape path, PdfPath2 element)
	{
		// Empty paths are skipped so no blank sub-paths reach the shape.
		if (element.Count() > 0)
		{
			path.Add3(element);
		}
	}
}
