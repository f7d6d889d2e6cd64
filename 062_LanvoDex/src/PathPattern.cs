/*
 * Keeps shapes and their fills as alternating entries in one list, each shape followed by its
 * fill. It renders them in one of three ways: filling onto a Graphics with an optional clip,
 * writing styled shapes into a content group with opacity folded into their colors, or painting
 * into a bitmap that backs a texture pen. The drawing and pen passes expect GraphicsPath and Brush
 * entries, while the writing pass expects PathShape and PsBrush. DisposeAll releases the GDI+
 * entries and empties the list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathPattern
{
public ArrayList PathBrushPairs = new ArrayList();

public void FillWithClip(Graphics graphics, GraphicsPath clip)
{
	// Integer division drops a trailing unpaired entry, so five entries yield two pairs.
	for (int i = 0; i < PathBrushPairs.Count / 2; i++)
	{
		GraphicsPath path = PathBrushPairs[i * 2] as GraphicsPath;
		Brush brush = PathBrushPairs[i * 2 + 1] as Brush;
		if (clip != null)
		{
			Region region = new Region(path);
			region.Intersect(clip);
			// If filling the clipped region throws, the shape is filled unclipped instead.
			try
			{
				graphics.FillRegion(brush, region);
			}
			catch
			{
				graphics.FillPath(brush, path);
			}
		}
		else
		{
			graphics.FillPath(brush, path);
		}
	}
}

public void WritePaths(ContentGroup group, float opacity, int options)
{
	DocumentNode node = new DocumentNode();
	for (int i = 0; i < PathBrushPairs.Count / 2; i++)
	{
		PathShape shape = PathBrushPairs[i * 2] as PathShape;
		shape.Style(PathBrushPairs[i * 2 + 1] as PsBrush);
		GradientBrush gradient = shape.Style() as GradientBrush;
		if (opacity < 1f)
		{
			// The new alpha replaces the color's existing alpha rather than scaling it, and it is
			// truncated: opacity 0.5 gives 127. Opacities of 1 or more leave colors untouched.
			int alpha = (int)(opacity * 255f);
			if (gradient != null)
			{
				MeasuredValue[] stops = gradient.Stops();
				for (int j = 0; j < stops.Length; j++)
				{
					MeasuredValue stop = stops[j];
					ArgbColor color = stop.Unit();
					stop.Unit(ArgbColor.FromArgb(alpha, color.Red(), color.Green(), color.Blue()));
				}
			}
			else
			{
				SolidBrush2 solid = shape.Style() as SolidBrush2;
				if (solid != null)
				{
					ArgbColor color = solid.CreateDefault();
					solid.Color(ArgbColor.FromArgb(alpha, color.Red(), color.Green(), color.Blue()));
				}
			}
		}
		node.Add3(shape);
	}
	group.Add3(node);
}

public Pen CreateTexturePen(RectangleF bounds)
{
	float left = bounds.Left;
	float top = bounds.Top;
	// Convert.ToInt32 rounds each dimension to the nearest integer, so a width of 10.6 gives an
	// 11-pixel bitmap.
	Bitmap bitmap = new Bitmap(Convert.ToInt32(bounds.Width), Convert.ToInt32(bounds.Height));
	using (Graphics graphics = Graphics.FromImage(bitmap))
	{
		for (int i = 0; i < PathBrushPairs.Count / 2; i++)
		{
			// The offset moves the bounds' top-left corner onto the bitmap origin. Path.Transform
			// and TranslateTransform act on the stored path and brush, so they keep the shift
			// after this call.
			Matrix offset = new Matrix(1f, 0f, 0f, 1f, -left, -top);
			GraphicsPath path = PathBrushPairs[i * 2] as GraphicsPath;
			Brush brush = PathBrushPairs[i * 2 + 1] as Brush;
			path.Transform(offset);
			if (brush is LinearGradientBrush)
			{
				LinearGradientBrush linear = brush as LinearGradientBrush;
				linear.TranslateTransform(-left, -top);
				brush = linear;
			}
			else if (brush is PathGradientBrush)
			{
				PathGradientBrush radial = brush as PathGradientBrush;
				radial.TranslateTransform(-left, -top);
				brush = radial;
			}
			graphics.FillPath(brush, path);
		}
	}
	TextureBrush texture = new TextureBrush(bitmap);
	Pen pen = new Pen(texture);
	texture.Dispose();
	return pen;
}

public void DisposeAll()
{
	for (int i = 0; i < PathBrushPairs.Count / 2; i++)
	{
		// Type checks skip entries that are not GDI+ objects, but Clear still removes them.
		if (PathBrushPairs[i * 2] is GraphicsPath)
		{
			(PathBrushPairs[i * 2] as GraphicsPath).Dispose();
		}
		if (PathBrushPairs[i * 2 + 1] is Brush)
		{
			(PathBrushPairs[i * 2 + 1] as Brush).Dispose();
		}
	}
	PathBrushPairs.Clear();
}
}
