/*
 * Builds a filled region bounded by a line through (maxX, maxY) with coefficients coefA and coefB.
 * The region is a vertical band from minX to maxX, a horizontal band from minY to maxY, or the
 * area between the sloped line and minY. The line's endpoints across the area go into Points, and
 * Fill can append the path and a solid brush to a batch.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;

internal class PathElement
{
	protected const float Epsilon = 0.001f;

	protected float minX;

	protected float minY;

	protected float maxX;

	protected float maxY;

	protected float coefA;

	protected float coefB;

	protected System.Drawing.Color lineColor;

	protected Graphics2 path = RenderObjectFactory.CreatePath(LayerType.GDIPlus);

	public PointF[] Points = new PointF[2];

	public Graphics2 Path => path;

	public PathElement(float minX, float minY, float maxX, float maxY, float coefA, float coefB, System.Drawing.Color lineColor)
	{
		this.minX = minX;
		this.minY = minY;
		this.maxX = maxX;
		this.maxY = maxY;
		// Coefficients within 0.001 of zero are snapped to exactly zero, so Fill can choose the
		// axis-aligned cases by equality.
		if (Math.Abs(coefA) < Epsilon)
		{
			this.coefA = 0f;
		}
		else
		{
			this.coefA = coefA;
		}
		if (Math.Abs(coefB) < Epsilon)
		{
			this.coefB = 0f;
		}
		else
		{
			this.coefB = coefB;
		}
		this.lineColor = lineColor;
	}

	protected float Evaluate(float x, float y, float a, float b)
	{
		return -(y * b + x * a);
	}

	public virtual void Fill(FillPathBatch batch, float width, float height, bool addBrush)
	{
		// This test comes first, so the vertical band is drawn when both coefficients are zero.
		if (coefB == 0f)
		{
			Points[0] = new PointF(maxX, 0f);
			Points[1] = new PointF(maxX, height);
			path.MoveTo(maxX, 0f);
			path.LineTo(maxX, height);
			path.LineTo(minX, height);
			path.LineTo(minX, 0f);
		}
		else if (coefA == 0f)
		{
			Points[0] = new PointF(0f, maxY);
			Points[1] = new PointF(width, maxY);
			path.MoveTo(0f, maxY);
			path.LineTo(width, maxY);
			path.LineTo(width, minY);
			path.LineTo(0f, minY);
		}
		else
		{
			// Solves a*x + b*y + c = 0 through (maxX, maxY). For example, a=1, b=1, maxX=2, maxY=3
			// and width 10 give c=-5, startY=5 and endY=-5.
			float constant = Evaluate(maxX, maxY, coefA, coefB);
			float startY = -constant / coefB;
			float endY = -(constant + width * coefA) / coefB;
			Points[0] = new PointF(0f, (float)Math.Round((double)startY));
			Points[1] = new PointF(width, (float)Math.Round((double)endY));
			// The edge is moved one unit, up unless minY is zero, and the shape closes back along
			// minY.
			if (minY != 0f)
			{
				path.MoveTo(0f, startY - 1f);
				path.LineTo(width, endY - 1f);
				path.LineTo(width, minY);
				path.LineTo(0f, minY);
			}
			else
			{
				path.MoveTo(0f, startY + 1f);
				path.LineTo(width, endY + 1f);
				path.LineTo(width, minY);
				path.LineTo(0f, minY);
			}
		}
		if (!addBrush)
		{
			return;
		}
		SolidBrush brush = new SolidBrush(lineColor);
		// The path and its brush are added as a consecutive pair.
		batch.PathBrushes.Add(path.GetPath());
		batch.PathBrushes.Add(brush);
	}
}
