/*
 * Paints the appearance of PDF form-field widgets (labels, images, text boxes, list boxes, check
 * boxes and round glyphs) onto a PdfCanvas, using a FieldAppearance's bounds, brushes, border pen,
 * border style and line width. Several public entry points check their arguments, call
 * DrawBackground to fill the widget by its type and stroke its border, and then lay out and draw
 * their own content. Outlines go through DrawBorderRectangle or DrawEllipseBorder, while the
 * beveled and inset 3D edges go through DrawTopLeftBevel and DrawBottomRightBevel for rectangles,
 * or DrawRadioBevel for circles. The shared static state is a set of stock brushes created on
 * first use, one centered string format and a pen cache, all guarded by a single lock on the pen
 * cache dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class FormFieldPainter
{
	/// <summary>
	/// Stock brushes stay null until the matching property first reads them, and are then reused.
	/// </summary>
	private static PdfBrush whiteBrush;

	private static PdfBrush blackBrush;

	private static PdfBrush silverBrush;

	private static PdfBrush grayBrush;

	/// <summary>
	/// Holds pens keyed by a string formatted from color and width, so each color and width pair
	/// reuses one PdfPen. The dictionary is also the lock object for every lazily created static in
	/// this class.
	/// </summary>
	private static Dictionary<string, PdfPen> penCache = new Dictionary<string, PdfPen>();

	private static PdfStringFormat centerFormat;

	/// <summary>
	/// Takes the lock on penCache so the null check and the assignment happen as one step when
	/// several threads read it at once. The other brush properties follow the same pattern.
	/// </summary>
	private static PdfBrush WhiteBrush
	{
		get
		{
			PdfBrush result;
			lock (FormFieldPainter.penCache)
			{
				if (FormFieldPainter.whiteBrush != null)
				{
					result = FormFieldPainter.whiteBrush;
				}
				else
				{
					FormFieldPainter.whiteBrush = PdfBrushes.White;
					result = FormFieldPainter.whiteBrush;
				}
			}
			return result;
		}
	}

	private static PdfBrush BlackBrush
	{
		get
		{
			PdfBrush result;
			lock (FormFieldPainter.penCache)
			{
				if (FormFieldPainter.blackBrush != null)
				{
					result = FormFieldPainter.blackBrush;
				}
				else
				{
					FormFieldPainter.blackBrush = PdfBrushes.Black;
					result = FormFieldPainter.blackBrush;
				}
			}
			return result;
		}
	}

	private static PdfBrush GrayBrush
	{
		get
		{
			PdfBrush result;
			lock (FormFieldPainter.penCache)
			{
				if (FormFieldPainter.grayBrush != null)
				{
					result = FormFieldPainter.grayBrush;
				}
				else
				{
					FormFieldPainter.grayBrush = PdfBrushes.Gray;
					result = FormFieldPainter.grayBrush;
				}
			}
			return result;
		}
	}

	private static PdfBrush SilverBrush
	{
		get
		{
			PdfBrush result;
			lock (FormFieldPainter.penCache)
			{
				if (FormFieldPainter.silverBrush != null)
				{
					result = FormFieldPainter.silverBrush;
				}
				else
				{
					FormFieldPainter.silverBrush = PdfBrushes.Silver;
					result = FormFieldPainter.silverBrush;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// One center and middle format is created lazily and shared, so any change made to it would
	/// affect every later glyph drawn through CenterFormat.
	/// </summary>
	private static PdfStringFormat CenterFormat
	{
		get
		{
			PdfStringFormat result;
			lock (FormFieldPainter.penCache)
			{
				if (FormFieldPainter.centerFormat != null)
				{
					result = FormFieldPainter.centerFormat;
				}
				else
				{
					FormFieldPainter.centerFormat = new PdfStringFormat(PdfTextAlignment.Center, PdfVerticalAlignment.Middle);
					result = FormFieldPainter.centerFormat;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Paints the background and border, then draws the text across the full widget bounds with the
	/// stroke brush. A_4 is passed through unchecked.
	/// </summary>
	public static void DrawLabel(PdfCanvas A_0, FieldAppearance A_1, string A_2, PdfFontBase A_3, PdfStringFormat A_4)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException("text");
		}
		if (A_3 == null)
		{
			throw new ArgumentNullException("font");
		}
		FormFieldPainter.DrawBackground(A_0, A_1);
		// The rectangle is rebuilt from the location and size of Bounds, so it equals Bounds.
		A_0.DrawString(A_2, A_3, A_1.StrokeBrush(), new RectangleF(new PointF(A_1.Bounds().X, A_1.Bounds().Y), A_1.Bounds().Size), A_4);
	}

	/// <summary>
	/// Fills and borders the widget, then scales the image to the whole bounds, so the image covers
	/// the border area.
	/// </summary>
	public static void DrawImageField(PdfCanvas A_0, FieldAppearance A_1, PdfImage A_2, PdfStringFormat A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException("image");
		}
		FormFieldPainter.DrawBackground(A_0, A_1);
		A_0.DrawImage(A_2, A_1.Bounds());
	}

	public static void DrawFieldAppearance(PdfCanvas A_0, FieldAppearance A_1, string A_2, PdfFontBase A_3, PdfStringFormat A_4)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException("text");
		}
		if (A_3 == null)
		{
			throw new ArgumentNullException("font");
		}
		// This method does its own background instead of calling DrawBackground. The Inset style
		// fills with HighlightBrush, and every other style fills with FillBrush.
		if (A_1.BorderStyle() != PdfBorderStyle.Inset)
		{
			A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
		}
		else
		{
			A_0.DrawRectangle(A_1.HighlightBrush(), A_1.Bounds());
		}
		FormFieldPainter.DrawBorderRectangle(A_0, A_1.Bounds(), A_1.BorderPen(), A_1.BorderStyle(), A_1.LineWidth(), A_1.FillBrush());
		// The text rectangle starts at (LineWidth, LineWidth), not at the X and Y of Bounds, so it
		// is placed relative to the canvas origin. Its size shrinks by one line width in each
		// direction. For example, 100x20 bounds with line width 1 give (1, 1, 99, 19).
		RectangleF rectangleF = new RectangleF(A_1.LineWidth(), A_1.LineWidth(), A_1.Bounds().Size.Width - A_1.LineWidth(), A_1.Bounds().Size.Height - A_1.LineWidth());
		A_0.DrawString(A_2, A_3, A_1.StrokeBrush(), rectangleF, A_4);
		PdfBorderStyle pdfBorderStyle = A_1.BorderStyle();
		// Bevels are painted after the text, so they cover any glyphs that reach into the border
		// band. Styles other than Beveled and Inset still get a top-left edge in the highlight
		// brush.
		if (pdfBorderStyle == PdfBorderStyle.Beveled)
		{
			FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), A_1.HighlightBrush());
			FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.WhiteBrush);
		}
		else if (pdfBorderStyle == PdfBorderStyle.Inset)
		{
			FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.GrayBrush);
			FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.SilverBrush);
		}
		else
		{
			FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), A_1.HighlightBrush());
		}
	}

	public static void DrawAlignedText(PdfCanvas A_0, FieldAppearance A_1, string A_2, PdfFontBase A_3, PdfStringFormat A_4, bool A_5, bool A_6)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException("text");
		}
		if (A_3 == null)
		{
			throw new ArgumentNullException("font");
		}
		FormFieldPainter.DrawBackground(A_0, A_1);
		RectangleF rectangleF = A_1.Bounds();
		if (A_1.BorderStyle() == PdfBorderStyle.Beveled || A_1.BorderStyle() == PdfBorderStyle.Inset)
		{
			// Sets the horizontal text padding. Beveled and Inset shift X by 4 line widths and cut
			// the width by 8, and other styles use 2 and 4. For example, X=10, width=100 and line
			// width 1 with Beveled give X=14 and width 92.
			rectangleF.X = rectangleF.X + 4f * A_1.LineWidth();
			rectangleF.Width = rectangleF.Width - 8f * A_1.LineWidth();
		}
		else
		{
			rectangleF.X = rectangleF.X + 2f * A_1.LineWidth();
			rectangleF.Width = rectangleF.Width - 4f * A_1.LineWidth();
		}
		if (A_5)
		{
			float num2;
			// The line height is the format's LineSpacing when it is set and non-zero, and the
			// font height otherwise.
			if (A_4 != null && A_4.LineSpacing != 0f)
			{
				num2 = A_4.LineSpacing;
			}
			else
			{
				num2 = A_3.Height;
			}
			bool flag = false;
			if (A_4 != null)
			{
				flag = (A_4.SubSuperScript == PdfSubSuperScript.SubScript);
			}
			// num3 and num are two values taken from the font metrics for this format. The
			// vertical offset is the line height minus (font height + num) for subscript text, and
			// the line height minus num3 otherwise.
			float num3 = (float)A_3.Metrics.xqv(A_4);
			float num = (float)A_3.Metrics.xqw(A_4);
			float offset;
			if (flag)
			{
				offset = num2 - (A_3.Height + num);
			}
			else
			{
				offset = num2 - num3;
			}
			// Both branches give the same result when Y is 0, because -(0 - offset) equals offset.
			// The second branch is reached only when X and Y are both 0 after padding.
			if (rectangleF.Location != PointF.Empty)
			{
				rectangleF.Y += offset;
			}
			else
			{
				rectangleF.Y = -(rectangleF.Y - offset);
			}
		}
		bool rotated = false;
		PdfDictionary dictionary = null;
		// The rotation flag is checked only when the canvas has both a layer and a page. It is set
		// when the page dictionary holds one key, or else when the dictionary reached through a
		// second key's indirect reference holds a third key. In that second case dictionary stays
		// non-null, which later skips the rectangle remapping.
		if (A_0.Layer != null && A_0.Page != null)
		{
			if (A_0.Page.Dictionary.ContainsKey2(PdfNamedAction.b("\u2021\u428f\u6191\u4a93\u4495\u6e97", 21)))
			{
				rotated = true;
			}
			else
			{
				dictionary = (A_0.Page.Dictionary.kiu(PdfNamedAction.b("\u2b7d\u2a7f\u21ec", 24)) as IndirectReference).GetInnerObject() as PdfDictionary;
				if (dictionary != null && dictionary.ContainsKey2(PdfNamedAction.b("\u22fd\u23ff\u29c0", 24)))
				{
					rotated = true;
				}
			}
		}
		// Rotated drawing saves the graphics state, remaps the rectangle and moves the origin,
		// then rotates by minus the alignment angle so the text lands over the field. Restore
		// undoes the transforms, and the early return skips the left and right nudge below.
		if (A_1.Alignment() > 0 && rotated)
		{
			PdfGraphicsState state = A_0.Save();
			if (A_1.Alignment() == 90)
			{
				if (dictionary == null)
				{
					// Handles 90 degrees. For example, with page height 800, the rectangle (50,
					// 100, 200, 20) becomes X = 800 - (100 + 20) = 680 and Y = 50, with width and
					// height swapped to 20 and 200.
					float x = rectangleF.X;
					rectangleF.X = A_0.Size.Height - (rectangleF.Y + rectangleF.Height);
					rectangleF.Y = x;
					float height = rectangleF.Height;
					rectangleF.Height = rectangleF.Width;
					rectangleF.Width = height;
					A_0.TranslateTransform(0f, A_0.Size.Height);
				}
			}
			else if (A_1.Alignment() == 180)
			{
				if (dictionary == null)
				{
					// Handles 180 degrees by mirroring the rectangle through both page dimensions.
					// For example, on a 600x800 page, (50, 100, 200, 20) becomes (350, 680, 200,
					// 20).
					rectangleF.X = A_0.Size.Width - (rectangleF.X + rectangleF.Width);
					rectangleF.Y = A_0.Size.Height - (rectangleF.Y + rectangleF.Height);
					A_0.TranslateTransform(A_0.Size.Width, A_0.Size.Height);
				}
			}
			else if (A_1.Alignment() == 270)
			{
				if (dictionary == null)
				{
					// Handles 270 degrees. X takes the old Y, Y becomes the page width minus the
					// old right edge, and width and height swap.
					float x2 = rectangleF.X;
					float y2 = rectangleF.Y;
					rectangleF.X = y2;
					rectangleF.Y = A_0.Size.Width - (x2 + rectangleF.Width);
					float height2 = rectangleF.Height;
					rectangleF.Height = rectangleF.Width;
					rectangleF.Width = height2;
					A_0.TranslateTransform(A_0.Size.Width, 0f);
				}
			}
			A_0.RotateTransform(-A_1.Alignment());
			A_0.DrawString(A_2, A_3, A_1.StrokeBrush(), rectangleF, A_4);
			A_0.Restore(state);
			return;
		}
		// In the unrotated path, left-aligned text moves 1 point right and right-aligned text
		// moves 1.5 points left. Other alignments draw unchanged.
		switch (A_4.Alignment)
		{
		case PdfTextAlignment.Left:
			rectangleF.X += 1f;
			break;
		case PdfTextAlignment.Right:
			rectangleF.X -= 1.5f;
			break;
		}
		A_0.DrawString(A_2, A_3, A_1.StrokeBrush(), rectangleF, A_4);
	}

	/// <summary>
	/// Draws each item on its own row, one font size apart, inside the widget. Indices listed in
	/// A_3 get a highlight bar behind their text.
	/// </summary>
	public static void DrawListItems(PdfCanvas A_0, FieldAppearance A_1, PdfListFieldItemCollection A_2, int[] A_3, PdfFontBase A_4, PdfStringFormat A_5)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException("items");
		}
		if (A_4 == null)
		{
			throw new ArgumentNullException("font");
		}
		FormFieldPainter.DrawBackground(A_0, A_1);
		float highlightX = 0f;
		int i = 0;
		int count = A_2.Count;
		while (i < count)
		{
			PdfListFieldItem pdfListFieldItem = A_2[i];
			PointF empty = PointF.Empty;
			// num is the row spacing unit, equal to the line width but forced to 1.5 for solid
			// borders. num2 is twice that value and serves as the horizontal inset.
			float num = A_1.LineWidth();
			if (A_1.BorderStyle() == PdfBorderStyle.Solid)
			{
				num = 1.5f;
			}
			float num2 = 2f * num;
			bool flag = A_1.BorderStyle() == PdfBorderStyle.Inset || A_1.BorderStyle() == PdfBorderStyle.Beveled;
			// Sets the row origin. Beveled and Inset start at X = 2*num2 and Y = (i+2)*num +
			// size*i, while other styles start at X = num2 and Y = (i+1)*num + size*i. For
			// example, solid with font size 10 and i=2 gives X=3 and Y = 3*1.5 + 20 = 24.5.
			if (flag)
			{
				empty.X = 2f * num2;
				empty.Y = (float)(i + 2) * num + A_4.Size * (float)i;
			}
			else
			{
				empty.X = num2;
				empty.Y = (float)(i + 1) * num + A_4.Size * (float)i;
			}
			PdfBrush brush = A_1.StrokeBrush();
			RectangleF rectangleF = A_1.Bounds();
			float num3 = rectangleF.Width - num2;
			RectangleF rectangleF2 = rectangleF;
			// Clips to the bounds trimmed at the bottom by num2 for 3D styles, or by num
			// otherwise, so rows that run past the field are cut off at the lower border.
			if (flag)
			{
				rectangleF2.Height -= num2;
			}
			else
			{
				rectangleF2.Height -= num;
			}
			A_0.SetClip(rectangleF2, PdfFillMode.Winding);
			bool selected = false;
			// An item counts as selected when any entry of A_3 equals its index. Duplicate indices
			// change nothing, and an empty array selects none.
			foreach (int index in A_3)
			{
				if (index == i)
				{
					selected = true;
				}
			}
			// The highlight bar starts one line width inside the left edge, or two for 3D styles,
			// which also narrow the bar by num2. It is font-height tall and filled with a fixed
			// color, and the item text then switches to a second fixed brush.
			if (selected)
			{
				highlightX = rectangleF.X + num;
				if (flag)
				{
					highlightX += num;
					num3 -= num2;
				}
				brush = new PdfSolidBrush(new PdfRGBColor(255, 153, 193, 218));
				A_0.DrawRectangle(brush, highlightX, empty.Y, num3, A_4.Height);
				brush = new PdfSolidBrush(new PdfRGBColor(255, 0, 0, 0));
			}
			// Shows the item's Text when it is non-null and falls back to Value otherwise.
			string text = pdfListFieldItem.Text != null ? pdfListFieldItem.Text : pdfListFieldItem.Value;
			// The layout width is the usable width minus the row's starting X, so text ends before
			// the right inset.
			RectangleF layoutRectangle = new RectangleF(empty.X, empty.Y, num3 - empty.X, A_4.Height);
			A_0.awwx(text, A_4, null, brush, layoutRectangle, A_5);
			i++;
		}
	}

	public static void DrawCheckField(PdfCanvas A_0, FieldAppearance A_1, string A_2, PdfCheckFieldState A_3)
	{
		// Passes no font, so DrawCheckFieldWithFont sizes a ZapfDingbats font from the bounds
		// height.
		FormFieldPainter.DrawCheckFieldWithFont(A_0, A_1, A_2, A_3, null);
	}

	public static void DrawCheckFieldWithFont(PdfCanvas A_0, FieldAppearance A_1, string A_2, PdfCheckFieldState A_3, PdfFontBase A_4)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException("sign");
		}
		// Normal states fill with FillBrush. Pressed states fill with HighlightBrush, except
		// Beveled and Underline, which keep FillBrush.
		switch (A_3)
		{
		case PdfCheckFieldState.Unchecked:
		case PdfCheckFieldState.Checked:
			A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			break;
		case PdfCheckFieldState.PressedUnchecked:
		case PdfCheckFieldState.PressedChecked:
			if (A_1.BorderStyle() == PdfBorderStyle.Beveled || A_1.BorderStyle() == PdfBorderStyle.Underline)
			{
				A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			}
			else
			{
				A_0.DrawRectangle(A_1.HighlightBrush(), A_1.Bounds());
			}
			break;
		}
		FormFieldPainter.DrawBorderRectangle(A_0, A_1.Bounds(), A_1.BorderPen(), A_1.BorderStyle(), A_1.LineWidth(), A_1.FillBrush());
		PdfBorderStyle pdfBorderStyle = A_1.BorderStyle();
		// Pressed states reverse the Beveled edge brushes (highlight top-left, white
		// bottom-right). Pressed Inset uses black top-left with white bottom-right instead of gray
		// and silver. Other border styles get no bevel in any state.
		if (A_3 == PdfCheckFieldState.PressedChecked || A_3 == PdfCheckFieldState.PressedUnchecked)
		{
			switch (pdfBorderStyle)
			{
			case PdfBorderStyle.Beveled:
				FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), A_1.HighlightBrush());
				FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.WhiteBrush);
				break;
			case PdfBorderStyle.Inset:
				FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.BlackBrush);
				FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.WhiteBrush);
				break;
			}
		}
		else
		{
			switch (pdfBorderStyle)
			{
			case PdfBorderStyle.Beveled:
				FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.WhiteBrush);
				FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), A_1.HighlightBrush());
				break;
			case PdfBorderStyle.Inset:
				FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.GrayBrush);
				FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.SilverBrush);
				break;
			}
		}
		// The sign glyph is drawn only in the two checked states. The default font size is 40% of
		// the bounds height cut to an int, so a height of 20 gives 8 and any height under 2.5
		// gives 0.
		if (A_3 == PdfCheckFieldState.Checked || A_3 == PdfCheckFieldState.PressedChecked)
		{
			if (A_4 == null)
			{
				int fontSize = (int)(A_1.Bounds().Height * 0.4);
				A_4 = new PdfFont(PdfFontFamily.ZapfDingbats, fontSize);
			}
			A_0.DrawString(A_2, A_4, A_1.StrokeBrush(), A_1.Bounds(), FormFieldPainter.CenterFormat);
		}
	}

	/// <summary>
	/// Apart from the argument checks, this method only delegates to DrawBackground, as
	/// InsetWidgetBounds does.
	/// </summary>
	public static void DrawBorder(PdfCanvas A_0, FieldAppearance A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		FormFieldPainter.DrawBackground(A_0, A_1);
	}

	/// <summary>
	/// Round counterpart of DrawCheckFieldWithFont. It fills an ellipse by the same state rules,
	/// strokes an elliptical outline, adds the DrawRadioBevel arcs, then centers the glyph.
	/// </summary>
	public static void DrawCheckGlyph(PdfCanvas A_0, FieldAppearance A_1, string A_2, PdfCheckFieldState A_3)
	{
		switch (A_3)
		{
		case PdfCheckFieldState.Unchecked:
		case PdfCheckFieldState.Checked:
			A_0.DrawEllipse(A_1.FillBrush(), A_1.Bounds());
			break;
		case PdfCheckFieldState.PressedUnchecked:
		case PdfCheckFieldState.PressedChecked:
			if (A_1.BorderStyle() == PdfBorderStyle.Beveled || A_1.BorderStyle() == PdfBorderStyle.Underline)
			{
				A_0.DrawEllipse(A_1.FillBrush(), A_1.Bounds());
			}
			else
			{
				A_0.DrawEllipse(A_1.HighlightBrush(), A_1.Bounds());
			}
			break;
		}
		FormFieldPainter.DrawEllipseBorder(A_0, A_1.Bounds(), A_1.BorderPen(), A_1.LineWidth());
		FormFieldPainter.DrawRadioBevel(A_0, A_1, A_3);
		if (A_3 == PdfCheckFieldState.Checked || A_3 == PdfCheckFieldState.PressedChecked)
		{
			// The glyph size is (height - 4*lineWidth) / 1.5 for 3D styles and (height -
			// 2*lineWidth) / 1.5 otherwise. For example, height 20 and line width 1 with Beveled
			// give about 10.67. Empty bounds force the size to 0.
			float num = 0f;
			PdfBorderStyle pdfBorderStyle = A_1.BorderStyle();
			if (pdfBorderStyle == PdfBorderStyle.Beveled || pdfBorderStyle == PdfBorderStyle.Inset)
			{
				num = (A_1.Bounds().Height - 4f * A_1.LineWidth()) / 1.5f;
			}
			else
			{
				num = (A_1.Bounds().Height - 2f * A_1.LineWidth()) / 1.5f;
			}
			if (A_1.Bounds() == RectangleF.Empty)
			{
				num = 0f;
			}
			PdfFontBase font = new PdfFont(PdfFontFamily.ZapfDingbats, num);
			A_0.DrawString(A_2, font, A_1.StrokeBrush(), A_1.Bounds(), FormFieldPainter.CenterFormat);
		}
	}

	public static void InsetWidgetBounds(PdfCanvas A_0, FieldAppearance A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("graphics");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("field");
		}
		FormFieldPainter.DrawBackground(A_0, A_1);
	}

	private static PdfPen GetPen(PdfRGBColor A_0, float A_1)
	{
		PdfPen pdfPen;
		lock (FormFieldPainter.penCache)
		{
			// The cache key is a formatted string built from the color and the width. Lookup,
			// creation and storing all happen under one lock, so concurrent callers with equal
			// arguments end up sharing the stored pen.
			string key = string.Format(PdfNamedAction.b("\u2e54\u374d\u4c53\u4553\u3c51\u2f4b\u4049\u6c53\u414b\u4841\u384b\u4b53\u4c4b\u4e4b\u514f\u514b\u5451\u2b4c\u504e\u5c4c\u4e54\u4d4e\u6651\u4c65\u2853\u5655", 0), A_0, A_1);
			if (FormFieldPainter.penCache.ContainsKey(key))
			{
				pdfPen = FormFieldPainter.penCache[key];
			}
			else
			{
				pdfPen = null;
			}
			if (pdfPen == null)
			{
				pdfPen = new PdfPen(A_0, A_1);
				FormFieldPainter.penCache[key] = pdfPen;
			}
		}
		return pdfPen;
	}

	private static void DrawBorderRectangle(PdfCanvas A_0, RectangleF A_1, PdfPen A_2, PdfBorderStyle A_3, float A_4, PdfBrush A_5)
	{
		// Draws nothing when there is no pen, when the width is zero or less, or when the pen
		// color is empty.
		if (A_2 != null && A_4 > 0f && !A_2.Color.IsEmpty)
		{
			if (A_3 == PdfBorderStyle.Underline)
			{
				// Underline draws one line half a line width above the bottom edge, so the stroke
				// stays inside the bounds. For example, Y=0, height 20 and width 2 give y=19.
				A_0.DrawLine(A_2, A_1.X, A_1.Y + A_1.Height - A_4 / 2f, A_1.X + A_1.Width, A_1.Y + A_1.Height - A_4 / 2f);
			}
			else
			{
				// The rectangle is inset by half the line width so its stroke sits inside the
				// bounds, and A_5 also fills it. For example, (0, 0, 100, 20) with width 2 becomes
				// (1, 1, 98, 18).
				RectangleF rect = new RectangleF(A_1.X + A_4 / 2f, A_1.Y + A_4 / 2f, A_1.Width - A_4, A_1.Height - A_4);
				A_0.DrawRectangle(A_2, A_5, rect);
			}
		}
	}

	private static void DrawEllipseBorder(PdfCanvas A_0, RectangleF A_1, PdfPen A_2, float A_3)
	{
		// Empty bounds are skipped. Otherwise the same half-width inset keeps the elliptical
		// stroke inside the bounds.
		if (A_1 != RectangleF.Empty)
		{
			RectangleF rect = new RectangleF(A_1.X + A_3 / 2f, A_1.Y + A_3 / 2f, A_1.Width - A_3, A_1.Height - A_3);
			A_0.DrawEllipse(A_2, rect);
		}
	}

	private static void DrawBackground(PdfCanvas A_0, FieldAppearance A_1)
	{
		// Push buttons, check boxes, radio buttons and combo boxes fill with FillBrush. Text
		// fields fill only when IsHidden is true. List boxes stroke their bounds with BorderPen
		// and fill only when hidden. Any other type gets no fill, only the border below.
		switch (A_1.WidgetType())
		{
		case PdfFieldWidgetTypes.PushButton:
			A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			break;
		case PdfFieldWidgetTypes.CheckBox:
			A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			break;
		case PdfFieldWidgetTypes.RadioButton:
			A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			break;
		case PdfFieldWidgetTypes.TextField:
			if (A_1.IsHidden())
			{
				A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			}
			break;
		case PdfFieldWidgetTypes.ListBox:
			A_0.DrawRectangle(A_1.BorderPen(), A_1.Bounds());
			if (A_1.IsHidden())
			{
				A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			}
			break;
		case PdfFieldWidgetTypes.ComboBox:
			A_0.DrawRectangle(A_1.FillBrush(), A_1.Bounds());
			break;
		}
		FormFieldPainter.DrawBorderRectangle(A_0, A_1.Bounds(), A_1.BorderPen(), A_1.BorderStyle(), A_1.LineWidth(), A_1.FillBrush());
		PdfBorderStyle pdfBorderStyle = A_1.BorderStyle();
		// Beveled draws a white top-left edge and a highlight bottom-right edge, and Inset draws
		// gray and silver. Other styles rely on the plain border alone.
		if (pdfBorderStyle == PdfBorderStyle.Beveled)
		{
			FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.WhiteBrush);
			FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), A_1.HighlightBrush());
		}
		else if (pdfBorderStyle == PdfBorderStyle.Inset)
		{
			FormFieldPainter.DrawTopLeftBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.GrayBrush);
			FormFieldPainter.DrawBottomRightBevel(A_0, A_1.Bounds(), A_1.LineWidth(), FormFieldPainter.SilverBrush);
		}
	}

	private static void DrawTopLeftBevel(PdfCanvas A_0, RectangleF A_1, float A_2, PdfBrush A_3)
	{
		// Builds a band between one and two line widths inside the left and top edges. For
		// example, bounds (0, 0, 100, 20) with line width 1 give (1,1), (1,19), (2,18), (2,2),
		// (98,2), (99,1).
		PdfPath pdfPath = new PdfPath();
		PointF[] points = new PointF[]
		{
			new PointF(A_1.X + A_2, A_1.Y + A_2),
			new PointF(A_1.X + A_2, A_1.Bottom - A_2),
			new PointF(A_1.X + 2f * A_2, A_1.Bottom - 2f * A_2),
			new PointF(A_1.X + 2f * A_2, A_1.Y + 2f * A_2),
			new PointF(A_1.Right - 2f * A_2, A_1.Y + 2f * A_2),
			new PointF(A_1.Right - A_2, A_1.Y + A_2)
		};
		pdfPath.AddPolygon(points);
		A_0.DrawPath(A_3, pdfPath);
	}

	private static void DrawBottomRightBevel(PdfCanvas A_0, RectangleF A_1, float A_2, PdfBrush A_3)
	{
		PdfPath pdfPath = new PdfPath();
		// Builds a band along the bottom and right edges. With the same example bounds and line
		// width 1, the points are (1,19), (2,18), (98,18), (98,2), (99,1), (99,19).
		PointF[] points = new PointF[]
		{
			new PointF(A_1.X + A_2, A_1.Bottom - A_2),
			new PointF(A_1.X + 2f * A_2, A_1.Bottom - 2f * A_2),
			new PointF(A_1.Right - 2f * A_2, A_1.Bottom - 2f * A_2),
			new PointF(A_1.Right - 2f * A_2, A_1.Y + 2f * A_2),
			new PointF(A_1.X + A_1.Width - A_2, A_1.Y + A_2),
			new PointF(A_1.Right - A_2, A_1.Bottom - A_2)
		};
		pdfPath.AddPolygon(points);
		A_0.DrawPath(A_3, pdfPath);
	}

	private static void DrawRadioBevel(PdfCanvas A_0, FieldAppearance A_1, PdfCheckFieldState A_2)
	{
		float num = A_1.LineWidth();
		RectangleF rectangleF = A_1.Bounds();
		// The arcs run on a circle inset by 1.5 line widths on every side, so they sit inside the
		// outline drawn by DrawEllipseBorder.
		rectangleF.Inflate(-1.5f * num, -1.5f * num);
		PdfPen pen = null;
		PdfPen penShadow = null;
		// HighlightBrush must be a PdfSolidBrush here, or this cast throws InvalidCastException.
		PdfSolidBrush pdfSolidBrush = (PdfSolidBrush)A_1.HighlightBrush();
		PdfRGBColor color = pdfSolidBrush.Color;
		PdfBorderStyle pdfBorderStyle = A_1.BorderStyle();
		// For Beveled, unpressed states use white for the light arc and the highlight color for
		// the shadow arc, and pressed states swap the two. For Inset, unpressed states use two
		// fixed colors, and pressed states use the same fixed color for both arcs.
		if (pdfBorderStyle == PdfBorderStyle.Beveled)
		{
			switch (A_2)
			{
			case PdfCheckFieldState.Unchecked:
			case PdfCheckFieldState.Checked:
				pen = FormFieldPainter.GetPen(new PdfRGBColor(255, 255, 255), num);
				penShadow = FormFieldPainter.GetPen(color, num);
				break;
			case PdfCheckFieldState.PressedUnchecked:
			case PdfCheckFieldState.PressedChecked:
				pen = FormFieldPainter.GetPen(color, num);
				penShadow = FormFieldPainter.GetPen(new PdfRGBColor(255, 255, 255), num);
				break;
			}
		}
		else if (pdfBorderStyle == PdfBorderStyle.Inset)
		{
			switch (A_2)
			{
			case PdfCheckFieldState.Unchecked:
			case PdfCheckFieldState.Checked:
				pen = FormFieldPainter.GetPen(new PdfRGBColor(255, 128, 128, 128), num);
				penShadow = FormFieldPainter.GetPen(new PdfRGBColor(255, 192, 192, 192), num);
				break;
			case PdfCheckFieldState.PressedUnchecked:
			case PdfCheckFieldState.PressedChecked:
				pen = FormFieldPainter.GetPen(new PdfRGBColor(0, 0, 0), num);
				penShadow = FormFieldPainter.GetPen(new PdfRGBColor(0, 0, 0), num);
				break;
			}
		}
		// Styles other than Beveled and Inset leave both pens null, so no arcs are drawn.
		// Otherwise the light arc sweeps 180 degrees from 135 and the shadow arc sweeps 180
		// degrees from -45.
		if (pen != null && penShadow != null)
		{
			A_0.DrawArc(pen, rectangleF, 135f, 180f);
			A_0.DrawArc(penShadow, rectangleF, -45f, 180f);
		}
	}
}
