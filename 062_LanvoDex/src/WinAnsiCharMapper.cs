/*
 * Passes one shared code table to the base mapper. Every instance receives the same static
 * hashtable, not a copy.
 */
using System.Collections;

internal class WinAnsiCharMapper : CharCodeMapper
{
	private static readonly Hashtable unicodeToWinAnsi;

	static WinAnsiCharMapper()
	{
		// The static constructor fills the table once. Keys are int codes and the values lie
		// between 128 and 159. Hashtable.Add throws on a repeated key, which would make type
		// initialization fail.
		unicodeToWinAnsi = new Hashtable();
		unicodeToWinAnsi.Add(8364, 128);
		unicodeToWinAnsi.Add(8218, 130);
		unicodeToWinAnsi.Add(402, 131);
		unicodeToWinAnsi.Add(8222, 132);
		unicodeToWinAnsi.Add(8230, 133);
		unicodeToWinAnsi.Add(8224, 134);
		unicodeToWinAnsi.Add(8225, 135);
		unicodeToWinAnsi.Add(710, 136);
		unicodeToWinAnsi.Add(8240, 137);
		unicodeToWinAnsi.Add(352, 138);
		unicodeToWinAnsi.Add(8249, 139);
		unicodeToWinAnsi.Add(338, 140);
		unicodeToWinAnsi.Add(381, 142);
		unicodeToWinAnsi.Add(8216, 145);
		unicodeToWinAnsi.Add(8217, 146);
		unicodeToWinAnsi.Add(8220, 147);
		unicodeToWinAnsi.Add(8221, 148);
		unicodeToWinAnsi.Add(8226, 149);
		unicodeToWinAnsi.Add(8211, 150);
		unicodeToWinAnsi.Add(8212, 151);
		unicodeToWinAnsi.Add(732, 152);
		unicodeToWinAnsi.Add(8482, 153);
		unicodeToWinAnsi.Add(353, 154);
		unicodeToWinAnsi.Add(8250, 155);
		unicodeToWinAnsi.Add(339, 156);
		unicodeToWinAnsi.Add(382, 158);
		unicodeToWinAnsi.Add(376, 159);
	}

	public WinAnsiCharMapper()
		: base(unicodeToWinAnsi)
	{
	}
}
