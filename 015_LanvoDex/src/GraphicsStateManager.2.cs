/*
 * Writes graphics-state operators to a ContentStreamWriter while keeping a GraphicsState that
 * mirrors what has been written, so most setters compare the requested value with the cached one
 * and write only on a change. Reset must run before any other call, because no constructor assigns
 * the state. SaveState and RestoreState pair a written operator with a push or pop of a cloned
 * state on an internal stack. ConcatenateMatrix keeps the cached transform in step with the
 * stream, and TransformRectangle and TransformPoint map coordinates through it.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class GraphicsStateManager
{
	private DocumentContext4 context;

	private GraphicsState state;

	/// <summary>
	/// Holds clones of earlier states, so a later setter call cannot alter a saved entry.
	/// </summary>
	private System.Collections.Stack savedStates = new System.Collections.Stack();

	private GraphicsStateManager()
	{
	}

	internal GraphicsStateManager(DocumentContext4 context)
	{
		this.context = context;
	}

	/// <summary>
	/// Drops the current state for a fresh default one, but leaves the saved stack as it is.
	/// </summary>
	internal void Reset()
	{
		this.state = new GraphicsState();
	}

	internal void SaveState(ContentStreamWriter writer)
	{
		int key = 19;
		writer.WriteOperator(PdfNamedAction.b("", key));
		// Clone copies the transform deeply, so a later Multiply on the current state leaves the
		// saved matrix unchanged.
		this.savedStates.Push(this.state.Clone());
	}

	internal void RestoreState(ContentStreamWriter writer)
	{
		int key = 0;
		writer.WriteOperator(PdfNamedAction.b("", key));
		// Pop throws InvalidOperationException when no SaveState call is left to match, so calls
		// must stay balanced.
		this.state = (this.savedStates.Pop() as GraphicsState);
	}

	internal void ConcatenateMatrix(System.Drawing.Drawing2D.Matrix matrix, ContentStreamWriter writer)
	{
		int key = 5;
		writer.WriteMatrix(matrix, PdfNamedAction.b("", key));
		// Matrix.Multiply prepends by default, so the cached transform becomes the new matrix
		// times the old one.
		this.state.Transform.Multiply(matrix);
	}

	internal void WriteElements(ShapePath path, ContentStreamWriter writer)
	{
		int key = 3;
		// Writes each figure's start point, then its segments by element type.
		foreach (PathFigure2 figure in path.Figures())
		{
			writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(figure.StartPoint()));
			foreach (ContentElement element in figure.Segments())
			{
				if (element is PointList)
				{
					PointList pointList = (PointList)element;
					ArrayList points = pointList.Points();
					for (int i = 0; i < points.Count; i++)
					{
						writer.Write(PdfNamedAction.b("", key), ColorConverter.Format((PointF)points[i]));
					}
				}
				else if (element is ColorElement)
				{
					ColorElement colorElement = (ColorElement)element;
					QuadPoints[] quads = colorElement.GetQuads();
					// One array is reused per quad; each write formats it before the next quad
					// overwrites it.
					System.Drawing.PointF[] curve = new System.Drawing.PointF[3];
					foreach (QuadPoints quad in quads)
					{
						curve[0] = quad.TopRight;
						curve[1] = quad.BottomLeft;
						curve[2] = quad.BottomRight;
						writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(curve));
					}
				}
				else if (element is FontElement)
				{
					FontElement fontElement = (FontElement)element;
					System.Drawing.PointF[] curve = new System.Drawing.PointF[3];
					foreach (QuadPoints quad in fontElement.Quads())
					{
						curve[0] = quad.TopRight;
						curve[1] = quad.BottomLeft;
						curve[2] = quad.BottomRight;
					}
					writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(curve));
				}
			}
		}
		// The closing operator is written only when the path has at least one figure.
		if (path.Figures().Count > 0)
		{
			writer.WriteOperator(PdfNamedAction.b("", key));
		}
	}

	internal void SetPaint(StandardAction paint, bool fill, ContentStreamWriter writer)
	{
		int key = 17;
		if (fill)
		{
			// Paints are compared with ==; an equal paint writes nothing.
			if (paint == this.state.FillPaint)
			{
				return;
			}
			this.state.FillPaint = paint;
		}
		else
		{
			if (paint == this.state.StrokePaint)
			{
				return;
			}
			this.state.StrokePaint = paint;
		}
		ContentStreamWriter target = writer;
		string op = PdfNamedAction.b("", key);
		string text = paint.GetKey();
		string suffix;
		if (fill)
		{
			suffix = PdfNamedAction.b("", key);
		}
		else
		{
			suffix = PdfNamedAction.b("", key);
		}
		target.Write(op, text, suffix);
	}

	internal void SetColor(Color color, bool fill, ContentStreamWriter writer)
	{
		int key = 1;
		if (fill)
		{
			// ToArgb includes alpha, so colors that differ only in alpha still count as a change.
			if (this.state.FillPaint == StandardAction.GetPreviousPage() && color.ToArgb() == this.state.FillColor.ToArgb())
			{
				return;
			}
			// Marking the paint as solid color means a later SetPaint with any other paint is
			// written again.
			this.state.FillPaint = StandardAction.GetPreviousPage();
			this.state.FillColor = color;
		}
		else
		{
			if (this.state.StrokePaint == StandardAction.GetPreviousPage() && color.ToArgb() == this.state.StrokeColor.ToArgb())
			{
				return;
			}
			this.state.StrokePaint = StandardAction.GetPreviousPage();
			this.state.StrokeColor = color;
		}
		if (color.A <= 255)
		{
			// Alpha is scaled to the range 0 to 1; for example A = 128 gives about 0.502.
			float alpha = color.A / 255f;
			PatternResource pattern = this.context.GetResources().GetTransparencyPattern(alpha, fill);
			this.ApplyPattern(pattern, writer);
		}
		ContentStreamWriter target = writer;
		string op = PdfNamedAction.b("", key);
		string text = ColorConverter.Format(color);
		string suffix;
		if (fill)
		{
			suffix = PdfNamedAction.b("", key);
		}
		else
		{
			suffix = PdfNamedAction.b("", key);
		}
		target.Write(op, text, suffix);
	}

	internal void SetLineWidth(float width, ContentStreamWriter writer)
	{
		int key = 19;
		// Exact float equality; a fresh state holds width 0, so SetLineWidth(0) writes nothing
		// until another width is set.
		if (width == this.state.LineWidth)
		{
			return;
		}
		this.state.LineWidth = width;
		writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(width));
	}

	internal void SetFont(FontResource font, float size, ContentStreamWriter writer)
	{
		int key = 7;
		// A fresh state has no font and size 0, so the first call with a real font is always
		// written.
		if (font == this.state.Font && size == this.state.FontSize)
		{
			return;
		}
		this.state.Font = font;
		this.state.FontSize = size;
		writer.Write(PdfNamedAction.b("", key), font.GetName(), ColorConverter.Format(size));
	}

	internal void SetLineCap(int lineCap, ContentStreamWriter writer)
	{
		int key = 5;
		if (lineCap == this.state.LineCap)
		{
			return;
		}
		this.state.LineCap = lineCap;
		writer.Write(PdfNamedAction.b("", key), lineCap);
	}

	internal void SetFlatness(float flatness, ContentStreamWriter writer)
	{
		int key = 0;
		// Flatness is not cached, so every call writes the operator.
		writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(flatness));
	}

	internal void SetOpacity(float opacity, ContentStreamWriter writer)
	{
		int key = 4;
		if (opacity == this.state.Opacity)
		{
			return;
		}
		this.state.Opacity = opacity;
		writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(opacity));
	}

	internal void SetLineStyle(int value, ContentStreamWriter writer)
	{
		int key = 11;
		if (value == this.state.LineJoin)
		{
			return;
		}
		this.state.LineJoin = value;
		writer.Write(PdfNamedAction.b("", key), value);
	}

	internal void SetLineJoin(int value, ContentStreamWriter writer)
	{
		int key = 10;
		if (value == this.state.DashPhase)
		{
			return;
		}
		this.state.DashPhase = value;
		writer.Write(PdfNamedAction.b("", key), value);
	}

	internal void SetMiterLimit(float miterLimit, ContentStreamWriter writer)
	{
		int key = 6;
		// A fresh state holds 10, so SetMiterLimit(10) writes nothing.
		if (miterLimit != this.state.MiterLimit)
		{
			this.state.MiterLimit = miterLimit;
			writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(miterLimit));
		}
	}

	internal void SetDashPattern(float[] dashes, float phase, ContentStreamWriter writer)
	{
		int key = 3;
		// The dash pattern is not cached, so every call writes it again.
		writer.Write(PdfNamedAction.b("", key), ColorConverter.Format(dashes), ColorConverter.Format(phase));
	}

	private void ApplyPattern(PatternResource pattern, ContentStreamWriter writer)
	{
		int key = 16;
		if (!pattern.IsEquivalent(this.state.Pattern))
		{
			this.state.Pattern = pattern;
			writer.Write(PdfNamedAction.b("", key), pattern.GetName());
		}
	}

	internal System.Drawing.RectangleF TransformRectangle(System.Drawing.RectangleF rectangle)
	{
		System.Drawing.PointF[] array = new System.Drawing.PointF[2];
		array[0] = new System.Drawing.PointF(rectangle.Left, rectangle.Top);
		array[1] = new System.Drawing.PointF(rectangle.Right, rectangle.Bottom);
		this.state.Transform.TransformPoints(array);
		System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
		// The rectangle is rebuilt from two mapped corners with min and abs, so a flipped axis
		// still gives a positive size; for example, a y scale of -1 maps (0,0,10,20) to X 0, Y
		// -20, width 10, height 20.
		result.X = System.Math.Min(array[0].X, array[1].X);
		result.Y = System.Math.Min(array[0].Y, array[1].Y);
		result.Width = System.Math.Abs(array[0].X - array[1].X);
		result.Height = System.Math.Abs(array[0].Y - array[1].Y);
		return result;
	}

	internal System.Drawing.PointF TransformPoint(System.Drawing.PointF point)
	{
		System.Drawing.PointF[] array = new System.Drawing.PointF[1];
		array[0] = point;
		this.state.Transform.TransformPoints(array);
		return array[0];
	}

	internal GraphicsState CurrentState
	{
		get
		{
			// Returns the live state object rather than a copy, so changes made through it also
			// change what later setters compare against.
			return this.state;
		}
	}
}
