/// <summary>
/// Holds a flat list of alternating entries: each even index is a shape and the following odd index
/// is the brush that fills it, and every method walks the pairs with Count / 2, so a trailing
/// unpaired entry is ignored. FillClipped, CreatePatternPen and DisposeAll treat the pairs as GDI+
/// paths and brushes. ApplyAlpha expects AxisShapeGroup and BrushBase2 pairs instead.
/// CreatePatternPen shifts the stored paths and gradient brushes in place, so calling it again
/// moves them a second time. DisposeAll releases the GDI+ objects and empties the list, leaving the
/// painter ready to be refilled.
/// </summary>
internal class PathPainter
{
	public System.Collections.ArrayList PathBrushes = new System.Collections.ArrayList();

	public void FillClipped(System.Drawing.Graphics graphics, System.Drawing.Drawing2D.GraphicsPath clip)
	{
		// Pair i occupies slots 2i and 2i+1. With 5 entries this runs for pairs 0 and 1 only.
		for (int i = 0; i < PathBrushes.Count / 2; i++)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = PathBrushes[i * 2] as System.Drawing.Drawing2D.GraphicsPath;
			System.Drawing.Brush brush = PathBrushes[i * 2 + 1] as System.Drawing.Brush;
			// With a clip, only the part of each path inside the clip is painted. Without one, the
			// whole path is filled.
			if (clip != null)
			{
				System.Drawing.Region region = null;
				region = new System.Drawing.Region(graphicsPath);
				region.Intersect(clip);
				try
				{
					graphics.FillRegion(brush, region);
				}
				catch
				{
					// If FillRegion throws, the path is filled unclipped rather than being
					// skipped.
					graphics.FillPath(brush, graphicsPath);
				}
			}
			else
			{
				graphics.FillPath(brush, graphicsPath);
			}
		}
	}

	public void ApplyAlpha(ContentStream target, float alpha, int mode)
	{
		VisualElement container = new VisualElement();
		int alphaValue = 0;
		for (int i = 0; i < PathBrushes.Count / 2; i++)
		{
			AxisShapeGroup shape = PathBrushes[i * 2] as AxisShapeGroup;
			shape.igz(PathBrushes[i * 2 + 1] as BrushBase2);
			LinearGradientSource gradient = shape.iha() as LinearGradientSource;
			if (alpha < 1f)
			{
				// Alpha is truncated onto 0–255; for example, 0.5 gives 127. An alpha of 1 or more
				// leaves every colour untouched.
				alphaValue = (int)(alpha * 255f);
				if (gradient != null)
				{
					// Each gradient stop gets a colour rebuilt from the new alpha and the three
					// other components read from its old colour.
					ColorStop[] stops = gradient.wbe();
					for (int j = 0; j < stops.Length; j++)
					{
						ColorStop stop = stops[j];
						ColorValue2 color = stop.rdh();
						stop.rdh(ColorValue2.aaof(alphaValue, color.aaob(), color.aaoc(), color.aaod()));
					}
				}
				else
				{
					ColorSpaceInfo colorInfo = shape.iha() as ColorSpaceInfo;
					if (colorInfo != null)
					{
						ColorValue2 color = colorInfo.aahw();
						colorInfo.aahw(ColorValue2.aaof(alphaValue, color.aaob(), color.aaoc(), color.aaod()));
					}
				}
			}
			// Every shape is added to the one container, and the container is added to the target
			// once, after the loop.
			container.igq((ChildElement)shape);
		}
		target.igq((ChildElement)container);
	}

	public System.Drawing.Pen CreatePatternPen(System.Drawing.RectangleF bounds)
	{
		float left = bounds.Left;
		float top = bounds.Top;
		// Convert.ToInt32 rounds the size half to even, so 30.5 becomes 30. A width or height that
		// rounds to zero makes the Bitmap constructor throw.
		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(System.Convert.ToInt32(bounds.Width), System.Convert.ToInt32(bounds.Height));
		System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
		try
		{
			for (int i = 0; i < PathBrushes.Count / 2; i++)
			{
				// Shifts by (-left, -top) so the bounds' top-left corner lands on the bitmap
				// origin. For example, a point at (10, 20) with bounds at (10, 20) is drawn at (0,
				// 0).
				System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, 0f - left, 0f - top);
				System.Drawing.Drawing2D.GraphicsPath graphicsPath = PathBrushes[i * 2] as System.Drawing.Drawing2D.GraphicsPath;
				System.Drawing.Brush brush = PathBrushes[i * 2 + 1] as System.Drawing.Brush;
				graphicsPath.Transform(matrix);
				// Gradient brushes carry their own coordinates, so they are shifted by the same
				// amount to stay aligned with the moved path. Other brushes are used as they are.
				if (brush is System.Drawing.Drawing2D.LinearGradientBrush)
				{
					System.Drawing.Drawing2D.LinearGradientBrush linearBrush = brush as System.Drawing.Drawing2D.LinearGradientBrush;
					linearBrush.TranslateTransform(0f - left, 0f - top);
					brush = linearBrush;
				}
				else if (brush is System.Drawing.Drawing2D.PathGradientBrush)
				{
					System.Drawing.Drawing2D.PathGradientBrush pathGradientBrush = brush as System.Drawing.Drawing2D.PathGradientBrush;
					pathGradientBrush.TranslateTransform(0f - left, 0f - top);
					brush = pathGradientBrush;
				}
				graphics.FillPath(brush, graphicsPath);
			}
		}
		finally
		{
			if (graphics != null)
			{
				((System.IDisposable)graphics).Dispose();
			}
		}
		System.Drawing.TextureBrush textureBrush = new System.Drawing.TextureBrush(bitmap);
		System.Drawing.Pen pen = new System.Drawing.Pen(textureBrush);
		textureBrush.Dispose();
		return pen;
	}

	public void DisposeAll()
	{
		for (int i = 0; i < PathBrushes.Count / 2; i++)
		{
			// Type checks let pairs of other kinds pass without disposal. Clear still removes
			// them.
			if (PathBrushes[i * 2] is System.Drawing.Drawing2D.GraphicsPath)
			{
				(PathBrushes[i * 2] as System.Drawing.Drawing2D.GraphicsPath).Dispose();
			}
			if (PathBrushes[i * 2 + 1] is System.Drawing.Brush)
			{
				(PathBrushes[i * 2 + 1] as System.Drawing.Brush).Dispose();
			}
		}
		PathBrushes.Clear();
	}
}
