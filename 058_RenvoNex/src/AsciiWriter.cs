// Written from its callers (EncodedWordEncoder, DateHeaderCodec): text as ASCII bytes, whole (cdc) or written into a
// buffer at an offset (cdd).
internal static class AsciiWriter
{
	internal static byte[] cdc(string text)
	{
		return System.Text.Encoding.ASCII.GetBytes(text);
	}

	internal static void cdd(string text, byte[] buffer, int offset)
	{
		System.Text.Encoding.ASCII.GetBytes(text, 0, text.Length, buffer, offset);
	}
}
