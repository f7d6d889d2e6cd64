/*
 * Accepts image bytes only when they are JPEG, PNG or TIFF and their inner structure checks out.
 * Validate(byte[]) detects the format and hands the bytes to the matching check, while
 * Validate(FileFormat) only filters by format.
 */
using System.IO;
using LanvoDex.General.Paper.Base;

internal class ImageFormatDetector : TemplateMethodPattern
{
	public ImageFormatDetector(int captionId, DescriptivePatternDIB warnValidations, WarningSourceCore warningSource)
		: base(captionId, warnValidations, warningSource)
	{
	}

	internal override bool Validate(byte[] data)
	{
		switch (MetafileLoader.DetectFormatFromBytes(data))
		{
		case FileFormat.Jpeg:
			return IsJpeg(data);
		case FileFormat.Png:
			return IsPng(data);
		case FileFormat.Tiff:
			return IsTiff(data);
		default:
			return false;
		}
	}

	internal override bool Validate(FileFormat fileFormat)
	{
		switch (fileFormat)
		{
		case FileFormat.Jpeg:
		case FileFormat.Png:
		case FileFormat.Tiff:
			return true;
		default:
			return false;
		}
	}

	internal static bool IsJpeg(byte[] binary)
	{
		using (MemoryStream memoryStream = new MemoryStream(binary))
		{
			ByteReader2 byteReader = new ByteReader2(memoryStream);
			// Skips the two-byte start-of-image marker.
			byteReader.ReadUInt16();
			ushort marker = byteReader.ReadUInt16();
			while (true)
			{
				// A frame header (0xFFC0–0xFFCF except the table markers 0xFFC4 and 0xFFCC)
				// reached before an accepted application marker fails the check.
				if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC)
				{
					return false;
				}
				switch (marker)
				{
				case 0xFFE0:
				case 0xFFE1:
				case 0xFFE2:
				case 0xFFED:
				case 0xFFEE:
					return true;
				}
				ushort length = byteReader.ReadUInt16();
				// The segment length counts its own two bytes, which were just read, so only
				// length - 2 more are skipped.
				memoryStream.Seek(length - 2, SeekOrigin.Current);
				marker = byteReader.ReadUInt16();
			}
		}
	}

	internal static bool IsPng(byte[] binary)
	{
		using (MemoryStream memoryStream = new MemoryStream(binary))
		{
			ByteReader2 byteReader = new ByteReader2(memoryStream);
			memoryStream.Position = 8L;
			string firstChunk = "";
			string lastChunk = "";
			bool isFirst = true;
			while (memoryStream.Position <= memoryStream.Length - 8)
			{
				uint num = byteReader.ReadUInt32();
				string chunkType = new string(byteReader.ReadChars(4));
				if (isFirst)
				{
					firstChunk = chunkType;
					isFirst = false;
				}
				lastChunk = chunkType;
				if (memoryStream.Position + num + 4 > memoryStream.Length)
				{
					break;
				}
				// Skips the chunk data and its 4-byte CRC. For example, an IHDR of length 13 read
				// from offset 8 moves the position from 16 to 33.
				memoryStream.Seek(num + 4, SeekOrigin.Current);
			}
			if (firstChunk != "IHDR")
			{
				return false;
			}
			return lastChunk == "IEND";
		}
	}

	internal static bool IsTiff(byte[] binary)
	{
		EmfMetafileInfo info = new EmfMetafileInfo(binary);
		return info.IsValid();
	}
}
