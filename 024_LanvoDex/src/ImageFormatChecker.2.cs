/*
 * Checks that a byte array really holds a JPEG, PNG or TIFF image, not just its leading signature.
 * The instance method detects the format with ImageFormatHelper.DetectFormat and then runs the
 * matching structural walk. The JPEG and PNG walks read through a MemoryStream that is disposed in
 * a finally block. TIFF is judged by TiffImageInfo.IsDecodable.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class ImageFormatChecker : ImageConverterBase
{
	public ImageFormatChecker(int id, IWarningSink warningSink, WarningSourceCore warningSource)
		: base(id, warningSink, warningSource)
	{
	}

	/// <summary>
	/// Any format other than the three handled ones returns false without further reading.
	/// </summary>
	internal override bool __n5feceb66ffc86f38d952786c(byte[] data)
	{
		switch (ImageFormatHelper.DetectFormat(data))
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

	/// <summary>
	/// Answers purely from the enum value, so no data is read; only Jpeg, Png and Tiff report true.
	/// </summary>
	internal override bool __n5feceb66ffc86f38d952786c(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.Jpeg:
		case FileFormat.Png:
		case FileFormat.Tiff:
			return true;
		default:
			return false;
		}
	}

	internal static bool IsJpeg(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		try
		{
			BinaryInput reader = new BinaryInput(memoryStream);
			// The first 16-bit value is read and discarded before the marker walk starts.
			reader.abrr();
			ushort marker = reader.abrr();
			while (true)
			{
				// Masks off the low four bits; any marker in that group ends the walk as invalid,
				// except the two excluded values.
				if ((marker & 65520) == 65472 && marker != 65476 && marker != 65484)
				{
					return false;
				}
				switch (marker)
				{
				case 65504:
				case 65505:
				case 65506:
				case 65517:
				case 65518:
					return true;
				}
				// The segment length counts its own two bytes, so values below 2 are rejected and
				// the seek skips length minus 2.
				ushort length = reader.abrr();
				if (length < 2)
				{
					return false;
				}
				memoryStream.Seek(length - 2, SeekOrigin.Current);
				marker = reader.abrr();
			}
		}
		finally
		{
			memoryStream?.Dispose();
		}
	}

	internal static bool IsPng(byte[] data)
	{
		int key = 17;
		MemoryStream memoryStream = new MemoryStream(data);
		try
		{
			BinaryInput reader = new BinaryInput(memoryStream);
			// The first 8 bytes are skipped without being checked; chunks are read from there on.
			memoryStream.Position = 8L;
			string firstChunk = "";
			string lastChunk = "";
			bool isFirst = true;
			while (memoryStream.Position <= memoryStream.Length - 8L)
			{
				uint length = reader.abrp();
				string chunkType = new string(reader.abrp(4));
				if (isFirst)
				{
					firstChunk = chunkType;
					isFirst = false;
				}
				lastChunk = chunkType;
				// Stops the walk when the chunk data plus four trailing bytes would run past the
				// end, so a truncated final chunk is still recorded as the last type.
				if (memoryStream.Position + length + 4L > memoryStream.Length)
				{
					break;
				}
				memoryStream.Seek(length + 4u, SeekOrigin.Current);
			}
			// Valid only if both the first and the last chunk type seen match the strings returned
			// by PdfNamedAction.b.
			if (!(firstChunk == PdfNamedAction.b("", key)))
			{
				return false;
			}
			return lastChunk == PdfNamedAction.b("", key);
		}
		finally
		{
			memoryStream?.Dispose();
		}
	}

	internal static bool IsTiff(byte[] data)
	{
		TiffImageInfo tiffImageInfo = new TiffImageInfo(data);
		return tiffImageInfo.IsDecodable();
	}
}
