/*
 * Builds a filled band bounded by a straight line in the form a*x + b*y + c = 0 through (LineX,
 * LineY) and by the origin coordinate. It also stores the line's two end points across the drawing
 * area in Points. Coefficients below the tolerance are set to zero, so nearly vertical or
 * horizontal lines take the straight branches in Draw. When fill is requested, the path and a
 * solid brush of the line's colour are handed to the renderer.
 */
using LanvoDex.General.Render.ViewLayer;
using System;
using System.Drawing;

internal class TransformLine
{
	protected const float tolerance = 0.001f;

	protected float OriginX;

	protected float OriginY;

	protected float LineX;

	protected float LineY;

	protected float CoefficientA;

	protected float CoefficientB;

	protected Color Color;

	protected IPath path = PathFactory.Create(LayerType.GDIPlus);

	public PointF[] Points = new PointF[2];

	public TransformLine(float originX, float originY, float lineX, float lineY, float coefficientA, float coefficientB, Color color)
	{
		this.OriginX = originX;
		this.OriginY = originY;
		this.LineX = lineX;
		this.LineY = lineY;
		this.CoefficientA = Math.Abs(coefficientA) < tolerance ? 0f : coefficientA;
		this.CoefficientB = Math.Abs(coefficientB) < tolerance ? 0f : coefficientB;
		this.Color = color;
	}

	public IPath Path
	{
		get
		{
			return this.path;
		}
	}

	/// <summary>
	/// Gives c so the line passes through (x, y). Example: a=1, b=2 through (3, 4) gives c = -(8+3)
	/// = -11.
	/// </summary>
	protected float ComputeIntercept(float x, float y, float a, float b)
	{
		return -(y * b + x * a);
	}

	public virtual void Draw(PathRenderer renderer, float width, float height, bool fill)
	{
		// With b zero the line is vertical at LineX, and the band spans between LineX and OriginX
		// over the full height.
		if (this.CoefficientB == 0f)
		{
			this.Points[0] = new PointF(this.LineX, 0f);
			this.Points[1] = new PointF(this.LineX, height);
			this.path.MoveTo(this.LineX, 0f);
			this.path.LineTo(this.LineX, height);
			this.path.LineTo(this.OriginX, height);
			this.path.LineTo(this.OriginX, 0f);
		}
		else if (this.CoefficientA == 0f)
		{
			this.Points[0] = new PointF(0f, this.LineY);
			this.Points[1] = new PointF(width, this.LineY);
			this.path.MoveTo(0f, this.LineY);
			this.path.LineTo(width, this.LineY);
			this.path.LineTo(width, this.OriginY);
			this.path.LineTo(0f, this.OriginY);
		}
		else
		{
			// The line's y is solved at x=0 and x=width. Example: a=1, b=1 through (2, 3) gives
			// c=-5, y=5 at x=0, and y=-5 at width 10.
			float single2 = this.ComputeIntercept(this.LineX, this.LineY, this.CoefficientA, this.CoefficientB);
			float single3 = (0f - single2) / this.CoefficientB;
			float single4 = (0f - (single2 + width * this.CoefficientA)) / this.CoefficientB;
			this.Points[0] = new PointF(0f, (float)Math.Round((double)single3));
			this.Points[1] = new PointF(width, (float)Math.Round((double)single4));
			// The band edge is shifted one unit from the line, up when OriginY is nonzero and down
			// when it is zero; Points keep the unshifted, rounded values.
			if (this.OriginY != 0f)
			{
				this.path.MoveTo(0f, single3 - 1f);
				this.path.LineTo(width, single4 - 1f);
				this.path.LineTo(width, this.OriginY);
				this.path.LineTo(0f, this.OriginY);
			}
			else
			{
				this.path.MoveTo(0f, single3 + 1f);
				this.path.LineTo(width, single4 + 1f);
				this.path.LineTo(width, this.OriginY);
				this.path.LineTo(0f, this.OriginY);
			}
		}
		// Without fill, the path and Points are still built, but nothing is passed to the
		// renderer.
		if (!fill)
		{
			return;
		}
		SolidBrush solidBrush = new SolidBrush(this.Color);
		// The path and its brush are added one after the other, so the renderer's list alternates
		// path and brush.
		renderer.PathBrushPairs.Add(this.path.GetGraphicsPath());
		renderer.PathBrushPairs.Add(solidBrush);
	}
}
