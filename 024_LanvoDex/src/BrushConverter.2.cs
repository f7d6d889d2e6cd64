/*
 * Maps text, polygon and ellipse drawing calls that take System.Drawing fonts, brushes and string
 * formats onto a PDF canvas. Each text method checks its arguments, calls ProcessPending, converts
 * the brush, font and format, and asks MeasureTextScale for a horizontal scale factor. It then
 * draws either at an aligned point or inside the layout rectangle, and ends with ResetState2. A
 * scale other than 1 becomes a percentage scaling factor on the PDF format, and the layout width
 * is divided by it. RestoreContainer restores the PDF graphics state saved for a container and
 * re-applies the clip after the container ends.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class BrushConverter : IDisposable
{
	public void DrawText(string s, Font font, Brush brush, RectangleF layoutRectangle)
	{
		if (s == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 2));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 2));
		}
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྫྷྭྲྣྡྣྪྭྫྴྲྠྩྭྜྩྕྰྣ྾ྦྷྣྫྛྩྱྲྰྲྀྀྂྫྛ", 2));
		}
		// Every drawing path below runs between ProcessPending and ResetState2, so a return added
		// between them would skip ResetState2.
		ProcessPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfFontBase pdfFontBase = CreateFont(s, font);
		SizeF outLayoutArea;
		// No format is passed here, and the returned scale is compared exactly with 1 to choose
		// between plain and horizontally scaled drawing.
		float num = MeasureTextScale(s, pdfFontBase, layoutRectangle, out outLayoutArea, null);
		if (num == 1f)
		{
			// A rectangle with zero width and zero height means draw at a point: AlignLocation
			// positions the text from a default format.
			if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
			{
				PointF location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, outLayoutArea, new PdfStringFormat(), 0f);
				if (pdfFontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, location);
				}
				else
				{
					GetCanvas().DrawString(s, pdfFontBase, pdfBrush, location);
				}
			}
			else
			{
				if (layoutRectangle.Height == 0f)
				{
					// A zero height with a nonzero width is replaced by the font's line height, so
					// the rectangle holds at least one line.
					layoutRectangle.Height = font.Height;
				}
				if (pdfFontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, layoutRectangle, (PdfStringFormat)null);
				}
				else
				{
					GetCanvas().DrawString(s, pdfFontBase, pdfBrush, layoutRectangle);
				}
			}
		}
		else
		{
			PdfStringFormat format = new PdfStringFormat();
			// The scale is stored as a percentage, for example 0.8 becomes 80.
			format.HorizontalScalingFactor = num * 100f;
			// The box is widened to compensate, for example width 200 at scale 0.8 becomes 250. A
			// zero width stays zero, so the point-drawing test below still holds.
			layoutRectangle.Width /= num;
			if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f)
			{
				PointF location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, outLayoutArea, format, 0f);
				if (pdfFontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, location, format);
				}
				else
				{
					GetCanvas().DrawString(s, pdfFontBase, pdfBrush, location, format);
				}
			}
			else
			{
				if (layoutRectangle.Height == 0f)
				{
					layoutRectangle.Height = font.Height;
				}
				if (pdfFontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, layoutRectangle, format);
				}
				else
				{
					GetCanvas().DrawString(s, pdfFontBase, pdfBrush, layoutRectangle, format);
				}
			}
		}
		ResetState2();
	}

	public void DrawFormattedText(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat stringFormat)
	{
		if (s == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 9));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 9));
		}
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྫྷྭྲྣྡྣྪྭྫྴྲྠྩྭྜྩྕྰྣ྾ྦྷྣྫྛྩྱྲྰྲྀྀྂྫྛ", 9));
		}
		if (stringFormat == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 9));
		}
		ProcessPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfStringFormat format = ToPdfStringFormat(stringFormat);
		PdfFontBase pdfFontBase = CreateFont(s, font);
		SizeF outLayoutArea = layoutRectangle.Size;
		float num = 1f;
		num = MeasureTextScale(s, pdfFontBase, layoutRectangle, out outLayoutArea, format);
		if (num != 1f)
		{
			if (format == null)
			{
				format = new PdfStringFormat();
			}
			format.HorizontalScalingFactor = num * 100f;
		}
		// Point drawing needs all three flags at once, so the masked value must equal the full
		// combination.
		StringFormatFlags stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		bool drawAtPoint;
		// Any trimming, any horizontal alignment other than Near, or any missing flag forces
		// rectangle drawing. Otherwise only Near line alignment draws at a point.
		if ((stringFormat.FormatFlags & stringFormatFlags) != stringFormatFlags
			|| stringFormat.Trimming != StringTrimming.None
			|| stringFormat.Alignment != StringAlignment.Near)
		{
			drawAtPoint = false;
		}
		else
		{
			drawAtPoint = stringFormat.LineAlignment == StringAlignment.Near;
		}
		// When the box is wider than the measured text and s has more than one character, the
		// slack is spread evenly per character. For example, width 120, text width 100 and 10
		// characters give a character spacing of 2.
		if (layoutRectangle.Width > pdfFontBase.MeasureString(s, format).Width && s.Length > 1)
		{
			char[] arrayForWordSpacing = TextHelper2.WordSeparators;
			TextHelper2.SplitWords(s, arrayForWordSpacing);
			float spacing = 0f;
			SizeF sizeF = pdfFontBase.MeasureString(s, format);
			float width = sizeF.Width;
			float remaining = layoutRectangle.Width - width;
			spacing = remaining / s.Length;
			format.CharacterSpacing = spacing;
		}
		// An empty layout rectangle also takes the point path, whatever the format says.
		if (drawAtPoint || (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f))
		{
			PointF location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, outLayoutArea, format, 0f);
			if (pdfFontBase.IsSimulateBold)
			{
				GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, location.X, location.Y, format);
			}
			else
			{
				GetCanvas().DrawString(s, pdfFontBase, pdfBrush, location, format);
			}
		}
		else
		{
			// The width is undone by the same scale as in DrawText before any zero size is filled
			// in.
			layoutRectangle.Width /= num;
			// Only one zero dimension is filled from the measured text size. If the width was
			// zero, a zero height is left as it is.
			if (layoutRectangle.Width == 0f)
			{
				layoutRectangle.Width = outLayoutArea.Width;
			}
			else if (layoutRectangle.Height == 0f)
			{
				layoutRectangle.Height = outLayoutArea.Height;
			}
			// A negative width draws nothing, though ResetState2 still runs.
			if (layoutRectangle.Width > 0f)
			{
				if (pdfFontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, layoutRectangle, format);
				}
				else
				{
					GetCanvas().DrawString(s, pdfFontBase, pdfBrush, layoutRectangle, format);
				}
			}
		}
		ResetState2();
	}

	public void DrawRotatedText(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat stringFormat, float angle)
	{
		if (s == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 7));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 7));
		}
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྫྷྭྲྣྡྣྪྭྫྴྲྠྩྭྜྩྕྰྣ྾ྦྷྣྫྛྩྱྲྰྲྀྀྂྫྛ", 7));
		}
		if (stringFormat == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 7));
		}
		ProcessPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		PdfStringFormat format = ToPdfStringFormat(stringFormat);
		PdfFontBase pdfFontBase = CreateFont(s, font);
		SizeF outLayoutArea = layoutRectangle.Size;
		float num = 1f;
		num = MeasureTextScale(s, pdfFontBase, layoutRectangle, out outLayoutArea, format);
		if (num != 1f)
		{
			if (format == null)
			{
				format = new PdfStringFormat();
			}
			format.HorizontalScalingFactor = num * 100f;
		}
		StringFormatFlags stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
		bool drawAtPoint;
		if ((stringFormat.FormatFlags & stringFormatFlags) != stringFormatFlags
			|| stringFormat.Trimming != StringTrimming.None
			|| stringFormat.Alignment != StringAlignment.Near)
		{
			drawAtPoint = false;
		}
		else
		{
			drawAtPoint = stringFormat.LineAlignment == StringAlignment.Near;
		}
		// Unlike DrawFormattedText, this needs more than one whitespace-separated part (Split with
		// a null array splits on white space), but the slack is still divided by the full
		// character count.
		if (layoutRectangle.Width > pdfFontBase.MeasureString(s, format).Width && s.Split((char[])null).Length > 1)
		{
			char[] arrayForWordSpacing = TextHelper2.WordSeparators;
			TextHelper2.SplitWords(s, arrayForWordSpacing);
			float spacing = 0f;
			SizeF sizeF = pdfFontBase.MeasureString(s, format);
			float width = sizeF.Width;
			float remaining = layoutRectangle.Width - width;
			spacing = remaining / s.Length;
			format.CharacterSpacing = spacing;
		}
		if (drawAtPoint || (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f))
		{
			PointF location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, outLayoutArea, format, 0f);
			if (IsRightToLeftSuppressed())
			{
				format.RightToLeft = false;
			}
			// Save and Restore bracket the translate and rotate, so the rotation stays local to
			// this string. The text is drawn at the origin of the moved coordinate space.
			GetCanvas().Save();
			GetCanvas().TranslateTransform(location.X, location.Y);
			GetCanvas().RotateTransform(angle);
			if (pdfFontBase.IsSimulateBold)
			{
				GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, PointF.Empty);
			}
			else
			{
				GetCanvas().DrawString(s, pdfFontBase, pdfBrush, PointF.Empty);
			}
			GetCanvas().Restore();
		}
		else
		{
			layoutRectangle.Width /= num;
			if (layoutRectangle.Width == 0f)
			{
				layoutRectangle.Width = outLayoutArea.Width;
			}
			else if (layoutRectangle.Height == 0f)
			{
				layoutRectangle.Height = outLayoutArea.Height;
			}
			// The angle is passed on so that AlignLocation skips the Middle vertical offset at
			// exactly -90 degrees.
			PointF location = AlignLocation(layoutRectangle.Location, layoutRectangle.Size, outLayoutArea, format, angle);
			// Only angles below -180 are shifted by 180, for example -270 becomes -90. Angles from
			// -180 upward are used unchanged.
			if (angle < 0f && -angle > 180f)
			{
				angle = 180f + angle;
			}
			if (layoutRectangle.Width > 0f)
			{
				GetCanvas().Save();
				GetCanvas().TranslateTransform(location.X, location.Y);
				GetCanvas().RotateTransform(angle);
				if (pdfFontBase.IsSimulateBold)
				{
					GetCanvas().DrawString(s, pdfFontBase, CreatePdfPen(pdfBrush, pdfFontBase.Size), pdfBrush, PointF.Empty);
				}
				else
				{
					GetCanvas().DrawString(s, pdfFontBase, pdfBrush, PointF.Empty);
				}
				GetCanvas().Restore();
			}
		}
		ResetState2();
	}

	/// <summary>
	/// Offsets a location inside a layout box. Center adds half the box width without regard to the
	/// text width. Right and Bottom add only the slack when the box is larger than the text, for
	/// example box width 200 and text width 150 add 50. Middle adds half the box height except at
	/// angle -90. Other alignments leave the location as given.
	/// </summary>
	private PointF AlignLocation(PointF location, SizeF layoutSize, SizeF textSize, PdfStringFormat format, float angle)
	{
		PointF result = location;
		switch (format.Alignment)
		{
		case PdfTextAlignment.Center:
			result.X += layoutSize.Width / 2f;
			break;
		case PdfTextAlignment.Right:
			if (layoutSize.Width > textSize.Width)
			{
				result.X += layoutSize.Width - textSize.Width;
			}
			break;
		}
		switch (format.LineAlignment)
		{
		case PdfVerticalAlignment.Middle:
			if (angle != -90f)
			{
				result.Y += layoutSize.Height / 2f;
			}
			break;
		case PdfVerticalAlignment.Bottom:
			if (layoutSize.Height > textSize.Height)
			{
				result.Y += layoutSize.Height - textSize.Height;
			}
			break;
		}
		return result;
	}

	public void RestoreContainer(GraphicsContainer container)
	{
		if (container == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 10));
		}
		GetCanvas().WriteComment(PdfNamedAction.DecryptString("ྯྰྴྥྡྣྫྛྡྩྭྜྰྡྫ", 10));
		// The saved state is looked up by container. If the entry is not a PdfGraphicsState, the
		// canvas is not restored, but the container is still ended and the flags are still set.
		PdfGraphicsState pdfGraphicsState = savedStates[container] as PdfGraphicsState;
		if (pdfGraphicsState != null)
		{
			GetCanvas().Restore(pdfGraphicsState);
		}
		GetGraphics().EndContainer(container);
		clipChanged = true;
		graphicsDirty = true;
		isContainerClosed = true;
		// The clip is read after EndContainer, so the PDF clip is intersected with the region the
		// restored GDI+ state reports.
		IntersectClipRegion(GetClip());
	}

	/// <summary>
	/// Converts the brush and hands the points straight to the canvas polygon fill, without calling
	/// ProcessPending or ResetState2.
	/// </summary>
	public void DrawPolygon2(Brush brush, PointF[] points, FillMode fillMode, float tension)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྯྯྪྗྰྯྲྩྨྷྭྩྩྰྸྱྰྛྠྰྫྭྑྡྪྯྱྙྡྨྛྷྭྩྩྰྸྱྰྛ", 17));
		}
		PdfBrush pdfBrush = ToPdfBrush(brush);
		GetCanvas().DrawPolygon(pdfBrush, points);
	}

	public void DrawEllipse2(Brush brush, RectangleF rect)
	{
		if (brush == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ྫྷྭྲྣྡྣྪྭྫྴྲྠྩྭྜྩྕྰྣ྾ྦྷྣྫྛྩྱྲྰྲྀྀྂྫྛ", 9));
		}
		// Unlike DrawPolygon2, the ellipse fill is bracketed by ProcessPending and ResetState2, as
		// the text methods are.
		ProcessPending();
		PdfBrush pdfBrush = ToPdfBrush(brush);
		GetCanvas().DrawEllipse(pdfBrush, rect);
		ResetState2();
	}
}
