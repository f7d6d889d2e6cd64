/*
 * Captures one text element as a run holding its text, position, size and font data, compares runs
 * by formatting and orders them left to right. The constructor's font choice decides whether
 * MeasureWidth reuses the element's EmfFont or builds one from name, style and descent. WrapText
 * turns the gap before the run into spaces sized by MeasureWidth and carries rounding error
 * between calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TextRun
{
	/// <summary>
	/// Orders TextRun or BlockElement items by a run's X or a block's frame X. Any other argument,
	/// null included, throws ArgumentException, and positions that GeometryHelper.AlmostEqual
	/// accepts compare as equal.
	/// </summary>
	private class XOrderComparer : IComparer
	{
		public int Compare(object first, object second)
		{
			TextRun firstRun = first as TextRun;
			TextRun secondRun = second as TextRun;
			float firstX = 0f;
			float secondX = 0f;
			if (firstRun != null)
			{
				firstX = firstRun.X;
			}
			else
			{
				BlockElement firstBlock = first as BlockElement;
				if (firstBlock == null)
				{
					throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
				}
				RectangleF firstFrame = firstBlock.__ne7f6c011776e8db7cd330b54();
				firstX = firstFrame.X;
			}
			if (secondRun != null)
			{
				secondX = secondRun.X;
			}
			else
			{
				BlockElement secondBlock = second as BlockElement;
				if (secondBlock == null)
				{
					throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
				}
				RectangleF secondFrame = secondBlock.__ne7f6c011776e8db7cd330b54();
				secondX = secondFrame.X;
			}
			if (GeometryHelper.AlmostEqual(firstX, secondX))
			{
				return 0;
			}
			if (firstX < secondX)
			{
				return -1;
			}
			return 1;
		}
	}

	private SizeF size;

	private RectangleF bounds;

	private string text;

	private float x;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscript;

	private float descent;

	private string fontName;

	private EmfFont font;

	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	private RectangleF frame;

	private ActionValue layout;

	private int index;

	/// <summary>
	/// With useElementFont the run keeps the element's EmfFont and leaves FontName, Style and
	/// Descent at their defaults. Otherwise it keeps those three and Font stays null.
	/// </summary>
	internal TextRun(TextElement element, bool useElementFont, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscriptState)
	{
		size = SizeF.Empty;
		bounds = RectangleF.Empty;
		text = element.__n3fdba35f04dc8c462986c992();
		bounds = element.__nd4735e3a265e16eee03f5971();
		x = element.__n4e07408562bedb8b60ce05c1().X;
		superscript = superscriptState;
		if (useElementFont)
		{
			font = element.apvm();
		}
		else
		{
			fontName = element.__nc2356069e9d1e79ca9243781();
			style = element.__n6f4b6612125fb3a0daecd279();
			descent = element.__n5f9c4ab08cac7457e9111a30();
		}
		frame = element.__ne7f6c011776e8db7cd330b54();
		layout = element.apvo();
		// Measured text wider than the frame is replaced by the whole frame size, so a 120-wide
		// measurement in a 100-wide frame becomes the frame size.
		if (useElementFont)
		{
			size = element.apvm().zbg(element.__n3fdba35f04dc8c462986c992());
			if (size.Width > frame.Size.Width)
			{
				size = frame.Size;
			}
		}
		else
		{
			size = frame.Size;
		}
	}

	/// <summary>
	/// Returns false for null or any non-TextRun instead of throwing.
	/// </summary>
	internal bool MatchesObject(object obj)
	{
		bool result = false;
		TextRun other = obj as TextRun;
		if (other != null)
		{
			result = IsEqualTo(other);
		}
		return result;
	}

	/// <summary>
	/// Compares formatting only, not text, bounds, position or size; Descent must match exactly,
	/// and a null other throws NullReferenceException.
	/// </summary>
	internal bool IsEqualTo(TextRun other)
	{
		if (Superscript != other.Superscript)
		{
			return false;
		}
		if (!spr1674.asrd(Font, other.Font))
		{
			return false;
		}
		if (Descent != other.Descent)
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
		return ActionValue.abii(layout, other.layout);
	}

	internal static IComparer CreateComparer()
	{
		return new XOrderComparer();
	}

	internal int Index
	{
		get { return index; }
		set { index = value; }
	}

	internal string Text
	{
		get { return text; }
		set { text = value; }
	}

	internal RectangleF Bounds
	{
		get { return bounds; }
		set { bounds = value; }
	}

	internal float X
	{
		get { return x; }
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum Superscript
	{
		get { return superscript; }
	}

	internal float Descent
	{
		get { return descent; }
		set { descent = value; }
	}

	internal string FontName
	{
		get { return fontName; }
	}

	internal EmfFont Font
	{
		get { return font; }
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get { return style; }
	}

	internal RectangleF Frame
	{
		get { return frame; }
	}

	internal ActionValue Layout
	{
		get { return layout; }
	}

	public SizeF Size
	{
		get { return size; }
		set { size = value; }
	}

	/// <summary>
	/// Frames are checked only once the fonts already match.
	/// </summary>
	internal bool SameFormatAs(TextRun other)
	{
		if (spr1674.asrd(other.Font, Font))
		{
			return spr1674.asrd(other.Frame, Frame, Font);
		}
		return false;
	}

	/// <summary>
	/// Builds the spaces that fill the gap from start to X, with MeasureWidth as one space width.
	/// carry is the width that earlier calls left uncovered. It joins the gap only when the bare
	/// gap and gap plus carry both exceed 0.6 of a character. Afterwards it takes this call's
	/// shortfall or overshoot.
	/// </summary>
	internal string WrapText(float start, float limit, ref float carry)
	{
		StringBuilder result = new StringBuilder();
		float gap = X - start;
		float charWidth = MeasureWidth();
		if (gap / charWidth > 0.6f && (carry + gap) / charWidth > 0.6f)
		{
			gap += carry;
			carry = 0f;
		}
		double count = gap / charWidth;
		int spaces = 0;
		// Example: start 10, X 43 and width 6 give count 5.5. The fraction 0.5 is not above 0.6,
		// so five spaces are emitted and carry becomes 0 - (30 - 33) = 3.
		if (count > 0.6f)
		{
			int whole = (int)Math.Floor(count);
			// A limit of -1 skips the right-edge check. Otherwise an extra space is added only if
			// it and the run's width still end before limit.
			if (limit == -1f)
			{
				spaces = (count - whole > 0.6f) ? (whole + 1) : whole;
			}
			else if (count - whole > 0.6f && charWidth * (whole + 1) + X + Size.Width < limit)
			{
				spaces = whole + 1;
			}
			else
			{
				spaces = whole;
			}
			for (int i = 0; i < spaces; i++)
			{
				result.Append(' ');
			}
		}
		if (gap > 0f)
		{
			carry = carry - (spaces * charWidth - gap);
		}
		return result.ToString();
	}

	/// <summary>
	/// Returns the width of "A" as the nominal character width. Only the Bold and Italic flags of
	/// Style pass into the System.Drawing style.
	/// </summary>
	internal float MeasureWidth()
	{
		FontStyle fontStyle = FontStyle.Regular;
		if ((Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if ((Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
		EmfFont measureFont;
		if (font != null)
		{
			measureFont = font;
		}
		else
		{
			// Used for runs built without the element font, passing FontName, Descent and the
			// mapped style.
			measureFont = ((FontFactory)FontProvider.xcu()).__n5feceb66ffc86f38d952786c(FontName, Descent, fontStyle);
		}
		SizeF measured = measureFont.zbg("A");
		return measured.Width;
	}
}
