// Written from its callers (the docx font-table reader DocxReader.ReadFontEntry ReadFontFile and
// DocxReader.ReadEmbeddedFont): the de-obfuscation of an embedded font part (ECMA-376 Part 1, 17.8.1 Font Embedding): the
// font key GUID, read as 32 hex digits from right to left, gives 16 bytes that are XORed over the first 32 bytes.
using System;

internal static class FontKeyDecoder
{
	internal static void ᜀ(byte[] data, string fontKey)
	{
		if (data == null || string.IsNullOrEmpty(fontKey))
		{
			return;
		}
		string hex = fontKey.Replace("{", string.Empty).Replace("}", string.Empty).Replace("-", string.Empty);
		if (hex.Length != 32)
		{
			return;
		}
		byte[] key = new byte[16];
		for (int i = 0; i < 16; i++)
		{
			key[i] = Convert.ToByte(hex.Substring(30 - i * 2, 2), 16);
		}
		int count = Math.Min(32, data.Length);
		for (int i = 0; i < count; i++)
		{
			data[i] ^= key[i % 16];
		}
	}
}
