/*
 * Decides whether image bytes are JPEG, PNG or TIFF data that this converter accepts. The byte
 * overload first detects the format, then walks the file's own structure to check it. The
 * FileFormat overload only checks the format against the three formats.
 */
using LanvoDex.General.Paper.Base;
using System.IO;

internal class RasterImageConverter : ImageConverterBase
{
	public RasterImageConverter(int code, ConversionSettings settings, LanvoDex.General.Paper.Base.WarningSourceCore warnings) : base(code, settings, warnings)
	{
	}

	internal override bool IsTargetFormat(byte[] data)
	{
		FileFormat fileFormat = ImageFormatDetector.DetectFormat(data);
		switch (fileFormat)
		{
		case FileFormat.Jpeg:
			return RasterImageConverter.IsJpeg(data);
		case FileFormat.Png:
			return RasterImageConverter.IsPng(data);
		case FileFormat.Tiff:
			return RasterImageConverter.IsTiff(data);
		default:
			return false;
		}
	}

	internal override bool IsTargetFormat(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.Jpeg:
		case FileFormat.Png:
		case FileFormat.Tiff:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Skips the first two bytes, then reads big-endian markers. A marker in the excluded group
	/// returns false, a marker in the accepting set returns true, and any other marker has its
	/// segment skipped.
	/// </summary>
	internal static bool IsJpeg(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BigEndianReader2 reader = new BigEndianReader2(memoryStream);
			reader.ReadUInt16();
			ushort num = reader.ReadUInt16();
			while (true)
			{
				// The 65520 mask ignores the marker's low four bits, so one comparison covers
				// sixteen markers. Two of those are exempt from the rejection.
				if ((num & 65520) == 65472 && num != 65476 && num != 65484)
				{
					return false;
				}
				if ((num >= 65504 && num <= 65506) || num == 65517 || num == 65518)
				{
					return true;
				}
				ushort num3 = reader.ReadUInt16();
				// The two length bytes just read count toward the length, so only length - 2 bytes
				// remain to skip.
				memoryStream.Seek((long)(num3 - 2), SeekOrigin.Current);
				num = reader.ReadUInt16();
			}
		}
	}

	internal static bool IsPng(byte[] data)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			BigEndianReader2 reader = new BigEndianReader2(memoryStream);
			// Reading begins at offset 8, past the file signature.
			memoryStream.Position = 8L;
			string fileType = "";
			string text = "";
			// Here result only flags the first chunk, so fileType keeps the first chunk type and
			// text ends as the last type read.
			bool result = true;
			while (memoryStream.Position <= memoryStream.Length - 8L)
			{
				uint num = reader.ReadUInt32();
				string a = new string(reader.ReadCharArray(4));
				if (result)
				{
					fileType = a;
					result = false;
				}
				text = a;
				// A chunk whose data and 4-byte trailer would run past the end stops the walk, but
				// its type still counts as the last one.
				if (memoryStream.Position + (long)((ulong)num) + 4L > memoryStream.Length)
				{
					break;
				}
				memoryStream.Seek((long)((ulong)(num + 4u)), SeekOrigin.Current);
			}
			// The first and last chunk types are compared with strings from
			// PdfNamedAction.DecryptString.
			bool result2 = fileType == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3) && text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 3);
			return result2;
		}
	}

	internal static bool IsTiff(byte[] data)
	{
		// The answer rests entirely on TiffReader.HasValidResolution.
		TiffReader tiffReader = new TiffReader(data);
		return tiffReader.HasValidResolution();
	}
}
