// RtfTextConverter under the names of its two other renderings, TextTransforms (Compress*/ToRtfText/IsJpegFile/
// EncodeBinaryRtf) and TextCodec (Decode*/ToRtfDocument/IsJpegData/EncodeRtfBinary): the same twelve static helpers in the
// same order (HTML/RTF/text conversions over one converter pipeline each, RTF wrapping of HTML, JPEG header check,
// \uN escaping of high bytes). Those two classes stay out of the build with their converter pipelines
// (RenvoNex.Mime.props); their callers reach these members through the aliases in RenamedTypes.Mime.cs.
internal sealed partial class RtfTextConverter
{
	// TextTransforms names
	public static string CompressUnicodeText(string text) { return TransformUnicodeText(text); }
	public static string CompressWithEncoding(string text, System.Text.Encoding encoding) { return TransformText(text, encoding); }
	public static string CompressDefaultText(string text) { return TransformDefaultText(text); }
	public static string CompressWithCodec(string text, System.Text.Encoding encoding) { return TransformTextWithEncoding(text, encoding); }
	public static string ConvertUnicodeToAscii(string text) { return TransformUnicodeToAscii(text); }
	public static string CompressAsciiText(string text) { return TransformAsciiText(text); }
	public static string TryCompressUtf16(string text) { return TryTransformUnicode(text); }
	public static string TryCompressUtf16Text(string text) { return TryTransformUnicodeAlt(text); }
	public static string ToRtfText(string text) { return ToRtf(text); }
	public static bool IsJpegFile(byte[] data) { return IsImageData(data); }
	internal static byte[] EncodeBinaryRtf(byte[] data) { return ToRtfEscapedBytes(data); }

	// TextCodec names
	public static string DecodeUnicode(string text) { return TransformUnicodeText(text); }
	public static string DecodeWithEncoding(string text, System.Text.Encoding encoding) { return TransformText(text, encoding); }
	public static string DecodeDefault(string text) { return TransformDefaultText(text); }
	public static string DecodeWithCodec(string text, System.Text.Encoding encoding) { return TransformTextWithEncoding(text, encoding); }
	public static string DecodeUnicodeToAscii(string text) { return TransformUnicodeToAscii(text); }
	public static string DecodeAsciiText(string text) { return TransformAsciiText(text); }
	public static string DecodeUnicodeSafe(string text) { return TryTransformUnicode(text); }
	public static string DecodeUnicodeFallback(string text) { return TryTransformUnicodeAlt(text); }
	public static string ToRtfDocument(string html) { return ToRtf(html); }
	public static bool IsJpegData(byte[] data) { return IsImageData(data); }
	internal static byte[] EncodeRtfBinary(byte[] data) { return ToRtfEscapedBytes(data); }
}
