/*
 * Turns hex-encoded picture data into a DocPicture and merges paragraph formatting from one
 * ParagraphFormat into another. CreatePicture decodes the hex and checks PictureTarget. It either
 * passes the bytes to LoadImage or builds a Bitmap from the raw pixel rows, then hands the picture
 * to ApplyPictureLayout. ApplyPictureLayout copies size, scale, position, wrapping and crop from
 * the layout. It reads and then clears the shared isBottomLocked flag, calling ConvertScale while
 * the flag is set. CopyParagraphFormat is independent: it copies only properties the source has
 * set, and its line-spacing step depends on the shared hasPendingFormat flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader : System.IDisposable
{
	private WelriTec.Fields.DocPicture CreatePicture(string hexData)
	{
		WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(document);
		byte[] bytes = HexToBytes(hexData);
		// Only raw bitmaps are assembled pixel by pixel here; any other data goes to LoadImage
		// unchanged.
		if (!PictureTarget.IsBitmap)
		{
			picture.LoadImage(bytes);
		}
		else
		{
			if (PictureTarget.PictureWidth <= 0 || PictureTarget.PictureHeight <= 0)
			{
				throw new ArgumentException("Invalid picture dimensions.");
			}
			int bitsPerPixel = PictureTarget.BitsPerPixel;
			// A 1-bit depth is overridden by the declared row width, using integer division before
			// the multiply: WidthBytes 300 and width 100 give 300/100*8 = 24 bits per pixel.
			if (PictureTarget.WidthBytes > 0 && bitsPerPixel == 1)
			{
				bitsPerPixel = PictureTarget.WidthBytes / PictureTarget.PictureWidth * 8;
			}
			PixelFormat pixelFormat = GetPixelFormat(bitsPerPixel);
			// Pixel rows start after a 40-byte prefix for 24-bit data, or at 1064 for 8-bit data,
			// because the 256 four-byte palette entries read below occupy bytes 40 to 1063.
			int dataOffset = pixelFormat == PixelFormat.Format24bppRgb ? 40 : (pixelFormat == PixelFormat.Format8bppIndexed ? 1064 : 0);
			// Each row is padded to a multiple of 4 bytes, so width 10 at 24 bits gives (240 + 31)
			// / 32 * 4 = 32 bytes. The long arithmetic keeps the size check from overflowing on
			// large images.
			long rowSize = ((long)PictureTarget.PictureWidth * Image.GetPixelFormatSize(pixelFormat) + 31) / 32 * 4;
			// This rejects short or missing data before any copy can read past the end of the
			// array.
			if (bytes == null || dataOffset + rowSize * PictureTarget.PictureHeight > bytes.Length)
			{
				throw new ArgumentException("Picture data is shorter than its declared size.");
			}
			using (Bitmap bitmap = new Bitmap(PictureTarget.PictureWidth, PictureTarget.PictureHeight, pixelFormat))
			{
				int offset = 0;
				if (pixelFormat == PixelFormat.Format24bppRgb)
				{
					offset = 40;
				}
				else if (pixelFormat == PixelFormat.Format8bppIndexed)
				{
					ColorPalette palette = bitmap.Palette;
					for (int index = 0; index < 256; index++)
					{
						// Entry i starts at byte 40 + 4*i and is stored blue, green, red, so the
						// index sum 1 + 39 lands on the entry's first byte.
						int blue = bytes[index * 4 + 1 + 39];
						int green = bytes[index * 4 + 2 + 39];
						int red = bytes[index * 4 + 3 + 39];
						palette.Entries[index] = Color.FromArgb(red, green, blue);
					}
					// Palette returns a copy, so the edited palette must be assigned back to take
					// effect.
					bitmap.Palette = palette;
					offset = 1064;
				}
				Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				BitmapData bitmapData = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
				IntPtr scan0 = bitmapData.Scan0;
				// The stride can be negative for bottom-up bitmaps, so its absolute value is used
				// as the row length.
				int stride = System.Math.Abs(bitmapData.Stride);
				int length = stride * bitmap.Height;
				byte[] pixels = new byte[length];
				if (!PictureTarget.IsBottomUp)
				{
					System.Array.Copy(bytes, offset, pixels, 0, length);
				}
				else
				{
					int height = bitmap.Height;
					for (int row = 0; row < height; row++)
					{
						// Source row r is written to destination row height-1-r, which flips
						// bottom-up data into top-down order.
						System.Array.Copy(bytes, row * stride + offset, pixels, stride * (height - row) - stride, stride);
					}
				}
				System.Runtime.InteropServices.Marshal.Copy(pixels, 0, scan0, length);
				bitmap.UnlockBits(bitmapData);
				pixels = null;
				// The bitmap is disposed when the using block ends, so LoadImage gets it only
				// after the pixels are unlocked.
				picture.LoadImage(bitmap);
			}
		}
		ApplyPictureLayout(picture, PictureTarget);
		bytes = null;
		return picture;
	}

	private void ApplyPictureLayout(IPicture picture, ImageLayout layout)
	{
		// While isBottomLocked is set, a missing size is derived by dividing the pixel size by
		// 35.3.
		if (isBottomLocked)
		{
			if (layout.Width == 0f)
			{
				layout.Width = layout.PictureWidth / 35.3f;
			}
			if (layout.Height == 0f)
			{
				layout.Height = layout.PictureHeight / 35.3f;
			}
		}
		else
		{
			if (layout.Width == 0f)
			{
				// Integer math runs before the cast, so 50 pixels gives 3600/96 = 37, not 37.5.
				layout.Width = (float)(layout.PictureWidth * 72 / 96);
			}
			if (layout.Height == 0f)
			{
				layout.Height = (float)(layout.PictureHeight * 72 / 96);
			}
		}
		if (isBottomLocked)
		{
			layout = ConvertScale(layout);
		}
		// Only positive sizes and scales are applied, so zero or negative values leave the
		// picture's current values in place.
		if (layout.Height > 0f)
		{
			picture.Height = layout.Height;
		}
		if (layout.Width > 0f)
		{
			picture.Width = layout.Width;
		}
		if (layout.HeightScale > 0f)
		{
			picture.HeightScale = layout.HeightScale;
		}
		if (layout.WidthScale > 0f)
		{
			picture.WidthScale = layout.WidthScale;
		}
		picture.HorizontalOrigin = layout.HorizontalOrigin;
		picture.VerticalOrigin = layout.VerticalOrigin;
		picture.HorizontalAlignment = layout.HorizontalAlignment;
		picture.VerticalAlignment = layout.VerticalAlignment;
		picture.TextWrappingStyle = layout.TextWrappingStyle;
		picture.TextWrappingType = layout.TextWrappingType;
		if (layout.VerticalPosition > 0f)
		{
			picture.VerticalPosition = layout.VerticalPosition;
		}
		// HorizontalPosition accepts negative offsets, while VerticalPosition is applied only when
		// positive.
		if (layout.HorizontalPosition != 0f)
		{
			picture.HorizontalPosition = layout.HorizontalPosition;
		}
		picture.IsUnderText = layout.IsUnderText;
		// This runs after TextWrappingStyle is set above, so under-text pictures always end up
		// Behind.
		if (picture.IsUnderText)
		{
			picture.TextWrappingStyle = TextWrappingStyle.Behind;
		}
		if (picture is WelriTec.Fields.DocPicture)
		{
			(picture as WelriTec.Fields.DocPicture).OrderIndex = layout.OrderIndex;
		}
		if (layout.CropBottom != 0f)
		{
			(picture as WelriTec.Fields.DocPicture).CropFromBottom = layout.CropBottom;
		}
		if (layout.CropLeft != 0f)
		{
			(picture as WelriTec.Fields.DocPicture).CropFromLeft = layout.CropLeft;
		}
		if (layout.CropRight != 0f)
		{
			(picture as WelriTec.Fields.DocPicture).CropFromRight = layout.CropRight;
		}
		if (layout.CropTop != 0f)
		{
			(picture as WelriTec.Fields.DocPicture).CropFromTop = layout.CropTop;
		}
		// The flag is cleared here so it affects only the picture currently being laid out.
		isBottomLocked = false;
	}

	/// <summary>
	/// Converts the scaled size to EMU at 914400 per 72 points, back to points at 12700 per point,
	/// then to a percentage of Width. Width 100 with scale 50 gives 50, then 635000 EMU, then 50
	/// points, and 50 again. A zero Width or Height produces infinity or NaN rather than an
	/// exception.
	/// </summary>
	private ImageLayout ConvertScale(ImageLayout layout)
	{
		int emuPerPoint = 12700;
		float scaledWidth = layout.Width * layout.WidthScale / 100f;
		float scaledHeight = layout.Height * layout.HeightScale / 100f;
		float widthEmu = 914400f * scaledWidth / 72f;
		layout.WidthScale = widthEmu / emuPerPoint * 100f / layout.Width;
		float heightEmu = 914400f * scaledHeight / 72f;
		layout.HeightScale = heightEmu / emuPerPoint * 100f / layout.Height;
		return layout;
	}

	private void CopyParagraphFormat(ParagraphFormat source, ParagraphFormat target)
	{
		if (source == null || target == null)
		{
			return;
		}
		// Each property is copied only if the source marks it as set, so values the source has not
		// set leave the target as it is.
		if (source.HasValue(21))
		{
			target.BackColor = source.BackColor;
		}
		if (source.HasValue(8))
		{
			target.BeforeSpacing = source.BeforeSpacing;
		}
		if (source.HasValue(9))
		{
			target.AfterSpacing = source.AfterSpacing;
		}
		if (source.HasValue(31))
		{
			target.IsBidi = source.IsBidi;
		}
		target.Borders.ImportBorders(source.Borders);
		// These boolean flags are only ever turned on, never cleared, so the target keeps any true
		// value it already had.
		if (source.HasValue(22) && source.IsColumnBreakAfter)
		{
			target.IsColumnBreakAfter = true;
		}
		if (source.HasValue(71) && source.IsContextualSpacing)
		{
			target.IsContextualSpacing = true;
		}
		if (source.HasValue(32))
		{
			target.ForeColor = source.ForeColor;
		}
		if (source.HasValue(0))
		{
			target.HorizontalAlignment = source.HorizontalAlignment;
		}
		if (source.HasValue(6) && source.KeepLines)
		{
			target.KeepLines = true;
		}
		if (source.HasValue(10) && source.KeepFollow)
		{
			target.KeepFollow = true;
		}
		if (source.HasValue(2))
		{
			target.LeftIndent = source.LeftIndent;
		}
		if (source.HasValue(3))
		{
			target.RightIndent = source.RightIndent;
		}
		if (source.HasValue(5))
		{
			target.FirstLineIndent = source.FirstLineIndent;
		}
		// The source's bidi flag is copied earlier in this method, so it can enable this block.
		if (target.HasValue(31))
		{
			if (source.HasValue(68))
			{
				target.LeftIndentBi = source.LeftIndentBi;
			}
			if (source.HasValue(69))
			{
				target.RightIndentBi = source.RightIndentBi;
			}
			if (source.HasValue(70))
			{
				target.FirstLineIndentBi = source.FirstLineIndentBi;
			}
		}
		// Line spacing is copied whether or not the source has set it, but only while
		// hasPendingFormat is true.
		if (hasPendingFormat)
		{
			target.LineSpacing = source.LineSpacing;
			target.LineSpacingRule = source.LineSpacingRule;
		}
		// OutlineLevel.Body is never copied, so an outline level already on the target is kept.
		if (source.HasValue(56) && source.OutlineLevel != OutlineLevel.Body)
		{
			target.OutlineLevel = source.OutlineLevel;
		}
		if (source.HasValue(13) && source.PageBreakAfter)
		{
			target.PageBreakAfter = true;
		}
		if (source.HasValue(12) && source.PageBreakBefore)
		{
			target.PageBreakBefore = true;
		}
		if (source.HasValue(55) && source.IsSpacingAfterAuto)
		{
			target.IsSpacingAfterAuto = true;
		}
		if (source.HasValue(54) && source.IsSpacingBeforeAuto)
		{
			target.IsSpacingBeforeAuto = true;
		}
		if (source.HasValue(33))
		{
			target.TextureStyle = source.TextureStyle;
		}
		if (source.HasValue(11))
		{
			target.IsWidowControl = source.IsWidowControl;
		}
		if (source.WrapFrameAround)
		{
			target.WrapFrameAround = true;
		}
		if (source.HasValue(33))
		{
			target.TextureStyle = source.TextureStyle;
		}
		if (source.HasValue(30))
		{
			foreach (Tab tab in source.Tabs)
			{
				// A tab is added only if no tab with the same position, justification and leader
				// exists, so repeated merges add no duplicates.
				if (!target.Tabs.HasTab(tab.Position, tab.Justification, tab.TabLeader))
				{
					target.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
				}
			}
		}
		// Frame settings are always overwritten from the source, even when the source has none
		// set.
		target.IsFrame = source.IsFrame;
		target.FrameAnchorLock = source.FrameAnchorLock;
		target.FrameHeight = source.FrameHeight;
		target.FrameWrapType = source.FrameWrapType;
		target.FrameVerticalPos = source.FrameVerticalPos;
		target.FrameHorizontalDistanceFromText = source.FrameHorizontalDistanceFromText;
		target.FrameHorizontalPos = source.FrameHorizontalPos;
		target.FrameVerticalDistanceFromText = source.FrameVerticalDistanceFromText;
		target.FrameWidth = source.FrameWidth;
		target.FrameX = source.FrameX;
		target.FrameY = source.FrameY;
	}
}
