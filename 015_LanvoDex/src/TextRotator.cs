/*
 * Lays out chart text inside a box, then turns the result for vertical writing modes and any extra
 * rotation angle. Attach must run first: it keeps the text part, converts the box and builds the
 * layout. Finish then takes the built element and appends rotations and a shift to its Source
 * matrix. The layout builder is created once and reused, while each Attach overwrites the text
 * part and box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextRotator
{
	private readonly TextLayoutBuilder layoutBuilder;
	private readonly TextRenderOptions options;
	private RectangleF bounds;
	private ChartText2 textPart;
	public TextRotator(TextRenderOptions A_0)
	{
		options = A_0;
		layoutBuilder = new TextLayoutBuilder();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool IsVertialText()
	{
		// Text counts as vertical for the three character-vertical types and also for Vertical270.
		if(!IsVerticalChars())
		{
			return IsVertial270();
		}

		return true;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool IsVerticalChars()
	{
		if(textPart.Format().VerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical)
		{
			return true;
		}

		if(textPart.Format().VerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical)
		{
			return true;
		}

		return textPart.Format().VerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private bool IsVertial270()
	{
		return textPart.Format().VerticalType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
	}
	public void Attach(ChartText2 A_0, System.Drawing.RectangleF A_1)
	{
		textPart = A_0;
		bounds = Convert(A_1);
		IRangeProvider rangeProvider = new TextRangeProvider(A_0, options);
		layoutBuilder.Build(rangeProvider, bounds, options, false);
	}
	public IDrawable Finish()
	{
		DrawingElement result = layoutBuilder.GetResult();
		ApplyVerticalTransform(result);
		return result;
	}
	private RectangleF Convert(RectangleF A_0)
	{
		// The format's transform is applied before the swap, so the swap acts on the transformed
		// rectangle.
		RectangleF result = textPart.Format().Transform().Apply(A_0);
		if(IsVertialText())
		{
			// Width and height trade places, so a box 100 wide and 40 high is laid out as 40 wide
			// and 100 high, ready to be turned.
			result = new RectangleF(result.X, result.Y, result.Height, result.Width);
		}

		return result;
	}
	private void ApplyVerticalTransform(DrawingElement A_0)
	{
		if(IsVertialText())
		{
			// For Vertical270, rotating by -90° around the top-left corner swings the laid-out
			// width above the box, and shifting down by bounds.Width brings it back.
			float angle = -90f;
			float offsetX = 0f;
			float offsetY = bounds.Width;
			if(IsVerticalChars())
			{
				// For character-vertical types, +90° swings the laid-out height to the left of the
				// corner, so the shift moves it right by bounds.Height.
				angle = 90f;
				offsetX = bounds.Height;
				offsetY = 0f;
			}

			A_0.Source().RotateAt(angle, new PointF(bounds.X, bounds.Y), MatrixOrder.Append);
			A_0.Source().Translate(offsetX, offsetY, MatrixOrder.Append);
		}

		// The extra rotation is appended after the vertical turn and pivots on the center of the
		// turned content.
		if(textPart.Format().Rotation().Angle() != 0d)
		{
			// For vertical text the box is stored swapped, so the pivot swaps width and height
			// back. A vertical box of (0, 0, 40, 100) gives a pivot of (50, 20).
			A_0.Source().RotateAt((float)textPart.Format().Rotation().Angle(), new PointF(bounds.X + (IsVertialText() ? bounds.Height : bounds.Width) / 2f, bounds.Y + (IsVertialText() ? bounds.Width : bounds.Height) / 2f), MatrixOrder.Append);
		}
	}
}
