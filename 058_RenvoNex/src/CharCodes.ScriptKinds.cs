using System.Globalization;

/// <summary>
/// The RTF reader's script-kind helpers (BlockDecoder: \fcharset, \cpg, \lang and the associated-font choice; written
/// from BlockDecoder's calls; no copy holds them - the twin StreamDecoder calls its own coded CharTable2).
/// A kind is a byte BlockDecoder keeps per font and compares only with these helpers and three fixed values it names
/// itself: 9 = the default charset, 10 = the symbol charset, and "above 20" = a complex-script kind (the associated font
/// \af, the current script byte). Assumed, and the only numbers here not read from the code: the other kinds (0 Western, 1 Mac,
/// 2 Greek, 3 Turkish, 4 Vietnamese, 5 Baltic, 6 Cyrillic, 7 Central European, 8 OEM, 11 Japanese, 12 Korean,
/// 13 Simplified Chinese, 14 Traditional Chinese, 15 Johab, 21 Hebrew, 22 Arabic, 23 Thai); they live only inside one
/// reader and are never stored. The charset and code page values are the RTF specification's (\fcharset N, Windows code
/// pages), a language's kind comes from its culture's ANSI code page (runtime data), and the language tests use the
/// primary language ids BlockDecoder itself substitutes (13 Hebrew, 1 Arabic, 30 Thai).
/// </summary>
internal static partial class CharCodes
{
	private const byte DefaultKind = 9;

	private const byte SymbolKind = 10;

	// (kind, code page) pairs; a kind's code page 0 means "the document's code page".
	private static readonly ushort[,] KindCodePages = new ushort[,]
	{
		{ 0, 1252 }, { 1, 10000 }, { 2, 1253 }, { 3, 1254 }, { 4, 1258 }, { 5, 1257 }, { 6, 1251 }, { 7, 1250 }, { 8, 437 },
		{ DefaultKind, 0 }, { SymbolKind, 42 }, { 11, 932 }, { 12, 949 }, { 13, 936 }, { 14, 950 }, { 15, 1361 },
		{ 21, 1255 }, { 22, 1256 }, { 23, 874 }
	};

	/// <summary>The kind of an RTF \fcharset value.</summary>
	internal static byte hcb(int charset)
	{
		switch (charset)
		{
			case 0: return 0;
			case 1: return DefaultKind;
			case 2: return SymbolKind;
			case 77: return 1;
			case 128: return 11;
			case 129: return 12;
			case 130: return 15;
			case 134: return 13;
			case 136: return 14;
			case 161: return 2;
			case 162: return 3;
			case 163: return 4;
			case 177: return 21;
			case 178: return 22;
			case 186: return 5;
			case 204: return 6;
			case 222: return 23;
			case 238: return 7;
			case 255: return 8;
			default: return DefaultKind;
		}
	}

	/// <summary>Whether an RTF \fcharset value names a complex-script charset.</summary>
	internal static bool hcc(int charset)
	{
		return hcc(hcb(charset));
	}

	/// <summary>Whether a kind is a complex-script kind (above 20, as BlockDecoder tests the current script byte).</summary>
	internal static bool hcc(byte kind)
	{
		return kind > 20;
	}

	/// <summary>The kind of a code page (\cpg); a code page with no kind of its own gives the default kind.</summary>
	internal static byte hcc(ushort codePage)
	{
		for (int i = 0; i < KindCodePages.GetLength(0); i++)
		{
			if (KindCodePages[i, 1] == codePage && codePage != 0)
			{
				return (byte)KindCodePages[i, 0];
			}
		}
		return DefaultKind;
	}

	/// <summary>The kind of a language id (\lang): the kind of its culture's ANSI code page; default for an unknown id.</summary>
	internal static byte hcd(int language)
	{
		if (language <= 0)
		{
			return DefaultKind;
		}
		try
		{
			return hcc((ushort)new CultureInfo(language).TextInfo.ANSICodePage);
		}
		catch (CultureNotFoundException)
		{
			return DefaultKind;
		}
		catch (System.ArgumentException)
		{
			return DefaultKind;
		}
	}

	/// <summary>Whether a kind is single-byte (not one of the East Asian double-byte kinds); BlockDecoder then takes the font
	/// as the low/high-ANSI font rather than the double-byte one.</summary>
	internal static bool hce(byte kind)
	{
		return kind < 11 || kind > 15;
	}

	/// <summary>Whether a language id is Thai (primary language 30).</summary>
	internal static bool hce(int language)
	{
		return (language & 0x3FF) == 30;
	}

	/// <summary>The code page of a kind (0 for the default kind: the document's code page).</summary>
	internal static ushort hcf(byte kind)
	{
		for (int i = 0; i < KindCodePages.GetLength(0); i++)
		{
			if (KindCodePages[i, 0] == kind)
			{
				return KindCodePages[i, 1];
			}
		}
		return 0;
	}

	/// <summary>Whether a language id is Hebrew (primary language 13).</summary>
	internal static bool hcf(int language)
	{
		return (language & 0x3FF) == 13;
	}

	/// <summary>Whether a language id is Arabic (primary language 1).</summary>
	internal static bool hcg(int language)
	{
		return (language & 0x3FF) == 1;
	}

	/// <summary>Whether a language id has a complex-script kind (BlockDecoder then makes it the current script byte).</summary>
	internal static bool hch(int language)
	{
		return hcc(hcd(language));
	}
}
