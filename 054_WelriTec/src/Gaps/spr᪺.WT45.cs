// Written from its twins: the run-drawing helpers of the renderer spr᪺ that its other rendering spr᪼ holds (WelriTec/Fields/Shapes/spr___.cs MovePoint/GetVertDirPosition/GetPDFInitialPoint, BookmarkStart.cs System.Drawing.Font measuring), WT45 S21.
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Rendering;

internal partial class spr᪺
{
	// Only 90 and 270 remap the point; every other angle returns it as given.
	private PointF MovePoint(PointF tempPoint, float width, int tempDirection)
	{
		switch (tempDirection)
		{
			case 90:
				return new PointF(tempPoint.Y, width - tempPoint.X);
			case 270:
				return new PointF(width - tempPoint.Y, tempPoint.X);
		}
		return tempPoint;
	}

	// The text and text-flow angles of a text frame's direction; other directions leave both as the caller set them.
	private void GetVertDirPosition(TextFrameDrawingInfo graphicsHelper, ref float textRotation, ref float txRot)
	{
		switch (graphicsHelper.TextDirection)
		{
			case DrawingTextDirection.Horizontal:
				textRotation = 0f;
				txRot = 0f;
				break;
			case DrawingTextDirection.HorizontalEastAsiaRotation:
				textRotation = 270f;
				txRot = 0f;
				break;
			case DrawingTextDirection.Vertical:
				textRotation = 0f;
				txRot = 90f;
				break;
			case DrawingTextDirection.TopToBottom:
				textRotation = 90f;
				txRot = 90f;
				break;
			case DrawingTextDirection.BottomToTop:
				textRotation = 270f;
				txRot = 270f;
				break;
		}
	}

	// The drawing location of a character in a rotated text frame, relative to the frame's corner, moved by the frame's margins and alignment.
	private PointF GetPDFInitialPoint(TextFrameDrawingInfo graphicsHelper, float tempWidth, float tempHeight)
	{
		float marginTop = 0f;
		float marginLeft = 0f;
		if (!graphicsHelper.Paddings.IsEmpty)
		{
			marginTop = graphicsHelper.Paddings.Top;
			marginLeft = graphicsHelper.Paddings.Left;
		}
		PointF tempPoint = new PointF(tempWidth, tempHeight);
		RectangleF bounds = graphicsHelper.Bounds;
		if (bounds.IsEmpty)
		{
			return tempPoint;
		}
		DrawingTextDirection textDirection = graphicsHelper.TextDirection;
		if (textDirection != DrawingTextDirection.Vertical && textDirection != DrawingTextDirection.TopToBottom && textDirection != DrawingTextDirection.BottomToTop)
		{
			return tempPoint;
		}
		var HA = graphicsHelper.HorizontalAlignment;
		if (HA != HorizontalAlignment.Left && HA != HorizontalAlignment.Center && HA != HorizontalAlignment.Right && HA != HorizontalAlignment.Justify)
		{
			return tempPoint;
		}
		float difference = Math.Abs(bounds.Width - bounds.Height);
		bool isWide = bounds.Width > bounds.Height;
		switch (graphicsHelper.VerticalAlignment)
		{
			case VerticalAlignment.Top:
				tempPoint.X = tempWidth - bounds.X;
				tempPoint.Y = tempHeight - bounds.Y;
				if (HA == HorizontalAlignment.Left)
				{
					tempPoint.X = tempWidth - bounds.X + marginLeft;
					tempPoint.Y = tempHeight - bounds.Y + marginTop;
				}
				break;
			case VerticalAlignment.Middle:
				tempPoint.X = tempWidth - bounds.X;
				if (HA == HorizontalAlignment.Left)
				{
					tempPoint.X = tempWidth - bounds.X + marginLeft;
				}
				tempPoint.Y = isWide ? tempHeight - bounds.Y + difference / 2f : tempHeight - bounds.Y - difference / 2f;
				break;
			case VerticalAlignment.Bottom:
				tempPoint.X = tempWidth - bounds.X;
				tempPoint.Y = isWide ? tempHeight - bounds.Y + difference : tempHeight - bounds.Y - difference;
				break;
		}
		return tempPoint;
	}

	// The size of a text in a GDI+ font, measured on one unbounded line; texts longer than 20000 characters are measured in slices.
	private SizeF ᜀ(string text, Font font, StringFormat format)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		text = text.Replace('\u001E'.ToString(), BookmarkStart.b("∎", 8));
		text = text.Replace('\u00AD'.ToString(), BookmarkStart.b("∎", 8));
		bool ownsFormat = false;
		if (format == null)
		{
			ownsFormat = true;
			format = ᜀ();
		}
		const int chunkLength = 20000;
		RectangleF total = default(RectangleF);
		Region[] regions = null;
		int start = 0;
		while (start < text.Length)
		{
			string chunk = text.Substring(start, Math.Min(chunkLength, text.Length - start));
			format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, chunk.Length) });
			if (regions != null)
			{
				regions[0].Dispose();
			}
			regions = ᜐ().MeasureCharacterRanges(chunk, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
			RectangleF chunkBounds = regions[0].GetBounds(ᜐ());
			if (start + chunk.Length < text.Length && t.ᜀ((double)chunkBounds.Height, (double)font.Size, 0.005) == 0)
			{
				chunkBounds.Height = (float)ᜅ(font);
			}
			float height = chunkBounds.Height > total.Height ? chunkBounds.Height : total.Height;
			total = new RectangleF(total.Location, new SizeF(total.Width + chunkBounds.Width + 2f * chunkBounds.X, height));
			start += chunk.Length;
		}
		if (t.ᜀ((double)total.Height, (double)font.Size, 0.005) == 0)
		{
			total.Height = (float)ᜅ(font);
		}
		if (regions != null)
		{
			regions[0].Dispose();
		}
		if (ownsFormat)
		{
			format.Dispose();
		}
		return total.Size;
	}

	// Scale stretches only the width and is skipped when it is 1 or not positive.
	internal SizeF ᜀ(string text, Font font, StringFormat format, float scale)
	{
		SizeF result = ᜁ(text, font, format);
		if (scale != 1f && scale > 0f)
		{
			result = new SizeF(result.Width * scale, result.Height);
		}
		return result;
	}

	// With perCharacter set each character is measured alone, lower-case letters and spaces in capitals of the small-capitals font, and the widths summed.
	internal SizeF ᜀ(string text, Font font, StringFormat format, bool perCharacter)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		text = text.Replace('\u001E'.ToString(), BookmarkStart.b("␈", 2));
		if (!perCharacter)
		{
			return ᜀ(text, font, format);
		}
		SizeF result = new SizeF(0f, ᜁ(BookmarkStart.b("⤈", 2), font, format).Height);
		foreach (char ch in text)
		{
			string charText = ch.ToString();
			Font charFont = font;
			if (char.IsLower(ch) || ch == ' ' || ch == '\u00A0')
			{
				charText = charText.ToUpper();
				charFont = ᜆ(font);
			}
			SizeF charSize = ᜀ(charText, charFont, format);
			result = new SizeF(result.Width + charSize.Width, charSize.Height > result.Height ? charSize.Height : result.Height);
		}
		return result;
	}
}
