/*
 * Captures a text run from a GuideName source (its text, left origin, superscript state, font,
 * bounds and brush) and offers comparisons and spacing built on them. PositionComparer sorts runs
 * and ContainerElement objects by left X. MatchesElement and IsSameRun compare formatting and
 * placement. WrapText turns the gap before the run into spaces and passes a leftover distance
 * between calls through a ref argument.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRun3
{
	/// <summary>
	/// Sorts by OriginX for runs and by bounds X for ContainerElement objects; any other item, null
	/// included, throws ArgumentException, and positions LayoutGeometry.AlmostEqual judges equal
	/// compare as 0.
	/// </summary>
	private class PositionComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			TextRun3 first = x as TextRun3;
			TextRun3 second = y as TextRun3;
			float left = 0f;
			float right = 0f;
			if (first != null)
			{
				left = first.OriginX;
			}
			else
			{
				ContainerElement firstContainer = x as ContainerElement;
				if (firstContainer == null)
				{
					throw new ArgumentException(PdfNamedAction.GetString("", 13));
				}
				RectangleF firstBounds = firstContainer.GetBounds();
				left = firstBounds.X;
			}
			if (second != null)
			{
				right = second.OriginX;
			}
			else
			{
				ContainerElement secondContainer = y as ContainerElement;
				if (secondContainer == null)
				{
					throw new ArgumentException(PdfNamedAction.GetString("", 13));
				}
				RectangleF secondBounds = secondContainer.GetBounds();
				right = secondBounds.X;
			}
			if (LayoutGeometry.AlmostEqual(left, right))
			{
				return 0;
			}
			if (left < right)
			{
				return -1;
			}
			return 1;
		}
	}

	private SizeF size;

	private string text;

	private float originX;

	private SuperscriptStateEnum superscriptState;

	private float fontSize;

	private string fontName;

	private FontMetrics font;

	private FontStyle style;

	private RectangleF bounds;

	private Brush2 layout;

	private int order;

	public SizeF Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	internal int Order
	{
		get
		{
			return order;
		}
		set
		{
			order = value;
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal float OriginX
	{
		get
		{
			return originX;
		}
	}

	internal SuperscriptStateEnum SuperscriptState
	{
		get
		{
			return superscriptState;
		}
	}

	internal float FontSize
	{
		get
		{
			return fontSize;
		}
		set
		{
			fontSize = value;
		}
	}

	internal string FontName
	{
		get
		{
			return fontName;
		}
	}

	internal FontMetrics Font
	{
		get
		{
			return font;
		}
	}

	internal FontStyle Style
	{
		get
		{
			return style;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal Brush2 Layout
	{
		get
		{
			return layout;
		}
	}

	/// <summary>
	/// With useFontMetrics the run keeps the source's metrics and a measured size; otherwise it
	/// keeps font name, style and size, Font stays null, and the bounds size is used.
	/// </summary>
	internal TextRun3(GuideName source, bool useFontMetrics, SuperscriptStateEnum superscriptState)
	{
		size = SizeF.Empty;
		text = source.GetText();
		originX = source.GetLocation().X;
		this.superscriptState = superscriptState;
		if (useFontMetrics)
		{
			font = source.GetFontMetrics();
		}
		else
		{
			fontName = source.GetFontName();
			style = source.GetStyle();
			fontSize = source.GetFontSize();
		}
		bounds = source.GetBounds();
		layout = source.GetBrush();
		if (useFontMetrics)
		{
			size = source.GetFontMetrics().MeasureSize(source.GetText());
			// Text wider than its bounds takes the whole bounds size, height included.
			if (size.Width > bounds.Size.Width)
			{
				size = bounds.Size;
			}
		}
		else
		{
			size = bounds.Size;
		}
	}

	internal bool MatchesObject(object value)
	{
		bool result = false;
		TextRun3 other = value as TextRun3;
		if (other != null)
		{
			result = MatchesElement(other);
		}
		return result;
	}

	/// <summary>
	/// All six properties must agree; fields the constructor skipped stay null or zero on both
	/// sides.
	/// </summary>
	internal bool MatchesElement(TextRun3 other)
	{
		if (SuperscriptState != other.SuperscriptState)
		{
			return false;
		}
		if (!RowLayout.AreEqual(Font, other.Font))
		{
			return false;
		}
		if (FontSize != other.FontSize)
		{
			return false;
		}
		if (!(FontName == other.FontName))
		{
			return false;
		}
		if (Style != other.Style)
		{
			return false;
		}
		return Brush2.AreSame(layout, other.layout);
	}

	internal static IComparer GetComparer()
	{
		return new PositionComparer();
	}

	internal bool IsSameRun(TextRun3 other)
	{
		if (RowLayout.AreEqual(other.Font, Font))
		{
			return RowLayout.ContainsWithMargin(other.Bounds, Bounds, Font);
		}
		return false;
	}

	/// <summary>
	/// The gap from start to OriginX is divided by MeasureWidth. A ratio over 0.6 yields spaces,
	/// rounding up when the fraction exceeds 0.6, unless a limit other than -1 would then be
	/// passed. Example: gap 25 and width 10 give ratio 2.5, so 2 spaces.
	/// </summary>
	internal string WrapText(float start, float limit, ref float carry)
	{
		StringBuilder stringBuilder = new StringBuilder();
		float offset = OriginX - start;
		float spaceWidth = MeasureWidth();
		// Carry is folded in only if both the gap alone and the gap plus carry exceed 0.6 widths,
		// and then it resets to zero.
		if (offset / spaceWidth > 0.6f && (carry + offset) / spaceWidth > 0.6f)
		{
			offset += carry;
			carry = 0f;
		}
		double ratio = offset / spaceWidth;
		int count = 0;
		if (ratio > 0.6f)
		{
			int whole = (int)Math.Floor(ratio);
			if (limit != -1f)
			{
				if (ratio - whole > 0.6f && spaceWidth * (whole + 1) + OriginX + Size.Width < limit)
				{
					count = whole + 1;
				}
				else
				{
					count = whole;
				}
			}
			else if (ratio - whole > 0.6f)
			{
				count = whole + 1;
			}
			else
			{
				count = whole;
			}
			for (int i = 0; i < count; i++)
			{
				stringBuilder.Append(' ');
			}
		}
		if (offset > 0f)
		{
			// Stores the unspaced remainder: the example adds 25 - 20 = 5 to carry, while rounding
			// up subtracts instead.
			carry -= count * spaceWidth - offset;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Measures a fixed string with Font or, when Font is null, with FontRegistry metrics for the
	/// name, size and only the bold and italic flags.
	/// </summary>
	internal float MeasureWidth()
	{
		FontMetrics metrics;
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if ((Style & FontStyle.Bold) == FontStyle.Bold)
		{
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if ((Style & FontStyle.Italic) == FontStyle.Italic)
		{
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		if (font != null)
		{
			metrics = font;
		}
		else
		{
			metrics = FontRegistry.Instance().GetMetrics(FontName, FontSize, fontStyle);
		}
		return metrics.MeasureSize(PdfNamedAction.GetString("", 19)).Width;
	}
}
