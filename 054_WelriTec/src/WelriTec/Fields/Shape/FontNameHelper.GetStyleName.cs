// Written from its callers: the style part of an embedded font's key as DocumentPaginator.RenderPages registers it, named as
// FontResolver.28.3's style keys (Bold, Italic, Bold_Italic; none for regular); the CRC maker ByteBlock and the shape value formatters call.
using WelriTec.Documents;

internal static partial class FontNameHelper
{
	internal static string GetStyleName(EmbeddedFontStyle style)
	{
		switch (style)
		{
		case EmbeddedFontStyle.Bold:
			return "Bold";
		case EmbeddedFontStyle.Italic:
			return "Italic";
		case EmbeddedFontStyle.BoldItalic:
			return "Bold_Italic";
		default:
			return string.Empty;
		}
	}
}

namespace WelriTec.Fields.Shape
{
	// The CRC of a byte array (ByteBlock's hash, the shape formula names' keys): the CRC-32 of the built Crc32Calculator.
	internal class CrcMaker
	{
		internal int MakeCRC(byte[] data)
		{
			Crc32Calculator calculator = new Crc32Calculator();
			calculator.Update(data, 0, data.Length);
			return calculator.Checksum;
		}
	}
}
