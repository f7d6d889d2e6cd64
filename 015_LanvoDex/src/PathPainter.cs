/*
 * Keeps shapes as alternating entries in Items, with a path at each even index and its brush at
 * the next odd index, and renders them three ways: filled onto a Graphics with an optional clip,
 * copied into a DrawingElement with alpha applied, or painted into a bitmap that becomes a texture
 * pen. DisposeAndClear releases the paths and brushes and empties the list. Every loop runs
 * Items.Count/2 times, so a trailing unpaired entry is ignored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class PathPainter
{
	#region Methods

	public void FillClipped(Graphics graphics, GraphicsPath clip)
	{
		for (int i = 0; i < Items.Count/2; i++)
		{
			GraphicsPath graphicsPath = Items[i*2] as GraphicsPath;
			Brush brush = Items[i*2 + 1] as Brush;
			if (clip != null)
			{
				// With a clip, only the intersection of the path's region and the clip is filled;
				// if FillRegion throws, the catch fills the whole path without the clip.
				Region region = new Region(graphicsPath);
				region.Intersect(clip);
				try
				{
					graphics.FillRegion(brush, region);
				}
				catch
				{
					graphics.FillPath(brush, graphicsPath);
				}
			}
			else
			{
				graphics.FillPath(brush, graphicsPath);
			}
		}
	}

	public void ApplyAlpha(ElementBase target, float alpha, int mode)
	{
		DrawingElement element = new DrawingElement();
		for (int i = 0; i < Items.Count/2; i++)
		{
			GraphicsPath2 path = Items[i*2] as GraphicsPath2;
			path.SetBrush(Items[i*2 + 1] as Brush2);
			LinearGradientBrush2 gradientBrush = path.GetBrush() as LinearGradientBrush2;
			int alphaByte;
			if (alpha < 1f)
			{
				// Alpha is scaled to a byte and truncated, e.g. 0.5 gives 127; at 1 or above the
				// colors stay unchanged, but the path is still added.
				alphaByte = (int) (alpha*255f);
				// Gradient brushes get the alpha on each blend entry's color and solid color
				// brushes on their one color; other brushes keep their colors.
				if (gradientBrush != null)
				{
					BlendEntry[] blends = gradientBrush.GetBlends();
					for (int j = 0; j < blends.Length; j++)
					{
						BlendEntry entry = blends[j];
						ColorValue color = entry.GetColor();
						entry.SetColor(ColorValue.FromArgb(alphaByte, color.GetRed(), color.GetGreen(), color.GetBlue()));
					}
				}
				else
				{
					ColorBrush colorBrush = path.GetBrush() as ColorBrush;
					if (colorBrush != null)
					{
						ColorValue color2 = colorBrush.GetColor();
						colorBrush.SetColor(ColorValue.FromArgb(alphaByte, color2.GetRed(), color2.GetGreen(), color2.GetBlue()));
					}
				}
			}
			element.Add(path);
		}
		target.Add(element);
	}

	public Pen CreateTexturePen(RectangleF bounds)
	{
		float left = bounds.Left;
		float top = bounds.Top;
		// The bitmap size comes from Convert.ToInt32, which rounds half to even, and each path is
		// shifted by -left, -top so the top-left corner of bounds lands at pixel 0,0.
		Bitmap image = new Bitmap(Convert.ToInt32(bounds.Width), Convert.ToInt32(bounds.Height));
		using (Graphics graphics = Graphics.FromImage(image))
		{
			for (int i = 0; i < Items.Count/2; i++)
			{
				Matrix matrix = new Matrix(1f, 0f, 0f, 1f, -left, -top);
				GraphicsPath graphicsPath = Items[i*2] as GraphicsPath;
				Brush brush = Items[i*2 + 1] as Brush;
				// Transform and TranslateTransform change the stored path and brush in place, so
				// Items keeps the shifted geometry after this call.
				graphicsPath.Transform(matrix);
				if (brush is LinearGradientBrush)
				{
					LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
					linearGradientBrush.TranslateTransform(-left, -top);
					brush = linearGradientBrush;
				}
				if (brush is PathGradientBrush)
				{
					PathGradientBrush pathGradientBrush = brush as PathGradientBrush;
					pathGradientBrush.TranslateTransform(-left, -top);
					brush = pathGradientBrush;
				}
				graphics.FillPath(brush, graphicsPath);
			}
		}

		TextureBrush tb;
		Pen pen;

		tb = new TextureBrush(image);
		pen = new Pen(tb);
		tb.Dispose();
		return pen;
	}

	public void DisposeAndClear()
	{
		for (int i = 0; i < Items.Count/2; i++)
		{
			// The type checks skip null entries and other objects, which are not disposed but are
			// still removed by Clear.
			if (Items[i*2] is GraphicsPath)
			{
				(Items[i*2] as GraphicsPath).Dispose();
			}
			if (Items[i*2 + 1] is Brush)
			{
				(Items[i*2 + 1] as Brush).Dispose();
			}
		}

		Items.Clear();
	}

	#endregion

	#region Fields

	public ArrayList Items = new ArrayList();

	#endregion
}
