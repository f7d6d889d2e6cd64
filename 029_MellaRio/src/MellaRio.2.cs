/*
 * Converts a Bitmap's pixels to and from a raw byte buffer by round-tripping it through an
 * in-memory BMP encoding, and builds a storage path from a workbook's save options. The remaining
 * classes are fixed-size binary records derived from PacketBase: each constructor sets a tag and
 * size and fills a byte array, and setter methods later patch individual bytes or flag bits in
 * that array.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class BitmapPixelCodec
{
	internal static void ExtractPixels(Bitmap bitmap, out byte[] pixels, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		// Steps over the BMP file header and the 40-byte info header; only the file size and pixel
		// data offset are kept, and the position is reset to the pixel offset afterwards.
		binaryReader.ReadBytes(2);
		int fileSize = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		int pixelOffset = binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt16();
		binaryReader.ReadInt16();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		memoryStream.Position = pixelOffset;
		pixels = new byte[fileSize - pixelOffset];
		// The stride counts padding, so the whole pixel area must divide evenly into rows, e.g. 3
		// pixels at 24 bits give 9 bytes padded to 12, so height 2 gives 24 bytes and stride 12.
		stride = pixels.Length / bitmap.Height;
		int i = bitmap.Height - 1;
		while (i >= 0)
		{
			// BMP stores rows bottom-up, so the first row read goes to the last slot, leaving the
			// buffer top-down.
			memoryStream.Read(pixels, i * stride, stride);
			i--;
		}
		memoryStream.Close();
	}

	internal static Bitmap ReplacePixels(Bitmap bitmap, byte[] pixels)
	{
		Bitmap result;
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		int pixelOffset = binaryReader.ReadInt32();
		// The stride comes from the caller's buffer, so it must have the length ExtractPixels
		// produced for the same dimensions and format.
		int stride = pixels.Length / bitmap.Height;
		memoryStream.Position = pixelOffset;
		// Writes rows in reverse to turn the top-down buffer back into BMP's bottom-up order over
		// the existing pixel area.
		for (int i = bitmap.Height - 1; i >= 0; i--)
		{
			memoryStream.Write(pixels, i * stride, stride);
		}
		memoryStream.Position = 0L;
		// The stream is left open because a Bitmap built from a stream needs it for the bitmap's
		// lifetime.
		result = new Bitmap(memoryStream);
		return result;
	}
}

internal class StoragePathBuilder
{
	public StoragePathBuilder(Workbook2 workbook)
	{
		this.Resolver = new SegmentTable2(workbook);
		// BasePath stays null unless save options and their Label are both present.
		if (workbook.SaveOptions() != null)
		{
			ConfigBase options = workbook.SaveOptions();
			if (options.Label != null)
			{
				this.BasePath = options.Label;
				char c = this.BasePath[this.BasePath.Length - 1];
				if (c != '/' && c != '\\')
				{
					this.BasePath += "/";
				}
				// A new GUID is appended each time, so every builder gets a distinct path under
				// the label directory.
				this.BasePath = string.Concat(new object[]
				{
					this.BasePath,
					RecordTableEnumerator.b("", 8),
					Guid.NewGuid()
				});
			}
		}
	}

	internal SegmentTable2 Resolver;

	internal string BasePath;
}

internal class FourByteRecord : PacketBase
{
	internal FourByteRecord()
	{
		// Four zero data bytes.
		base.Tag(89);
		base.Size(4);
		this.data = new byte[4];
	}
}

internal class SheetViewRecord2 : PacketBase
{
	internal SheetViewRecord2(WorkbookContext context)
	{
		base.Tag(61);
		base.Size(18);
		this.data = new byte[18];
		WorkbookOptions2 options = context.rgl().Document();
		// Bytes 0 to 7 hold four ushort twip values; bytes 10 to 13 come from the context, and
		// byte 8 collects flags: bit 0 IsBatch, bit 1 IsLoading, bit 3 HasGridlines, bit 4
		// ShowFormulas, bit 5 ShowHeaders.
		Array.Copy(BitConverter.GetBytes((ushort)options.HeightTwips()), 0, this.data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)options.SpacingTwips()), 0, this.data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)options.OffsetTwips()), 0, this.data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)options.MarginTwips()), 0, this.data, 6, 2);
		this.data[14] = 1;
		this.data[16] = 88;
		this.data[17] = 2;
		Array.Copy(BitConverter.GetBytes((ushort)context.rgt()), 0, this.data, 10, 2);
		Array.Copy(BitConverter.GetBytes((ushort)context.rhw()), 0, this.data, 12, 2);
		Array.Copy(BitConverter.GetBytes((ushort)options.Padding()), 0, this.data, 16, 2);
		if (options.IsBatch())
		{
			this.data[8] |= 1;
		}
		if (options.IsLoading())
		{
			this.data[8] |= 2;
		}
		if (options.ShowHeaders())
		{
			this.data[8] |= 32;
		}
		if (options.ShowFormulas())
		{
			this.data[8] |= 16;
		}
		if (options.HasGridlines())
		{
			this.data[8] |= 8;
		}
	}

	internal void SetFirstVisibleRow(ushort row)
	{
		// Overwrites the same bytes 10 and 11 the constructor filled from rgt().
		Array.Copy(BitConverter.GetBytes(row), 0, this.data, 10, 2);
	}

	/// <summary>
	/// Toggles bit 3 of byte 8, the bit HasGridlines set in the constructor; 247 is the mask that
	/// clears only that bit.
	/// </summary>
	internal void SetPanesFrozen(bool value)
	{
		if (value)
		{
			this.data[8] |= 8;
		}
		else
		{
			this.data[8] &= 247;
		}
	}

	/// <summary>
	/// Toggles bit 4 of byte 8, the bit ShowFormulas set in the constructor.
	/// </summary>
	internal void SetGridlinesShown(bool value)
	{
		if (value)
		{
			this.data[8] |= 16;
			return;
		}
		this.data[8] &= 239;
	}

	internal void SetMagnification(bool value, int magnification)
	{
		if (value)
		{
			this.data[8] |= 32;
		}
		else
		{
			this.data[8] &= 223;
		}
		// Copies only the first two bytes of the int, which are its low 16 bits on a little-endian
		// machine.
		Array.Copy(BitConverter.GetBytes(magnification), 0, this.data, 12, 2);
	}
}

internal class CellFormatRecord : PacketBase
{
	internal CellFormatRecord(Session session)
	{
		base.Tag(4126);
		this.kind = session;
		base.Size(30);
		this.data = new byte[30];
		this.data[26] = 77;
		this.data[24] = 35;
		this.data[0] = 1;
		this.data[2] = 1;
		this.data[3] = 1;
	}

	internal void ApplyFormat(ChartElementFormat format)
	{
		// Bytes 0 and 1 map None, Inside, Outside, Cross to 0 to 3; an unlisted value leaves the
		// byte unchanged.
		RowLayout2 majorMark = format.FillType();
		switch (majorMark)
		{
		case RowLayout2.Cross:
			this.data[0] = 3;
			break;
		case RowLayout2.None:
			this.data[0] = 0;
			break;
		case RowLayout2.Outside:
			this.data[0] = 2;
			break;
		case RowLayout2.Inside:
			this.data[0] = 1;
			break;
		}
		RowLayout2 minorMark = format.LineType();
		switch (minorMark)
		{
		case RowLayout2.Cross:
			this.data[1] = 3;
			break;
		case RowLayout2.Inside:
			this.data[1] = 1;
			break;
		case RowLayout2.None:
			this.data[1] = 0;
			break;
		case RowLayout2.Outside:
			this.data[1] = 2;
			break;
		}
		SaveMode labelPosition = format.Unit();
		switch (labelPosition)
		{
		case SaveMode.High:
			this.data[2] = 2;
			break;
		case SaveMode.Low:
			this.data[2] = 1;
			break;
		case SaveMode.NextToAxis:
			this.data[2] = 3;
			break;
		case SaveMode.None:
			this.data[2] = 0;
			break;
		}
		CellEditor editor = format.GlowOrNull();
		if (editor == null)
		{
			// Without an editor only bytes 0 to 2 change.
			return;
		}
		FontInfo2 font = editor.GetSelected();
		// Width and colour are written only for a non-negative width other than 32767 and 32759
		// with a non-empty colour.
		if (font != null && font.MeasuredWidth() >= 0 && font.MeasuredWidth() != 32767 && font.MeasuredWidth() != 32759 && !ColorHelper.IsEmptyColor(font.Color()))
		{
			Array.Copy(BitConverter.GetBytes((ushort)font.MeasuredWidth()), 0, this.data, 26, 2);
			this.data[3] = 1;
			Color rgb = font.Color();
			this.data[4] = rgb.R;
			Color rgb2 = font.Color();
			this.data[5] = rgb2.G;
			Color rgb3 = font.Color();
			this.data[6] = rgb3.B;
			this.data[24] &= 254;
		}
		if ((editor.aicg() >= -90 && editor.aicg() <= 90) || editor.aicg() == 255)
		{
			if (editor.aicg() >= 0)
			{
				this.data[28] = (byte)editor.aicg();
			}
			else
			{
				// Negative angles are stored offset from 90, so -45 becomes 135; angles outside
				// -90..90 other than 255 leave byte 28 unchanged.
				this.data[28] = (byte)(90 - editor.aicg());
			}
		}
		int angle = editor.aicg();
		// Bits 2 and 3 of byte 24 encode 90 as 8, 255 as 4 and -90 as 12, and are cleared
		// otherwise; bit 5 is cleared in every case except angle 0 with AngleIsAuto true.
		if (angle > 0)
		{
			if (angle == 90)
			{
				this.data[24] |= 8;
				this.data[24] &= 223;
			}
			else if (angle == 255)
			{
				this.data[24] |= 4;
				this.data[24] &= 223;
			}
			else
			{
				this.data[24] &= 243;
				this.data[24] &= 223;
			}
		}
		else if (angle == -90)
		{
			this.data[24] |= 12;
			this.data[24] &= 223;
		}
		else if (angle == 0)
		{
			this.data[24] &= 243;
			if (!editor.AngleIsAuto())
			{
				this.data[24] &= 223;
			}
		}
		else
		{
			this.data[24] &= 243;
			this.data[24] &= 223;
		}
		LockMode readingOrder = editor.Protection();
		if (readingOrder == LockMode.LeftToRight)
		{
			// These only set bits, so a value left from an earlier call stays.
			this.data[25] |= 64;
		}
		else if (readingOrder == LockMode.RightToLeft)
		{
			this.data[25] |= 128;
		}
		CellStyle3 background = editor.Style();
		// Overrides byte 3 written by the font step.
		if (background == CellStyle3.Opaque)
		{
			this.data[24] &= 253;
			this.data[3] = 2;
		}
		else if (background == CellStyle3.Transparent)
		{
			this.data[24] &= 253;
			this.data[3] = 1;
		}
	}
}

internal class PageSetupRecord : PacketBase
{
	internal PageSetupRecord()
	{
		// Size and data are set only by SetPageSetup, so it must be called before the record is
		// written; each call replaces the whole array.
		base.Tag(2135);
	}

	internal void SetPageSetup(bool value, LegendPosition position)
	{
		base.Size(16);
		this.data = new byte[16];
		this.data[0] = 87;
		this.data[1] = 8;
		this.data[4] = (byte)position;
		this.data[12] = 89;
		this.data[13] = 64;
		if (value)
		{
			this.data[14] = 3;
		}
		else
		{
			this.data[14] = 1;
		}
	}
}
