/*
 * Draws the appearance of PDF form-field widgets onto a PdfCanvas: text, images, list rows, check
 * boxes and round check marks, each over a background fill, a border stroke and, for Beveled and
 * Inset styles, two bevel polygons. Most public methods begin with DrawBackgroundAndBorder and
 * then place their content in the widget's yrz() rectangle, often narrowed by multiples of the
 * yry() width. DrawBorderedText, DrawCheckFieldText and DrawCheckMark paint their own fill instead
 * and choose bevel brushes from the border style and, for the check methods, the pressed state.
 * Shared brushes, one centered string format and a pen cache keyed by color and width are created
 * on first use and reused across calls, all under a lock on the pen cache.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Widget;
using LanvoDex.Fields;

internal class WidgetAppearanceRenderer 
{
		/// <summary>
		/// Cached stock brushes, filled on first request by the getters below and then returned as
		/// the same instance.
		/// </summary>
		private static PdfBrush whiteBrush;

		private static PdfBrush blackBrush;

		private static PdfBrush silverBrush;

		private static PdfBrush grayBrush;

		/// <summary>
		/// Pens reused by GetPen; the dictionary also serves as the single lock object for every
		/// lazily created field in this class.
		/// </summary>
		private static Dictionary<string, PdfPen> penCache = new Dictionary<string, PdfPen>();

		private static PdfStringFormat centerFormat;

		/// <summary>
		/// Same check-then-assign pattern as the other getters: the lock keeps concurrent first
		/// calls from racing on the null test.
		/// </summary>
		private static PdfBrush GetWhiteBrush()
		{
			lock (penCache)
			{
				if (whiteBrush == null)
					whiteBrush = PdfBrushes.White;
			}
			return whiteBrush;
		}

		private static PdfBrush GetBlackBrush()
		{
			lock (penCache)
			{
				if (blackBrush == null)
					blackBrush = PdfBrushes.Black;
			}
			return blackBrush;
		}

		private static PdfBrush GetGrayBrush()
		{
			lock (penCache)
			{
				if(grayBrush == null)
					grayBrush = PdfBrushes.Gray;
			}
			return grayBrush;
		}

		private static PdfBrush GetSilverBrush()
		{
			lock (penCache)
			{
				if(silverBrush == null)
					silverBrush = PdfBrushes.Silver;
			}
			return silverBrush;
		}

		/// <summary>
		/// One shared format centered on both axes, used to put check glyphs in the middle of the
		/// widget.
		/// </summary>
		private static PdfStringFormat GetCenterFormat()
		{
			lock (penCache)
			{
				if (centerFormat == null)
				{
					centerFormat = new PdfStringFormat(
						PdfTextAlignment.Center,
						PdfVerticalAlignment.Middle);
				}
			}
			return centerFormat;
		}

		/// <summary>
		/// Lays text into the full widget rectangle with the caller's format, so alignment comes
		/// only from that format and no border inset is applied.
		/// </summary>
		public static void DrawCenteredText(PdfCanvas canvas, FieldWidget widget, string text, PdfFontBase font, PdfStringFormat format)
		{
			// Null arguments are rejected before anything is drawn; format may be null and is
			// passed through as is.
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 16));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 16));
			}
			if (text == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 16));
			}
			if (font == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 16));
			}
			DrawBackgroundAndBorder(canvas, widget);
			canvas.DrawString(text, font, widget.yrv(), new RectangleF(new PointF(widget.yrz().X, widget.yrz().Y), widget.yrz().Size), format);
		}

		/// <summary>
		/// Draws the background and border, then stretches the image to the whole widget rectangle,
		/// drawing over the border area.
		/// </summary>
		public static void DrawImageField(PdfCanvas canvas, FieldWidget widget, PdfImage image, PdfStringFormat format)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 16));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 16));
			}
			if (image == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 16));
			}
			DrawBackgroundAndBorder(canvas, widget);
			canvas.DrawImage(image, widget.yrz());
		}

		/// <summary>
		/// Unlike the other text methods, this one does its own fill: Inset widgets are filled with
		/// yru(), every other style with yrt().
		/// </summary>
		public static void DrawBorderedText(PdfCanvas canvas, FieldWidget widget, string text, PdfFontBase font, PdfStringFormat format)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 0));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 0));
			}
			if (text == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 0));
			}
			if (font == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 0));
			}
			if (widget.yrw() != PdfBorderStyle.Inset)
			{
				canvas.DrawRectangle(widget.yrt(), widget.yrz());
			}
			else
			{
				canvas.DrawRectangle(widget.yru(), widget.yrz());
			}
			// The border stroke goes over the fill, and the text is drawn before the bevels so the
			// bevel bands paint over any text that reaches the edges.
			DrawRectangleBorder(canvas, widget.yrz(), widget.yrx(), widget.yrw(), widget.yry(), widget.yrt());
			// The layout rectangle starts at (w, w) regardless of the widget's X and Y; with w = 1
			// and a 100×20 widget it is (1, 1, 99, 19).
			canvas.DrawString(text, font, widget.yrv(), new RectangleF(widget.yry(), widget.yry(), widget.yrz().Size.Width - widget.yry(), widget.yrz().Size.Height - widget.yry()), format);
			// Beveled uses yru() at top left and white at bottom right, Inset uses gray over
			// silver, and every other style draws only the top-left band with yru().
			switch (widget.yrw())
			{
			case PdfBorderStyle.Beveled:
				DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), widget.yru());
				DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), GetWhiteBrush());
				break;
			case PdfBorderStyle.Inset:
				DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), GetGrayBrush());
				DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), GetSilverBrush());
				break;
			default:
				DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), widget.yru());
				break;
			}
		}

		/// <summary>
		/// Draws text inside the horizontally inset widget area, optionally shifted down by one
		/// line offset, and rotated by ysa() degrees when the page dictionary check below succeeds.
		/// </summary>
		public static void DrawRotatedText(PdfCanvas canvas, FieldWidget widget, string text, PdfFontBase font, PdfStringFormat format, bool applyLineOffset, bool multiline)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 7));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 7));
			}
			if (text == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 7));
			}
			if (font == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 7));
			}
			DrawBackgroundAndBorder(canvas, widget);
			RectangleF bounds = widget.yrz();
			// Three-dimensional styles lose two bevel bands per side: with width 1, X grows by 4
			// and Width shrinks by 8; other styles grow X by 2 and shrink Width by 4.
			if (widget.yrw() == PdfBorderStyle.Beveled || widget.yrw() == PdfBorderStyle.Inset)
			{
				bounds.X = bounds.X + 4f * widget.yry();
				bounds.Width = bounds.Width - 8f * widget.yry();
			}
			else
			{
				bounds.X = bounds.X + 2f * widget.yry();
				bounds.Width = bounds.Width - 4f * widget.yry();
			}
			if (applyLineOffset)
			{
				// LineSpacing wins when a format sets it to a non-zero value; otherwise the font
				// height is the line height.
				float lineHeight = ((format == null || format.LineSpacing == 0f) ? font.Height : format.LineSpacing);
				bool isSubScript = format != null && format.SubSuperScript == PdfSubSuperScript.SubScript;
				float descent = font.Metrics.wyx(format);
				float subScriptOffset = font.Metrics.wyy(format);
				// For subscript text the offset is lineHeight minus (font.Height plus the wyy
				// value); otherwise it is lineHeight minus the wyx value.
				float offset = (isSubScript ? (lineHeight - (font.Height + subScriptOffset)) : (lineHeight - descent));
				// When the rectangle sits at the origin, Y is 0, so this branch sets Y to the
				// offset itself, the same result as adding it.
				if (bounds.Location != PointF.Empty)
				{
					bounds.Y += offset;
				}
				else
				{
					bounds.Y = 0f - (bounds.Y - offset);
				}
			}
			bool hasKey = false;
			PdfDictionary resources = null;
			// hasKey becomes true when the page dictionary holds the named key directly, or when
			// the entry it names resolves through a PdfReference to a dictionary holding it;
			// resources is set only in the second case.
			if (canvas.Layer != null && canvas.Page != null)
			{
				if (canvas.Page.Dictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("_kqn}", 7)))
				{
					hasKey = true;
				}
				else
				{
					// The entry is cast with as; a value that is not a PdfReference gives null
					// here and the alie call then throws.
					resources = (canvas.Page.Dictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("_kqn}", 7)) as PdfReference).alie() as PdfDictionary;
					if (resources != null && resources.jrx(LanvoDex.Actions.PdfNamedAction.b("_kqn}", 7)))
					{
						hasKey = true;
					}
				}
			}
			// Rotation is applied only for a positive angle with the key found; the canvas state
			// is saved so the transforms end with Restore.
			if (widget.ysa() > 0 && hasKey)
			{
				PdfGraphicsState state = canvas.Save();
				// The coordinate swaps and translations run only when the key was found directly
				// on the page; otherwise only the rotation is applied.
				if (widget.ysa() == 90 && resources == null)
				{
					float x2 = bounds.X;
					// For 90 degrees the rectangle is mapped into the rotated frame: with canvas
					// height 800 and bounds (10, 20, 100, 30) it becomes (750, 10, 30, 100), and
					// the origin moves to the top edge.
					bounds.X = canvas.Size.Height - (bounds.Y + bounds.Height);
					bounds.Y = x2;
					float height = bounds.Height;
					bounds.Height = bounds.Width;
					bounds.Width = height;
					canvas.TranslateTransform(0f, canvas.Size.Height);
				}
				else if (widget.ysa() == 180 && resources == null)
				{
					// For 180 degrees both axes are mirrored against the canvas size and the
					// origin moves to the far corner.
					bounds.X = canvas.Size.Width - (bounds.X + bounds.Width);
					bounds.Y = canvas.Size.Height - (bounds.Y + bounds.Height);
					canvas.TranslateTransform(canvas.Size.Width, canvas.Size.Height);
				}
				else if (widget.ysa() == 270 && resources == null)
				{
					// For 270 degrees X and Y swap with Y mirrored against the canvas width, width
					// and height swap, and the origin moves to the right edge.
					float x = bounds.X;
					float y = bounds.Y;
					bounds.X = y;
					bounds.Y = canvas.Size.Width - (x + bounds.Width);
					float height = bounds.Height;
					bounds.Height = bounds.Width;
					bounds.Width = height;
					canvas.TranslateTransform(canvas.Size.Width, 0f);
				}
				// The angle is negated before rotating; angles other than 90, 180 and 270 get this
				// rotation with no translation or rectangle change.
				canvas.RotateTransform(-widget.ysa());
				canvas.DrawString(text, font, widget.yrv(), bounds, format);
				canvas.Restore(state);
				return;
			}
			// In the unrotated path, left-aligned text moves 1 point right and right-aligned text
			// 1.5 points left; other alignments are left unchanged.
			if (format != null)
			{
				switch (format.Alignment)
				{
				case PdfTextAlignment.Left:
					bounds.X += 1f;
					break;
				case PdfTextAlignment.Right:
					bounds.X -= 1.5f;
					break;
				}
			}
			canvas.DrawString(text, font, widget.yrv(), bounds, format);
		}

		/// <summary>
		/// Draws one row per list item, each font.Size tall plus a border-width gap, highlighting
		/// the rows whose indices appear in selectedIndices.
		/// </summary>
		public static void DrawListItems(PdfCanvas canvas, FieldWidget widget, PdfListFieldItemCollection items, int[] selectedIndices, PdfFontBase font, PdfStringFormat format)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 6));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 6));
			}
			if (items == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 6));
			}
			if (font == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 6));
			}
			DrawBackgroundAndBorder(canvas, widget);
			int i = 0;
			int count = items.Count;
			for (; i < count; i++)
			{
				PdfListFieldItem pdfListFieldItem = items[i];
				PointF location = PointF.Empty;
				// Solid borders always use a width of 1.5 here, whatever yry() holds.
				float borderWidth = widget.yry();
				if (widget.yrw() == PdfBorderStyle.Solid)
				{
					borderWidth = 1.5f;
				}
				float doubleWidth = 2f * borderWidth;
				bool isThreeD = widget.yrw() == PdfBorderStyle.Inset || widget.yrw() == PdfBorderStyle.Beveled;
				// Row Y grows by borderWidth plus font.Size per item: with width 1 and size 12,
				// item 2 sits at 27 for flat styles and 28 for Inset or Beveled.
				if (isThreeD)
				{
					location.X = 2f * doubleWidth;
					location.Y = (i + 2) * borderWidth + font.Size * i;
				}
				else
				{
					location.X = doubleWidth;
					location.Y = (i + 1) * borderWidth + font.Size * i;
				}
				PdfBrush brush = widget.yrv();
				RectangleF bounds = widget.yrz();
				// The width starts as the widget width minus two border widths and is reduced
				// again for highlighted rows in three-dimensional styles.
				float width = bounds.Width - doubleWidth;
				// The clip keeps the widget rectangle but trims its height by two border widths
				// for three-dimensional styles and by one otherwise; it is set again on every
				// pass.
				RectangleF clip = bounds;
				if (isThreeD)
				{
					clip.Height -= doubleWidth;
				}
				else
				{
					clip.Height -= borderWidth;
				}
				canvas.SetClip(clip, PdfFillMode.Winding);
				bool selected = false;
				// Duplicate indices just set the flag again; indices outside the item range never
				// match.
				foreach (int index in selectedIndices)
				{
					if (index == i)
					{
						selected = true;
					}
				}
				// A selected row gets a fixed highlight fill one font height tall, and its text
				// brush is replaced by another fixed solid brush; new brushes are created for each
				// selected row.
				if (selected)
				{
					float x = bounds.X + borderWidth;
					if (isThreeD)
					{
						x += borderWidth;
						width -= doubleWidth;
					}
					brush = new PdfSolidBrush(new PdfRGBColor(255, 153, 193, 218));
					canvas.DrawRectangle(brush, x, location.Y, width, font.Height);
					brush = new PdfSolidBrush(new PdfRGBColor(255, 0, 0, 0));
				}
				// Falls back to the item value when it has no display text.
				string text = ((pdfListFieldItem.Text != null) ? pdfListFieldItem.Text : pdfListFieldItem.Value);
				// The text width subtracts the row's left offset from the available width, so the
				// right edge stays inside the border.
				RectangleF layoutRectangle = new RectangleF(location.X, location.Y, width - location.X, font.Height);
				canvas.cez(text, font, (PdfPen)null, brush, layoutRectangle, format);
			}
		}

		/// <summary>
		/// Passes a null font, so checked states are drawn with a ZapfDingbats font sized from the
		/// widget height.
		/// </summary>
		public static void DrawCheckField(PdfCanvas canvas, FieldWidget widget, string text, PdfCheckFieldState state)
		{
			DrawCheckFieldText(canvas, widget, text, state, null);
		}

		/// <summary>
		/// Paints a check box for one of four states: fill, border stroke, bevels chosen by pressed
		/// state, then the glyph only for Checked and PressedChecked.
		/// </summary>
		public static void DrawCheckFieldText(PdfCanvas canvas, FieldWidget widget, string text, PdfCheckFieldState state, PdfFontBase font)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 8));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 8));
			}
			if (text == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 8));
			}
			// Pressed states fill with yrt() for Beveled and Underline and with yru() otherwise;
			// unpressed states always use yrt().
			switch (state)
			{
			case PdfCheckFieldState.Unchecked:
			case PdfCheckFieldState.Checked:
				canvas.DrawRectangle(widget.yrt(), widget.yrz());
				break;
			case PdfCheckFieldState.PressedUnchecked:
			case PdfCheckFieldState.PressedChecked:
				if (widget.yrw() == PdfBorderStyle.Beveled || widget.yrw() == PdfBorderStyle.Underline)
				{
					canvas.DrawRectangle(widget.yrt(), widget.yrz());
				}
				else
				{
					canvas.DrawRectangle(widget.yru(), widget.yrz());
				}
				break;
			}
			DrawRectangleBorder(canvas, widget.yrz(), widget.yrx(), widget.yrw(), widget.yry(), widget.yrt());
			// Pressed Beveled draws yru() over white and pressed Inset black over white; unpressed
			// Beveled reverses to white over yru() and unpressed Inset uses gray over silver.
			if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
			{
				switch (widget.yrw())
				{
				case PdfBorderStyle.Beveled:
					DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), widget.yru());
					DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), GetWhiteBrush());
					break;
				case PdfBorderStyle.Inset:
					DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), GetBlackBrush());
					DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), GetWhiteBrush());
					break;
				}
			}
			else
			{
				switch (widget.yrw())
				{
				case PdfBorderStyle.Beveled:
					DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), GetWhiteBrush());
					DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), widget.yru());
					break;
				case PdfBorderStyle.Inset:
					DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), GetGrayBrush());
					DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), GetSilverBrush());
					break;
				}
			}
			if (state == PdfCheckFieldState.Checked || state == PdfCheckFieldState.PressedChecked)
			{
				if (font == null)
				{
					// Font size is 40% of the widget height, truncated: a height of 20 gives size
					// 8.
					int size = (int)(widget.yrz().Height * 0.4);
					font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
				}
				canvas.DrawString(text, font, widget.yrv(), widget.yrz(), GetCenterFormat());
			}
		}

		/// <summary>
		/// Draws only the widget background, border and bevels, with no content.
		/// </summary>
		public static void DrawBorder(PdfCanvas canvas, FieldWidget widget)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 2));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 2));
			}
			DrawBackgroundAndBorder(canvas, widget);
		}

		/// <summary>
		/// Radio-style counterpart of DrawCheckFieldText: ellipse fill and stroke, arc bevels, and
		/// a centered glyph for the checked states.
		/// </summary>
		public static void DrawCheckMark(PdfCanvas canvas, FieldWidget widget, string text, PdfCheckFieldState state)
		{
			switch (state)
			{
			case PdfCheckFieldState.Unchecked:
			case PdfCheckFieldState.Checked:
				canvas.DrawEllipse(widget.yrt(), widget.yrz());
				break;
			case PdfCheckFieldState.PressedUnchecked:
			case PdfCheckFieldState.PressedChecked:
				if (widget.yrw() == PdfBorderStyle.Beveled || widget.yrw() == PdfBorderStyle.Underline)
				{
					canvas.DrawEllipse(widget.yrt(), widget.yrz());
				}
				else
				{
					canvas.DrawEllipse(widget.yru(), widget.yrz());
				}
				break;
			}
			// The ellipse stroke is inset by half the border width so it stays inside the widget
			// rectangle.
			DrawEllipseBorder(canvas, widget.yrz(), widget.yrx(), widget.yry());
			DrawRoundBevel(canvas, widget, state);
			if (state == PdfCheckFieldState.Checked || state == PdfCheckFieldState.PressedChecked)
			{
				// The glyph size divides the height left after the border bands by 1.5: height 20
				// with width 1 gives (20 − 4) / 1.5 ≈ 10.67 for Beveled or Inset and 12 otherwise.
				float size;
				if (widget.yrw() == PdfBorderStyle.Beveled || widget.yrw() == PdfBorderStyle.Inset)
				{
					size = (widget.yrz().Height - 4f * widget.yry()) / 1.5f;
				}
				else
				{
					size = (widget.yrz().Height - 2f * widget.yry()) / 1.5f;
				}
				// An empty widget rectangle gives a zero-size font.
				if (widget.yrz() == RectangleF.Empty)
				{
					size = 0f;
				}
				PdfFont font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
				canvas.DrawString(text, font, widget.yrv(), widget.yrz(), GetCenterFormat());
			}
		}

		/// <summary>
		/// Draws the background and border, then works out on a local copy of the rectangle the
		/// same horizontal inset DrawRotatedText uses.
		/// </summary>
		public static void ApplyBorderInset(PdfCanvas canvas, FieldWidget widget)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 15));
			}
			if (widget == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("zÑKvĈ\u0081Ï£Ǩʟǆʚʉỷą", 15));
			}
			DrawBackgroundAndBorder(canvas, widget);
			RectangleF bounds = widget.yrz();
			if (widget.yrw() == PdfBorderStyle.Beveled || widget.yrw() == PdfBorderStyle.Inset)
			{
				bounds.X = bounds.X + 4f * widget.yry();
				bounds.Width = bounds.Width - 8f * widget.yry();
				return;
			}
			bounds.X = bounds.X + 2f * widget.yry();
			bounds.Width = bounds.Width - 4f * widget.yry();
		}

		/// <summary>
		/// Draws nothing when there is no pen, the width is not positive or the pen color is empty.
		/// </summary>
		private static void DrawRectangleBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, PdfBorderStyle style, float width, PdfBrush brush)
		{
			if (pen != null && width > 0f && !pen.Color.IsEmpty)
			{
				// Underline draws only the bottom edge, moved up half the width so the whole
				// stroke lies inside: with Y 0, height 20 and width 2 the line is at 19.
				if (style == PdfBorderStyle.Underline)
				{
					canvas.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - width / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height - width / 2f);
				}
				else
				{
					// The rectangle shrinks by half the width on each side so the centered stroke
					// lies inside the bounds: (0, 0, 100, 20) with width 2 becomes (1, 1, 98, 18).
					RectangleF rect = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
					canvas.DrawRectangle(pen, brush, rect);
				}
			}
		}

		private static void DrawEllipseBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, float width)
		{
			RectangleF rect = bounds;
			// An empty rectangle draws no ellipse stroke.
			if (rect != RectangleF.Empty)
			{
				RectangleF rect2 = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
				canvas.DrawEllipse(pen, rect2);
			}
		}

		/// <summary>
		/// Chooses the background by widget type, then strokes the border and adds bevels for Inset
		/// and Beveled.
		/// </summary>
		private static void DrawBackgroundAndBorder(PdfCanvas canvas, FieldWidget widget)
		{
			switch (widget.ysc())
			{
			case PdfFieldWidgetTypes.PushButton:
				canvas.DrawRectangle(widget.yrt(), widget.yrz());
				break;
			case PdfFieldWidgetTypes.CheckBox:
				canvas.DrawRectangle(widget.yrt(), widget.yrz());
				break;
			case PdfFieldWidgetTypes.RadioButton:
				canvas.DrawRectangle(widget.yrt(), widget.yrz());
				break;
			// List boxes are first filled with the yrx() pen's stroke and then filled with yrt()
			// only when ysb() is true; text fields get a fill only when ysb() is true.
			case PdfFieldWidgetTypes.ListBox:
				canvas.DrawRectangle(widget.yrx(), widget.yrz());
				if (widget.ysb())
				{
					canvas.DrawRectangle(widget.yrt(), widget.yrz());
				}
				break;
			case PdfFieldWidgetTypes.ComboBox:
				canvas.DrawRectangle(widget.yrt(), widget.yrz());
				break;
			case PdfFieldWidgetTypes.TextField:
				if (widget.ysb())
				{
					canvas.DrawRectangle(widget.yrt(), widget.yrz());
				}
				break;
			}
			// The yrt() brush is passed to the border call too, so the bordered rectangle is
			// filled as well as stroked.
			DrawRectangleBorder(canvas, widget.yrz(), widget.yrx(), widget.yrw(), widget.yry(), widget.yrt());
			PdfBorderStyle pdfBorderStyle = widget.yrw();
			// Beveled draws white over yru() here, the unpressed look used by the check-field
			// methods.
			if (pdfBorderStyle == PdfBorderStyle.Inset)
			{
				DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), GetGrayBrush());
				DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), GetSilverBrush());
			}
			else if (pdfBorderStyle == PdfBorderStyle.Beveled)
			{
				DrawTopLeftBevel(canvas, widget.yrz(), widget.yry(), GetWhiteBrush());
				DrawBottomRightBevel(canvas, widget.yrz(), widget.yry(), widget.yru());
			}
		}

		/// <summary>
		/// Fills the band between one and two border widths in from the left and top edges, a
		/// six-point polygon running from the top-left corner down the left side and along the top.
		/// </summary>
		private static void DrawTopLeftBevel(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
		{
			PdfPath pdfPath = new PdfPath();
			PointF[] points = new PointF[6]
			{
				new PointF(bounds.X + width, bounds.Y + width),
				new PointF(bounds.X + width, bounds.Bottom - width),
				new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width),
				new PointF(bounds.X + 2f * width, bounds.Y + 2f * width),
				new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width),
				new PointF(bounds.Right - width, bounds.Y + width)
			};
			pdfPath.AddPolygon(points);
			canvas.DrawPath(brush, pdfPath);
		}

		/// <summary>
		/// Fills the matching band along the bottom and right edges, also between one and two
		/// widths in from the border.
		/// </summary>
		private static void DrawBottomRightBevel(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
		{
			PdfPath pdfPath = new PdfPath();
			PointF[] points = new PointF[6]
			{
				new PointF(bounds.X + width, bounds.Bottom - width),
				new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width),
				new PointF(bounds.Right - 2f * width, bounds.Bottom - 2f * width),
				new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width),
				new PointF(bounds.X + bounds.Width - width, bounds.Y + width),
				new PointF(bounds.Right - width, bounds.Bottom - width)
			};
			pdfPath.AddPolygon(points);
			canvas.DrawPath(brush, pdfPath);
		}

		/// <summary>
		/// Draws the two halves of a circular bevel as arcs on the widget rectangle shrunk by 1.5
		/// border widths per side; with width 2 each side moves in by 3.
		/// </summary>
		private static void DrawRoundBevel(PdfCanvas canvas, FieldWidget widget, PdfCheckFieldState state)
		{
			float num = widget.yry();
			RectangleF rect = widget.yrz();
			rect.Inflate((0f - num) * 1.5f, (0f - num) * 1.5f);
			PdfPen pen = null;
			PdfPen pdfPen = null;
			// The direct cast needs yru() to be a PdfSolidBrush; another brush type throws here.
			PdfSolidBrush pdfSolidBrush = (PdfSolidBrush)widget.yru();
			PdfRGBColor color = pdfSolidBrush.Color;
			// Beveled uses white for the arc starting at 135 degrees and yru() for the one
			// starting at −45 when unpressed, swapped when pressed; Inset uses two fixed colors
			// unpressed and black for both pressed.
			switch (widget.yrw())
			{
			case PdfBorderStyle.Beveled:
				switch (state)
				{
				case PdfCheckFieldState.Unchecked:
				case PdfCheckFieldState.Checked:
					pen = GetPen(new PdfRGBColor(byte.MaxValue, byte.MaxValue, byte.MaxValue), num);
					pdfPen = GetPen(color, num);
					break;
				case PdfCheckFieldState.PressedUnchecked:
				case PdfCheckFieldState.PressedChecked:
					pen = GetPen(color, num);
					pdfPen = GetPen(new PdfRGBColor(byte.MaxValue, byte.MaxValue, byte.MaxValue), num);
					break;
				}
				break;
			case PdfBorderStyle.Inset:
				switch (state)
				{
				case PdfCheckFieldState.Unchecked:
				case PdfCheckFieldState.Checked:
					pen = GetPen(new PdfRGBColor(255, 128, 128, 128), num);
					pdfPen = GetPen(new PdfRGBColor(255, 192, 192, 192), num);
					break;
				case PdfCheckFieldState.PressedUnchecked:
				case PdfCheckFieldState.PressedChecked:
					pen = GetPen(new PdfRGBColor(0, 0, 0), num);
					pdfPen = GetPen(new PdfRGBColor(0, 0, 0), num);
					break;
				}
				break;
			}
			// Other border styles leave both pens null, so no arcs are drawn.
			if (pen != null && pdfPen != null)
			{
				canvas.DrawArc(pen, rect, 135f, 180f);
				canvas.DrawArc(pdfPen, rect, -45f, 180f);
			}
		}

		/// <summary>
		/// Returns one shared pen per color and width, so repeated bevel draws reuse the same
		/// instance instead of creating new pens.
		/// </summary>
		private static PdfPen GetPen(PdfRGBColor color, float width)
		{
			lock (penCache)
			{
				// The key is formatted from the color and width, so two calls with equal values
				// map to the same entry.
				string key = string.Format(LanvoDex.Actions.PdfNamedAction.b("马孹儤歵которым其之⁭Ὧ₯⁥ℼ℡╯Ⅴ↹⇉∷∧–Flate11/20/ࢨ04࣎/200811:09࣐04:00000008800❢기", 14), color, width);
				PdfPen pdfPen;
				if (penCache.ContainsKey(key))
				{
					pdfPen = penCache[key];
				}
				else
				{
					pdfPen = new PdfPen(color, width);
					penCache[key] = pdfPen;
				}
				return pdfPen;
			}
		}
}
