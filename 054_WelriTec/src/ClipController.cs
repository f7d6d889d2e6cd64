// Written from its callers: the page canvas the renderers draw on when made with a page (spr᪺ calls it et through ᜍ(), ParagraphLayouter ClipController through ᜍ()/PdfCanvas); it draws on the Graphics of the page it is made with.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal class ClipController
{
	private readonly Graphics graphics;

	private readonly Stack<GraphicsState> states = new Stack<GraphicsState>();

	internal ClipController(Graphics graphics)
	{
		this.graphics = graphics;
	}

	// The graphics the canvas draws with (LayoutBlock.3:74 reaches it to add a transform).
	internal Graphics InnerGraphics
	{
		get
		{
			return graphics;
		}
	}

	// Save and restore come in pairs around a clip or a transform (spr_.7.cs:40/283, ParagraphLayouter.20:178/187).
	internal void SaveState()
	{
		states.Push(graphics.Save());
	}

	internal void RestoreState()
	{
		if (states.Count > 0)
		{
			graphics.Restore(states.Pop());
		}
	}

	internal void SetClip(RectangleF bounds)
	{
		graphics.SetClip(bounds, CombineMode.Intersect);
	}

	internal void ResetClip()
	{
		graphics.ResetClip();
	}

	/// <summary>
	/// Draws a run at its origin, under the run's transform when it has one (rotated text). The size is the run's
	/// measured size; GDI+ places the text by its origin, so a layout box that could wrap the run is not made from it.
	/// </summary>
	internal void DrawString(string text, ResolvedFont font, Color color, PointF origin, SizeF size, TransformMatrix matrix, StringFormat format)
	{
		GraphicsState state = graphics.Save();
		try
		{
			if (matrix != null)
			{
				graphics.MultiplyTransform(ToMatrix(matrix));
			}
			using (SolidBrush brush = new SolidBrush(color))
			{
				graphics.DrawString(text, font.GetFont(), brush, origin, format);
			}
		}
		finally
		{
			graphics.Restore(state);
		}
	}

	internal void DrawString(string text, ResolvedFont font, Color color, float x, float y, StringFormat format)
	{
		using (SolidBrush brush = new SolidBrush(color))
		{
			graphics.DrawString(text, font.GetFont(), brush, x, y, format);
		}
	}

	// The names the spr᪺ and ParagraphLayouter halves call the same operations by.
	internal void ᜀ()
	{
		SaveState();
	}

	internal void ᜃ()
	{
		RestoreState();
	}

	internal void ᜀ(RectangleF bounds)
	{
		SetClip(bounds);
	}

	internal void ᜄ()
	{
		ResetClip();
	}

	internal void ᜀ(string text, ResolvedFont font, Color color, PointF origin, SizeF size, TransformMatrix matrix, StringFormat format)
	{
		DrawString(text, font, color, origin, size, matrix, format);
	}

	internal void ᜀ(string text, ResolvedFont font, Color color, float x, float y, StringFormat format)
	{
		DrawString(text, font, color, x, y, format);
	}

	// A border or rule line.
	internal void ᜀ(Pen pen, PointF start, PointF end)
	{
		graphics.DrawLine(pen, start, end);
	}

	// A shading, highlight or background fill.
	internal void ᜀ(Color color, RectangleF bounds)
	{
		using (SolidBrush brush = new SolidBrush(color))
		{
			graphics.FillRectangle(brush, bounds);
		}
	}

	internal void ᜀ(Color color, float x, float y, float width, float height)
	{
		ᜀ(color, new RectangleF(x, y, width, height));
	}

	// A picture in the given bounds, under the picture's transform when it has one (rotation about its centre).
	internal void ᜀ(Image image, RectangleF bounds)
	{
		graphics.DrawImage(image, bounds);
	}

	internal void ᜀ(Image image, RectangleF bounds, TransformMatrix matrix)
	{
		GraphicsState state = graphics.Save();
		try
		{
			if (matrix != null)
			{
				graphics.MultiplyTransform(ToMatrix(matrix));
			}
			graphics.DrawImage(image, bounds);
		}
		finally
		{
			graphics.Restore(state);
		}
	}

	// The same fills, pictures and lines under the names the FontResolver rendering calls them by (FontResolver.DrawDistributedText/.FillCellTexture/.MeasureColumnEdges/.DrawPageBorders/.CreateFadedBitmap).
	internal void FillRectangle(Color color, RectangleF bounds)
	{
		ᜀ(color, bounds);
	}

	internal void FillRectangle(Color color, float x, float y, float width, float height)
	{
		ᜀ(color, x, y, width, height);
	}

	internal void DrawImage(Image image, RectangleF bounds)
	{
		ᜀ(image, bounds);
	}

	internal void DrawImage(Image image, RectangleF bounds, TransformMatrix matrix)
	{
		ᜀ(image, bounds, matrix);
	}

	internal void DrawLine(Pen pen, PointF start, PointF end)
	{
		ᜀ(pen, start, end);
	}

	private static Matrix ToMatrix(TransformMatrix matrix)
	{
		return new Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
	}
}
