// Written from its callers (EncodedWordEncoder): whether a byte starts a two-byte character in a double-byte code
// page, so an encoded word is not cut inside a character. Shift-JIS (932, Mac Japanese 10001): 0x81-0x9F and 0xE0-0xFC;
// GBK (936), Korean (949) and Big5 (950): 0x81-0xFE; any other code page has no lead bytes.
internal static class CharsetTable
{
	internal static bool tkg(int codePage, byte value)
	{
		switch (codePage)
		{
			case 932:
			case 10001:
				return (value >= 0x81 && value <= 0x9F) || (value >= 0xE0 && value <= 0xFC);
			case 936:
			case 949:
			case 950:
				return value >= 0x81 && value <= 0xFE;
			default:
				return false;
		}
	}
}
