/*
 * Writes graphics-state operators into a content stream through StreamObjectWriter while caching
 * the last written values in a current state object, so most setters write nothing when asked for
 * the value already in force. SaveState pushes a copy of that state onto a stack and RestoreState
 * pops it back, so cached values follow the stream's own save and restore nesting.
 * ConcatenateMatrix updates the cached matrix, which TransformPoint and TransformRectangle then
 * apply to coordinates. The color setters also look up a transparency resource from the document
 * and emit it only when it differs from the cached one. Reset must run before any other method,
 * because the constructor leaves the current state null.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class GraphicsStateWriter
{
	internal GraphicsStateWriter(DocumentContext2 context)
	{
		document = context;
	}

	internal void Reset()
	{
		// Discards every cached value, so the next setter call writes its operator even if an
		// equal value was written earlier.
		currentState = new sprᵐ();
	}

	internal void SaveState(StreamObjectWriter writer)
	{
		writer.WriteName(PdfNamedAction.b("", 17));
		// The stack holds the copy returned by ᜈ and not the live object, so changes made after
		// the save do not alter what a later restore brings back.
		stateStack.Push(currentState.ᜈ());
	}

	internal void RestoreState(StreamObjectWriter writer)
	{
		writer.WriteName(PdfNamedAction.b("", 18));
		// Pop throws InvalidOperationException on an empty stack, so every restore needs an
		// earlier matching save.
		currentState = (stateStack.Pop() as sprᵐ);
	}

	internal void ConcatenateMatrix(Matrix matrix, StreamObjectWriter writer)
	{
		writer.WriteMatrix(matrix, PdfNamedAction.b("", 15));
		// The cached matrix must receive the same multiplication as the stream, or TransformPoint
		// and TransformRectangle would disagree with the output.
		currentState.ᜇ().Multiply(matrix);
	}

	internal void WriteContents(PdfPath2 path, StreamObjectWriter writer)
	{
		// With no figures nothing is written, not even the closing name on the last line of this
		// method.
		if (path.ᜊ().Count > 0)
		{
			int key = 1;
			foreach (PathFigure2 figure in path.ᜊ())
			{
				// Each figure starts with its own start point before its elements are written.
				writer.WriteValue(PdfNamedAction.b("", key), PdfContentWriter.FormatPoint(figure.ᜂ()));
				foreach (ContentElement element in figure.ᜊ())
				{
					if (element is PointPath)
					{
						PointPath pointPath = (PointPath)element;
						ArrayList points = pointPath.GetDefault();
						for (int i = 0; i < points.Count; i++)
						{
							writer.WriteValue(PdfNamedAction.b("", key), PdfContentWriter.FormatPoint((PointF)points[i]));
						}
					}
					else
					{
						// Element types other than these three are passed over without output.
						if (element is EllipticalArc)
						{
							EllipticalArc arc = (EllipticalArc)element;
							// Each segment is written as one three-point group, taking its points
							// in the order ᜃ, ᜂ, ᜀ.
							QuadPoints[] segments = arc.GetBezierSegments();
							PointF[] arcPoints = new PointF[3];
							int index = 0;
							while (index < segments.Length)
							{
								QuadPoints segment = segments[index];
								arcPoints[0] = segment.ᜃ();
								arcPoints[1] = segment.ᜂ();
								arcPoints[2] = segment.ᜀ();
								writer.WriteValue(PdfNamedAction.b("", key), PdfContentWriter.FormatPoints(arcPoints));
								index++;
							}
						}
						else
						{
							if (element is BezierSource)
							{
								BezierSource bezierSource = (BezierSource)element;
								PointF[] curvePoints = new PointF[3];
								foreach (QuadPoints bezierSegment in bezierSource.ᜀ())
								{
									curvePoints[0] = bezierSegment.ᜃ();
									curvePoints[1] = bezierSegment.ᜂ();
									curvePoints[2] = bezierSegment.ᜀ();
									writer.WriteValue(PdfNamedAction.b("", key), PdfContentWriter.FormatPoints(curvePoints));
								}
							}
						}
					}
				}
			}
			writer.WriteName(PdfNamedAction.b("", key));
		}
	}

	internal void SetPaintBrush(ColorSpace2 colorSpace, bool isStroke, StreamObjectWriter writer)
	{
		if (isStroke)
		{
			// Compared with ==, so an equal but distinct color-space object still triggers a
			// write.
			if (currentState.ᜍ() == colorSpace)
			{
				return;
			}
			currentState.ᜀ(colorSpace);
		}
		else
		{
			if (currentState.ᜁ() == colorSpace)
			{
				return;
			}
			currentState.ᜁ(colorSpace);
		}
		writer.WriteValue(PdfNamedAction.b("", 7), colorSpace.ᜆ(), isStroke ? PdfNamedAction.b("", 7) : PdfNamedAction.b("", 7));
	}

	internal void SetColor(Color color, bool isStroke, StreamObjectWriter writer)
	{
		if (isStroke)
		{
			// ToArgb compares packed values, so Color.Red and Color.FromArgb(255, 0, 0) count as
			// equal even though Color.Equals tells them apart.
			if (currentState.ᜍ() == ColorSpace2.ᜃ() && color.ToArgb() == this.currentState.ᜆ().ToArgb())
			{
				return;
			}
			currentState.ᜀ(ColorSpace2.ᜃ());
			currentState.ᜀ(color);
		}
		else
		{
			if (currentState.ᜁ() == ColorSpace2.ᜃ() && color.ToArgb() == this.currentState.ᜊ().ToArgb())
			{
				return;
			}
			currentState.ᜁ(ColorSpace2.ᜃ());
			currentState.ᜁ(color);
		}
		if (color.A <= 255)
		{
			// Maps the 0–255 channel to 0–1; for example A = 128 gives about 0.502.
			float alpha = (float)color.A / 255f;
			ExtGStateResource extGState = document.ᜆ().ᜀ(alpha, isStroke);
			this.ApplyExtGState(extGState, writer);
		}
		writer.WriteValue(PdfNamedAction.b("", 9), PdfContentWriter.FormatColor(color), isStroke ? PdfNamedAction.b("", 9) : PdfNamedAction.b("", 9));
	}

	internal void SetColorWithAlpha(Color color, bool isStroke, StreamObjectWriter writer, float extraAlpha, bool useExtraAlpha)
	{
		if (isStroke)
		{
			if (currentState.ᜍ() == ColorSpace2.ᜃ() && color.ToArgb() == this.currentState.ᜆ().ToArgb())
			{
				return;
			}
			currentState.ᜀ(ColorSpace2.ᜃ());
			currentState.ᜀ(color);
		}
		else
		{
			if (currentState.ᜁ() == ColorSpace2.ᜃ() && color.ToArgb() == this.currentState.ᜊ().ToArgb())
			{
				return;
			}
			currentState.ᜁ(ColorSpace2.ᜃ());
			currentState.ᜁ(color);
		}
		if (color.A <= 255)
		{
			float alpha = (float)color.A / 255f;
			// extraAlpha arrives on the same 0–255 scale as the color channel; 51 becomes 0.2.
			extraAlpha /= 255f;
			ExtGStateResource extGState = document.ᜆ().ᜀ(alpha, isStroke, extraAlpha, useExtraAlpha);
			this.ApplyExtGState(extGState, writer);
		}
		writer.WriteValue(PdfNamedAction.b("", 18), PdfContentWriter.FormatColor(color), isStroke ? PdfNamedAction.b("", 18) : PdfNamedAction.b("", 18));
	}

	internal void SetLineWidth(float width, StreamObjectWriter writer)
	{
		if (width == this.currentState.ᜂ())
		{
			return;
		}
		currentState.ᜃ(width);
		writer.WriteValue(PdfNamedAction.b("", 9), PdfContentWriter.FormatFloat(width));
	}

	internal void SetMiterLimit(FontResource font, float size, StreamObjectWriter writer)
	{
		// Font and size are cached together, so a change in either one rewrites both.
		if (font != currentState.ᜌ() || size != this.currentState.ᜀ())
		{
			currentState.ᜀ(font);
			currentState.ᜂ(size);
			writer.WriteValue(PdfNamedAction.b("", 9), font.jce(), PdfContentWriter.FormatFloat(size));
		}
	}

	internal void SetLineCap(int lineCap, StreamObjectWriter writer)
	{
		if (lineCap == this.currentState.ᜎ())
		{
			return;
		}
		currentState.ᜂ(lineCap);
		writer.WriteValue(PdfNamedAction.b("", 18), lineCap);
	}

	internal void SetFlatness(float flatness, StreamObjectWriter writer)
	{
		// Written every time, and the cached state is not updated.
		writer.WriteValue(PdfNamedAction.b("", 2), PdfContentWriter.FormatFloat(flatness));
	}

	internal void SetLineMiterLimit(float value, StreamObjectWriter writer)
	{
		if (value == this.currentState.ᜉ())
		{
			return;
		}
		currentState.ᜁ(value);
		writer.WriteValue(PdfNamedAction.b("", 10), PdfContentWriter.FormatFloat(value));
	}

	internal void SetLineJoin(int lineJoin, StreamObjectWriter writer)
	{
		if (lineJoin == this.currentState.ᜅ())
		{
			return;
		}
		currentState.ᜀ(lineJoin);
		writer.WriteValue(PdfNamedAction.b("", 3), lineJoin);
	}

	internal void SetRenderingIntent(int intent, StreamObjectWriter writer)
	{
		if (intent == this.currentState.ᜃ())
		{
			return;
		}
		currentState.ᜁ(intent);
		writer.WriteValue(PdfNamedAction.b("", 18), intent);
	}

	internal void SetLineDashPhase(float phase, StreamObjectWriter writer)
	{
		if (phase == this.currentState.ᜄ())
		{
			return;
		}
		currentState.ᜀ(phase);
		writer.WriteValue(PdfNamedAction.b("", 3), PdfContentWriter.FormatFloat(phase));
	}

	internal void SetDashPattern(float[] pattern, float phase, StreamObjectWriter writer)
	{
		// The pattern and phase are written unconditionally and are not cached, unlike
		// SetLineDashPhase.
		writer.WriteValue(PdfNamedAction.b("", 7), PdfContentWriter.FormatFloats(pattern), PdfContentWriter.FormatFloat(phase));
	}

	private void ApplyExtGState(ExtGStateResource extGState, StreamObjectWriter writer)
	{
		// The comparison uses SameAs rather than reference equality, so an equivalent resource
		// that was already applied is not written again.
		if (extGState.SameAs(currentState.ᜋ()))
		{
			return;
		}
		currentState.ᜀ(extGState);
		writer.WriteValue(PdfNamedAction.b("", 3), extGState.jce());
	}

	/// <summary>
	/// Only the top-left and bottom-right corners are mapped, and the box is rebuilt from their
	/// minimum and distance. For example, under scale(2, -1), (0,0) and (10,5) become (0,0) and
	/// (20,-5), which gives X=0, Y=-5, W=20, H=5.
	/// </summary>
	internal RectangleF TransformRectangle(RectangleF rectangle)
	{
		PointF[] corners = new PointF[]
		{
			new PointF(rectangle.Left, rectangle.Top),
			new PointF(rectangle.Right, rectangle.Bottom)
		};
		currentState.ᜇ().TransformPoints(corners);
		return new RectangleF
		{
			X = Math.Min(corners[0].X, corners[1].X),
			Y = Math.Min(corners[0].Y, corners[1].Y),
			Width = Math.Abs(corners[0].X - corners[1].X),
			Height = Math.Abs(corners[0].Y - corners[1].Y)
		};
	}

	internal PointF TransformPoint(PointF point)
	{
		PointF[] points = new PointF[]
		{
			point
		};
		// TransformPoints works on arrays in place, so the single point is wrapped and then read
		// back out.
		currentState.ᜇ().TransformPoints(points);
		return points[0];
	}

	internal sprᵐ CurrentState()
	{
		// Returns the live object, so changes made by a caller alter what later setters compare
		// against.
		return currentState;
	}

	private GraphicsStateWriter()
	{
	}

	private DocumentContext2 document;

	private sprᵐ currentState;

	/// <summary>
	/// Holds the copies pushed by SaveState, and their order matches the save and restore nesting
	/// in the stream.
	/// </summary>
	private Stack stateStack = new Stack();
}
