/*
 * Captures one text fragment's text, position, bounds, font data and color for layout. The
 * constructor keeps either a font object or a font name, style and line height, and sizes the
 * segment to match. Segments can be tested for matching styles and sorted left to right. WrapText
 * turns the gap before a segment into space characters, using MeasureWidth for the width of one
 * space and a caller-held carry for the leftover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Windows;

using System.Drawing;
using LanvoDex;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Security.Permissions;
using System.Collections;
using System.ComponentModel.Design;
using LanvoDex.Widget;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using LanvoDex.Graphics;
using Microsoft.Win32;
using LanvoDex.Actions;
using ElementFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextSegment
{
	private SizeF size = SizeF.Empty;

	private RectangleF bounds = RectangleF.Empty;

	private string text;

	/// <summary>
	/// Stores the fragment's X location. GetAscent returns this value, and both WrapText and the
	/// comparer use it as the segment's left edge.
	/// </summary>
	private float positionX;

	private float lineHeight;

	private string fontName;

	private ElementFontStyle fontStyle;

	private RectangleF layoutBounds;

	private ColorValue style;

	private BorderFlags font;

	private SuperscriptStateEnum superscriptState;

	private int index;

	internal TextSegment(Fragment fragment, bool useFont, SuperscriptStateEnum state)
	{
		text = fragment.GetTitle();
		bounds = fragment.GetTextBounds();
		positionX = fragment.GetLocation().X;
		superscriptState = state;
		// With useFont, only the font object is kept, and name, style and line height stay at
		// their defaults. Without it, those three are kept and font stays null, which MeasureWidth
		// checks.
		if (useFont)
		{
			font = fragment.GetFont();
		}
		else
		{
			fontName = fragment.GetFontName();
			fontStyle = fragment.GetFontStyle();
			lineHeight = fragment.GetLineSpacing();
		}
		layoutBounds = fragment.GetBounds();
		style = fragment.GetColor();
		if (!useFont)
		{
			size = layoutBounds.Size;
			return;
		}
		// The measured size is capped. If the text measures wider than its layout box, the whole
		// layout size, height included, is used instead.
		size = fragment.GetFont().MeasureString(fragment.GetTitle());
		if (!(size.Width > layoutBounds.Size.Width))
		{
			return;
		}
		size = layoutBounds.Size;
	}

	internal bool Matches(object other)
	{
		TextSegment segment;
		return (segment = (other as TextSegment)) != null && MatchesStyle(segment);
	}

	internal bool MatchesStyle(TextSegment other)
	{
		// Line height uses exact float equality, and the color check runs only after every other
		// property matches.
		if (GetSuperscriptState() == other.GetSuperscriptState() && GetFontStyle() == other.GetFontStyle() && (GetFontName() == other.GetFontName() && GeometryUtil.AreEquivalent(GetFont(), other.GetFont())) && GetLineHeight() == other.GetLineHeight())
		{
			return ColorValue.AreEqual(style, other.style);
		}
		return false;
	}

	internal static IComparer CreateComparer()
	{
		return new SegmentComparer();
	}

	internal int GetIndex()
	{
		return index;
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	internal string GetText()
	{
		return text;
	}

	internal void SetText(string value)
	{
		text = value;
	}

	internal void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	internal RectangleF GetBounds()
	{
		return bounds;
	}

	internal float GetAscent()
	{
		return positionX;
	}

	internal SuperscriptStateEnum GetSuperscriptState()
	{
		return superscriptState;
	}

	internal float GetLineHeight()
	{
		return lineHeight;
	}

	internal void SetLineHeight(float value)
	{
		lineHeight = value;
	}

	internal string GetFontName()
	{
		return fontName;
	}

	internal BorderFlags GetFont()
	{
		return font;
	}

	internal ElementFontStyle GetFontStyle()
	{
		return fontStyle;
	}

	internal RectangleF GetLayoutBounds()
	{
		return layoutBounds;
	}

	internal ColorValue GetStyle()
	{
		return style;
	}

	public SizeF GetSize()
	{
		return size;
	}

	public void SetSize(SizeF value)
	{
		size = value;
	}

	internal bool MatchesFontAndBounds(TextSegment other)
	{
		if (GeometryUtil.AreEquivalent(other.GetFont(), GetFont()))
		{
			return GeometryUtil.AreEquivalent(other.GetLayoutBounds(), GetLayoutBounds(), GetFont());
		}
		return false;
	}

	/// <summary>
	/// Returns the spaces that stand in for the gap between start and this segment's X, while carry
	/// keeps the part of earlier gaps not covered by whole spaces. For example, with a space width
	/// of 4, start 20, X 30 and carry 0: offset is 10 and ratio is 2.5. The fraction 0.5 is not
	/// above 0.6, so two spaces are returned and carry becomes 0 - (8 - 10) = 2.
	/// </summary>
	internal string WrapText(float start, float limit, ref float carry)
	{
		StringBuilder stringBuilder = new StringBuilder();
		float offset = GetAscent() - start;
		float spaceWidth = MeasureWidth();
		// The carry is folded in only when both the gap alone and the gap plus carry exceed 0.6 of
		// a space. Carry is then reset before the new remainder is added back.
		if (offset / spaceWidth > 0.6f && (carry + offset) / spaceWidth > 0.6f)
		{
			offset += carry;
			carry = 0f;
		}
		double ratio = offset / spaceWidth;
		int count = 0;
		if (ratio > 0.6000000238418579)
		{
			int whole = (int)Math.Floor(ratio);
			// A limit of -1 means there is no right edge. Otherwise the rounded-up extra space is
			// used only if the segment's end still stays before limit.
			if (limit != -1f)
			{
				if (ratio - (double)whole > 0.6000000238418579 && spaceWidth * (float)(whole + 1) + GetAscent() + GetSize().Width < limit)
				{
					count = whole + 1;
				}
				else
				{
					count = whole;
				}
			}
			else if (ratio - (double)whole > 0.6000000238418579)
			{
				count = whole + 1;
			}
			else
			{
				count = whole;
			}
			int i = 0;
			while (i < count)
			{
				stringBuilder.Append(' ');
				i++;
			}
		}
		// When offset is not positive, carry is left unchanged. A positive gap too small for any
		// space is added entirely to carry.
		if (offset > 0f)
		{
			carry -= (float)count * spaceWidth - offset;
		}
		return stringBuilder.ToString();
	}

	internal float MeasureWidth()
	{
		BorderFlags measureFont;
		System.Drawing.FontStyle drawingStyle = System.Drawing.FontStyle.Regular;
		if ((GetFontStyle() & ElementFontStyle.Bold) == ElementFontStyle.Bold)
		{
			drawingStyle |= System.Drawing.FontStyle.Bold;
		}
		if ((GetFontStyle() & ElementFontStyle.Italic) == ElementFontStyle.Italic)
		{
			drawingStyle |= System.Drawing.FontStyle.Italic;
		}
		if (font == null)
		{
			// With no stored font, one is created from the font name, using the line height as its
			// size and the mapped bold and italic bits.
			measureFont = ((FontFactory)ServiceLocator.GetInstance()).CreateFont(GetFontName(), GetLineHeight(), drawingStyle);
		}
		else
		{
			measureFont = font;
		}
		SizeF sizeF = measureFont.MeasureString(" ");
		return sizeF.Width;
	}

	private class SegmentComparer : IComparer
	{
		/// <summary>
		/// Sorts by X in ascending order and treats approximately equal positions as equal. Any
		/// argument that is neither a TextSegment nor a LayoutElement, including null, throws
		/// ArgumentException.
		/// </summary>
		public int Compare(object x, object y)
		{
			TextSegment first = x as TextSegment;
			TextSegment second = y as TextSegment;
			float firstX = 0f;
			float secondX = 0f;
			if (first != null)
			{
				firstX = first.GetAscent();
			}
			else
			{
				LayoutElement element = x as LayoutElement;
				if (element == null)
				{
					throw new ArgumentException("Unhandled type");
				}
				RectangleF rectangleF = element.GetBounds();
				firstX = rectangleF.X;
			}
			if (second != null)
			{
				secondX = second.GetAscent();
			}
			else
			{
				LayoutElement element = y as LayoutElement;
				if (element == null)
				{
					throw new ArgumentException("Unhandled type");
				}
				RectangleF rectangleF = element.GetBounds();
				secondX = rectangleF.X;
			}
			int result;
			if (SpatialRelations.ApproximatelyEqual(firstX, secondX))
			{
				result = 0;
			}
			else if (firstX < secondX)
			{
				result = -1;
			}
			else
			{
				result = 1;
			}
			return result;
		}
	}
}
