// Written from its caller (TextEncodingWriter.EncodeChars, the RTF text writer; CharTable2 there = CharCodes, its
// hcu/hcy = hca/hce here by the two renderings' letter offset): the escape table for the chars below 256 and the
// two lowercase hex digits of a \'hh escape. Only the writer's own branches decide the entries: zero = copied as one
// byte (printable ASCII); non-zero = escaped: the controls and DEL, '"' and '\' (doubled again in its Escape mode),
// '{' '}', and 0x80..0xFF (NBSP as a space, the rest as \'hh, the Windows-1252 byte of a Latin-1 char).
internal static partial class CharCodes
{
	internal static readonly byte[] hca = BuildEscapeTable();

	private static byte[] BuildEscapeTable()
	{
		byte[] table = new byte[256];
		for (int ch = 0; ch < table.Length; ch++)
		{
			if (ch < 0x20 || ch >= 0x7F || ch == '"' || ch == '\\' || ch == '{' || ch == '}')
			{
				table[ch] = 1;
			}
		}
		return table;
	}

	/// <summary>Puts the two lowercase hex digits of the char's low byte at buffer[position] and buffer[position + 1].</summary>
	internal static void hce(char ch, byte[] buffer, int position)
	{
		const string digits = "0123456789abcdef";
		buffer[position] = (byte)digits[(ch >> 4) & 0xF];
		buffer[position + 1] = (byte)digits[ch & 0xF];
	}
}
