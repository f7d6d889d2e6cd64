// Written from its callers (ElementWriter's HTML escaping with named entities: AlignNames.gaw[ch - 160] and the escape table
// it hands CharStreamWriter through ICharEscaper.GetCharTable with mask 1): which characters the HTML writer writes as named
// character references. Every character U+00A0..U+00FF has a name (EntityTable), so gaw maps each to its NamedCharCode; gaz
// flags those and the four markup characters '"', '&', '<', '>' with bit 1 (CharStreamWriter sends a flagged character to
// TryEscape).
internal static partial class AlignNames
{
	internal static readonly NamedCharCode[] gaw = BuildLatin1Codes();

	internal static readonly byte[] gaz = BuildEscapeTable();

	private static NamedCharCode[] BuildLatin1Codes()
	{
		NamedCharCode[] codes = new NamedCharCode[96];
		for (int i = 0; i < codes.Length; i++)
		{
			codes[i] = (NamedCharCode)((int)NamedCharCode.FirstLatin1 + i);
		}
		return codes;
	}

	private static byte[] BuildEscapeTable()
	{
		byte[] table = new byte[256];
		table['"'] = 1;
		table['&'] = 1;
		table['<'] = 1;
		table['>'] = 1;
		for (int ch = 160; ch < 256; ch++)
		{
			table[ch] = 1;
		}
		return table;
	}
}
