/*
 * Holds one run of text taken from a page element, with its horizontal offset, superscript state,
 * font data, colour, bounds and measured size. The constructor either keeps a scaled font or
 * records font name, style and scale. IsSameAs and IsLayoutEqual compare runs, the nested comparer
 * sorts runs and layout items by horizontal position, and WrapText turns the gap before a run into
 * space characters sized by MeasureWidth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using Spire.License;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

class TextElement {
	/// <summary>
	/// Sorts by X: a TextElement supplies its Offset and a LayoutItem2 its bounds' X, so both kinds
	/// can be sorted together.
	/// </summary>
	private class LineHeightComparer : IComparer {
		public int Compare(object A_0, object A_1) {
			TextElement first = A_0 as TextElement;
			TextElement second = A_1 as TextElement;
			float left = 0f;
			float right = 0f;
			if (first != null) {
				left = first.Offset;
			} else {
				// An argument that is neither type raises ArgumentException.
				LayoutItem2 element = A_0 as LayoutItem2;
				if (element == null) {
					throw new ArgumentException(PdfNamedAction.DecryptString("", 10));
				}
				left = element.Bounds().X;
			}
			if (second != null) {
				right = second.Offset;
			} else {
				LayoutItem2 element2 = A_1 as LayoutItem2;
				if (element2 == null) {
					throw new ArgumentException(PdfNamedAction.DecryptString("", 10));
				}
				right = element2.Bounds().X;
			}
			// Positions that IsNearlyEqual accepts compare as 0, so runs at almost the same X keep
			// no order.
			if (LayoutGeometry.IsNearlyEqual(left, right)) {
				return 0;
			}
			if (left < right) {
				return -1;
			}
			return 1;
		}
	}

	private SizeF size;

	private string text;

	private float offset;

	private SuperscriptStateEnum superscript;

	private float baseline;

	private string fontName;

	private ScaledFont font;

	private FontStyle style;

	private RectangleF area;

	private ArgbColor color;

	private int order;

	public SizeF Size {
		get { return size; }
		set { size = value; }
	}

	internal int Order {
		get { return order; }
		set { order = value; }
	}

	/// <summary>
	/// When A_1 is true the page element's scaled font is kept and the label is measured; when
	/// false, its name, style and scale are kept and the size is the bounds size.
	/// </summary>
	internal TextElement(PageElementSequence A_0, bool A_1, SuperscriptStateEnum A_2) {
		size = SizeF.Empty;
		text = A_0.Label();
		offset = A_0.IsEnabled().X;
		superscript = A_2;
		if (A_1) {
			font = A_0.Font;
		} else {
			fontName = A_0.Caption();
			style = A_0.Style();
			baseline = A_0.Scale();
		}
		area = A_0.Bounds();
		color = A_0.Decoration;
		if (A_1) {
			size = A_0.Font.MeasureText(A_0.Label());
			// A measured width beyond the bounds is replaced by the whole bounds size, height
			// included.
			if (size.Width > area.Size.Width) {
				size = area.Size;
			}
		} else {
			size = area.Size;
		}
	}

	internal bool MatchesObject(object A_0) {
		TextElement textElement = A_0 as TextElement;
		if (textElement == null) {
			return false;
		}
		return IsSameAs(textElement);
	}

	/// <summary>
	/// Compares formatting only: superscript state, font, baseline, font name, style and colour,
	/// while text, offset and area are ignored.
	/// </summary>
	internal bool IsSameAs(TextElement A_0) {
		if (Superscript != A_0.Superscript) {
			return false;
		}
		if (!TextFlow.AreEquivalent(get_Font(), A_0.get_Font())) {
			return false;
		}
		if (Baseline != A_0.Baseline) {
			return false;
		}
		if (get_FontName() != A_0.get_FontName()) {
			return false;
		}
		if (get_Style() != A_0.get_Style()) {
			return false;
		}
		return ArgbColor.Equality(color, A_0.color);
	}

	internal static IComparer CreateComparer() {
		return new LineHeightComparer();
	}

	internal string Text {
		get { return text; }
		set { text = value; }
	}

	internal float Offset {
		get { return offset; }
	}

	internal SuperscriptStateEnum Superscript {
		get { return superscript; }
	}

	internal float Baseline {
		get { return baseline; }
		set { baseline = value; }
	}

	internal string get_FontName() {
		return fontName;
	}

	internal ScaledFont get_Font() {
		return font;
	}

	internal FontStyle get_Style() {
		return style;
	}

	internal RectangleF Area {
		get { return area; }
	}

	internal ArgbColor get_Format() {
		return color;
	}

	/// <summary>
	/// Needs equivalent fonts, then tests the two areas with ContainsWithMargin using this run's
	/// font.
	/// </summary>
	internal bool IsLayoutEqual(TextElement A_0) {
		if (!TextFlow.AreEquivalent(A_0.get_Font(), get_Font())) {
			return false;
		}
		return TextFlow.ContainsWithMargin(A_0.Area, Area, get_Font());
	}

	/// <summary>
	/// A_0 is the previous position and A_2 carries leftover width between calls; the gap Offset -
	/// A_0 is divided by the MeasureWidth unit to count spaces.
	/// </summary>
	internal string WrapText(float A_0, float A_1, ref float A_2) {
		StringBuilder stringBuilder = new StringBuilder();
		float num = Offset - A_0;
		float num2 = MeasureWidth();
		// When both the gap and the gap plus carry exceed 0.6 units, the carry is folded into the
		// gap and reset to 0.
		if (num / num2 > 0.6f && (A_2 + num) / num2 > 0.6f) {
			num += A_2;
			A_2 = 0f;
		}
		double num3 = num / num2;
		int num4 = 0;
		if (num3 > 0.6000000238418579) {
			int num5 = (int)Math.Floor(num3);
			// With a limit A_1, the rounded-up extra space is added only if it still ends before
			// A_1. Example: unit 4 and gap 18.6 give a ratio of 4.65, so 5 spaces with no limit.
			if (A_1 != -1f) {
				if (num3 - num5 > 0.6000000238418579 && num2 * (num5 + 1) + Offset + Size.Width < A_1) {
					num4 = num5 + 1;
				} else {
					num4 = num5;
				}
			} else if (num3 - num5 > 0.6000000238418579) {
				num4 = num5 + 1;
			} else {
				num4 = num5;
			}
			for (int i = 0; i < num4; i++) {
				stringBuilder.Append(' ');
			}
		}
		// The carry takes the difference between the gap and the space width actually emitted. In
		// the example it becomes 0 - (20 - 18.6) = -1.4, and a gap of 2 emits nothing, adding 2.
		if (num > 0f) {
			A_2 = A_2 - (num4 * num2 - num);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Converts the Bold and Italic bits to a System.Drawing style, which is used only when no
	/// scaled font is stored. It then measures a fixed string with that font and returns its width.
	/// </summary>
	internal float MeasureWidth() {
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if ((get_Style() & FontStyle.Bold) == FontStyle.Bold) {
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if ((get_Style() & FontStyle.Italic) == FontStyle.Italic) {
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		ScaledFont scaledFont;
		if (font != null) {
			scaledFont = font;
		} else {
			scaledFont = PdfFontCache.GetInstance().CreateFont(get_FontName(), Baseline, fontStyle);
		}
		SizeF sizeF = scaledFont.MeasureText(PdfNamedAction.DecryptString("", 14));
		return sizeF.Width;
	}
}
