/*
 * Turns hex-encoded picture data into document content. InsertPicture decides where the data goes:
 * onto the current shape as an attribute, into the pending picture field, or as a new DocPicture
 * appended to the current paragraph. CreatePicture decodes the hex through HexToBytes and, for
 * device bitmaps, builds the pixel buffer by hand before loading it. ApplyPictureOptions then
 * copies size, position, wrapping and crop settings from listState onto the picture. The shared
 * isListPending flag is read while the picture is sized and is cleared on every path out of
 * InsertPicture.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class ListFormatter : IDisposable
{
	#region Methods (5) 

	// Private Methods (5) 

	private void InsertPicture(string hex)
	{
		DocPicture docPicture = null;
		// Deferred or floating pictures only store their bytes, on the shape or in this.picture,
		// and nothing is added to the paragraph.
		if (this.listState.IsDeferred || this.isFloating)
		{
			if (this.isFloating && this.useShapeOnly)
			{
				this.shape.SetShapeAttribute(4111, this.HexToBytes(hex));
			}
			else
			{
				this.picture = new DocPicture(this.document);
				this.picture.LoadImage(this.HexToBytes(hex));
			}
			this.isListPending = false;
			return;
		}
		// A group shape that is still waiting for image bytes, or that follows a pending break,
		// takes the bytes as an attribute instead of getting a separate picture.
		if (this.CurrentParagraph().LastItem != null
			&& this.shape != null
			&& ((this.shape.IsImage && !this.shape.HasImageBytes) || this.hasPendingBreak)
			&& this.CurrentParagraph().LastItem is ShapeGroup)
		{
			this.shape.SetShapeAttribute(4102, this.HexToBytes(hex));
			this.isListPending = false;
			return;
		}
		// isListPending is still set here, and ApplyPictureOptions reads it to choose the unit
		// conversion.
		docPicture = this.CreatePicture(hex);
		// A plain shape placeholder at the end of the paragraph is removed and replaced by the new
		// picture, which keeps the shape's header flag.
		if (this.CurrentParagraph().LastItem != null
			&& this.shape != null
			&& ((this.shape.IsImage && !this.shape.HasImageBytes) || this.hasPendingBreak)
			&& this.CurrentParagraph().LastItem is ShapeObject
			&& !(this.CurrentParagraph().LastItem is ShapeGroup)
			&& this.altText.ToLower() != BookmarkStart.b("n9u8j$", 18))
		{
			docPicture.IsHeaderPicture = this.shape.IsHeaderAutoShape;
			this.CurrentParagraph().Items.RemoveAt(this.CurrentParagraph().Items.Count - 1);
		}
		// In a tab, or when altText matches that string, the picture is kept in this.picture
		// rather than appended.
		if (this.inTab || this.altText.ToLower() == BookmarkStart.b("n9u8j$", 18))
		{
			this.picture = docPicture;
		}
		else
		{
			this.AppendItem(docPicture);
		}
		this.isListPending = false;
	}

	private byte[] HexToBytes(string hex)
	{
		byte[] array = null;
		// All three strings are removed before pairing, so they never count toward the byte
		// length.
		hex = hex.Replace(BookmarkStart.b("\u0013\u0013'\v", 8), string.Empty);
		hex = hex.Replace(BookmarkStart.b("#\u0013\u0013'", 8), string.Empty);
		hex = hex.Replace(BookmarkStart.b(")'\u0013\u0013", 8), string.Empty);
		// An odd trailing digit is dropped, because the length is halved with integer division.
		// Any pair that is not valid hex makes int.Parse throw a FormatException.
		array = new byte[hex.Length / 2];
		int index = 0;
		int position = 0;
		while (index < hex.Length / 2)
		{
			string value = hex.Substring(index * 2, 2);
			int number = int.Parse(value, NumberStyles.HexNumber);
			array[position++] = Convert.ToByte(number);
			index++;
		}
		this.tokenizer.Finished = false;
		return array;
	}

	private DocPicture CreatePicture(string hex)
	{
		DocPicture docPicture = new DocPicture(this.document);
		byte[] data = this.HexToBytes(hex);
		if (this.listState.IsDeviceBitmap)
		{
			int bitsPerPixel = this.listState.BitsPerPixel;
			if (this.listState.WidthBytes > 0 && bitsPerPixel == 1 && this.listState.PixelWidth > 0)
			{
				// Integer division runs first: WidthBytes 300 and PixelWidth 100 give 3 * 8 = 24
				// bits per pixel.
				bitsPerPixel = this.listState.WidthBytes / this.listState.PixelWidth * 8;
			}
			PixelFormat pixelFormat = this.PixelFormatFor(bitsPerPixel);
			Bitmap bitmap = new Bitmap(this.listState.PixelWidth, this.listState.PixelHeight, pixelFormat);
			try
			{
				int offset = 0;
				if (pixelFormat == PixelFormat.Format24bppRgb)
				{
					// The first 40 bytes are skipped before pixel rows begin.
					offset = 40;
				}
				else if (pixelFormat == PixelFormat.Format8bppIndexed)
				{
					ColorPalette palette = bitmap.Palette;
					for (int i = 0; i < 256; i++)
					{
						// Palette entries are 4 bytes each, starting at byte 40 and ordered blue,
						// green, red. Reading stops early if the data is short.
						if (i * 4 + 42 >= data.Length)
						{
							break;
						}
						int blue = data[i * 4 + 40];
						int green = data[i * 4 + 41];
						int red = data[i * 4 + 42];
						palette.Entries[i] = Color.FromArgb(red, green, blue);
					}
					bitmap.Palette = palette;
					// 1064 is 40 + 256 * 4, the point just past a full palette.
					offset = 1064;
				}
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
				IntPtr scan = bitmapData.Scan0;
				// Rows are copied in stride units, and any part of the buffer that the data does
				// not reach stays zero.
				int stride = Math.Abs(bitmapData.Stride);
				int size = stride * bitmap.Height;
				byte[] pixels = new byte[size];
				if (this.listState.IsBottomUp)
				{
					int height = bitmap.Height;
					for (int row = 0; row < height; row++)
					{
						long source = (long)row * stride + offset;
						long available = data.Length - source;
						if (available <= 0)
						{
							break;
						}
						int count = (int)Math.Min(stride, available);
						// Source row r goes to destination row height - 1 - r. With height 3, row
						// 0 lands at offset 2 * stride.
						Array.Copy(data, (int)source, pixels, stride * (height - row) - stride, count);
					}
				}
				else
				{
					int count = Math.Min(size, data.Length - offset);
					if (count > 0)
					{
						Array.Copy(data, offset, pixels, 0, count);
					}
				}
				Marshal.Copy(pixels, 0, scan, size);
				bitmap.UnlockBits(bitmapData);
				docPicture.LoadImage(bitmap);
			}
			finally
			{
				// The bitmap is disposed once it has been loaded, and also if building it throws.
				if (bitmap != null)
				{
					((IDisposable)bitmap).Dispose();
				}
			}
		}
		else
		{
			docPicture.LoadImage(data);
		}
		this.ApplyPictureOptions(docPicture, this.listState);
		return docPicture;
	}

	private void ApplyPictureOptions(IPicture target, PictureOptions options)
	{
		if (this.isListPending)
		{
			if (options.Width == 0f)
			{
				// A pending list picture converts pixels by dividing by 35.3. Other pictures use
				// integer pixel * 72 / 96, so 100 px becomes 75.
				options.Width = options.PixelWidth / 35.3f;
			}
			if (options.Height == 0f)
			{
				options.HeightScale = options.PixelHeight / 35.3f;
			}
		}
		else
		{
			if (options.Width == 0f)
			{
				options.Width = (float)(options.PixelWidth * 72 / 96);
			}
			if (options.Height == 0f)
			{
				options.HeightScale = (float)(options.PixelHeight * 72 / 96);
			}
		}
		if (this.isListPending)
		{
			options = this.NormalizePictureSize(options);
		}
		// Size values are applied only when positive, so zero leaves the target's own value
		// unchanged.
		if (options.Height > 0f)
		{
			target.Height = options.Height;
		}
		if (options.Width > 0f)
		{
			target.Width = options.Width;
		}
		if (options.HeightScale > 0f)
		{
			target.HeightScale = options.HeightScale;
		}
		if (options.WidthScale > 0f)
		{
			target.WidthScale = options.WidthScale;
		}
		target.HorizontalOrigin = options.HorizontalOrigin;
		target.VerticalOrigin = options.VerticalOrigin;
		target.HorizontalAlignment = options.HorizontalAlignment;
		target.VerticalAlignment = options.VerticalAlignment;
		target.TextWrappingStyle = options.TextWrappingStyle;
		target.TextWrappingType = options.TextWrappingType;
		if (options.VerticalPosition != 0f)
		{
			target.VerticalPosition = options.VerticalPosition;
		}
		if (options.HorizontalPosition != 0f)
		{
			target.HorizontalPosition = options.HorizontalPosition;
		}
		target.IsUnderText = options.IsUnderText;
		// This check comes after TextWrappingStyle is copied, so being under the text overrides
		// the copied style.
		if (target.IsUnderText)
		{
			target.TextWrappingStyle = TextWrappingStyle.Behind;
		}
		if (target is DocPicture)
		{
			(target as DocPicture).OrderIndex = options.OrderIndex;
		}
		if (options.CropBottom != 0f)
		{
			(target as DocPicture).CropFromBottom = options.CropBottom;
		}
		if (options.CropLeft != 0f)
		{
			(target as DocPicture).CropFromLeft = options.CropLeft;
		}
		if (options.CropRight != 0f)
		{
			(target as DocPicture).CropFromRight = options.CropRight;
		}
		if (options.CropTop != 0f)
		{
			(target as DocPicture).CropFromTop = options.CropTop;
		}
		this.isListPending = false;
	}

	private PictureOptions NormalizePictureSize(PictureOptions options)
	{
		int emuPerPoint = 12700;
		float width = options.Width * options.WidthScale / 100f;
		float height = options.Height * options.HeightScale / 100f;
		// 914400 units per inch over 72 points per inch gives 12700 per point, so dividing by
		// emuPerPoint turns the value back into points. Each result is that value as a percentage
		// of a base size.
		float widthEmu = 914400f * width / 72f;
		options.Height = widthEmu / emuPerPoint * 100f / options.Width;
		float heightEmu = 914400f * height / 72f;
		options.WidthScale = heightEmu / emuPerPoint * 100f / options.Height;
		return options;
	}

	#endregion Methods 
}
