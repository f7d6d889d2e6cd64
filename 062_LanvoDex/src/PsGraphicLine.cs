/// <summary>
/// Draws one graphic line on a PsPage as a filled four-corner area between the line and a base
/// coordinate. Draw picks a case from the line coefficients, stores both end points in Points and,
/// when isPaint is set, adds the path and then its brush to the page.
/// </summary>
internal class PsGraphicLine : GraphicLine
{
	public PsGraphicLine(float x, float y, float width, float height, float cellWidth, float cellHeight, System.Drawing.Color color)
		: base(x, y, width, height, cellWidth, cellHeight, color)
	{
		path = PathFactory.Create(LanvoDex.General.Render.ViewLayer.LayerType.PS);
	}

	public override void Draw(PsPage page, float left, float bottom, bool isPaint)
	{
		if (CoefficientB != 0f)
		{
			if (CoefficientA != 0f)
			{
				// Solves A·x + B·y + intercept = 0 at x = 0 and x = left. With intercept 10, A 1
				// and B -2, startY is 5 and endY is 7.
				float intercept = ComputeIntercept(LineX, LineY, CoefficientA, CoefficientB);
				float startY = -intercept / CoefficientB;
				float endY = -(intercept + left * CoefficientA) / CoefficientB;
				Points[0] = new System.Drawing.PointF(0f, (float)System.Math.Round((double)startY));
				Points[1] = new System.Drawing.PointF(left, (float)System.Math.Round((double)endY));
				// Points hold rounded, unshifted values, while the path edge moves 1 down for a
				// nonzero OriginY and 1 up for zero.
				if (OriginY != 0f)
				{
					path.MoveTo(0f, startY - 1f);
					path.LineTo(left, endY - 1f);
					path.LineTo(left, OriginY);
					path.LineTo(0f, OriginY);
				}
				else
				{
					path.MoveTo(0f, startY + 1f);
					path.LineTo(left, endY + 1f);
					path.LineTo(left, OriginY);
					path.LineTo(0f, OriginY);
				}
			}
			else
			{
				Points[0] = new System.Drawing.PointF(0f, LineY);
				Points[1] = new System.Drawing.PointF(left, LineY);
				path.MoveTo(0f, LineY);
				path.LineTo(left, LineY);
				path.LineTo(left, OriginY);
				path.LineTo(0f, OriginY);
			}
		}
		else
		{
			// When B is zero the line is vertical at LineX, spanning 0 to bottom and filled across
			// to OriginX.
			Points[0] = new System.Drawing.PointF(LineX, 0f);
			Points[1] = new System.Drawing.PointF(LineX, bottom);
			path.MoveTo(LineX, 0f);
			path.LineTo(LineX, bottom);
			path.LineTo(OriginX, bottom);
			path.LineTo(OriginX, 0f);
		}
		if (isPaint)
		{
			page.PathBrushPairs.Add(path.CreatePath());
			page.PathBrushPairs.Add(new SolidBrush2(ArgbColor.FromColor(Color)));
		}
	}
}
