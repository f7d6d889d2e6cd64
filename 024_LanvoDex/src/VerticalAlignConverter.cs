/*
 * Converts between the VerticalAlign enumeration and its CSS forms in three directions: enum to
 * keyword text, parser token type to enum, and raw keyword string to enum. Keyword text in both
 * directions comes from encoded strings that PdfNamedAction.DecryptString decodes at runtime with
 * a per-method integer key. The string lookup uses a dictionary built on first use and cached in a
 * static field on KeywordTable. It maps each keyword to an index, and a switch turns that index
 * back into the enum member.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VerticalAlignConverter : KeywordConverter<VerticalAlign>
{
	public override string ToKeyword(VerticalAlign value)
	{
		// Key passed to every DecryptString call in this method.
		int num = 18;
		switch (value)
		{
		case VerticalAlign.Baseline:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		case VerticalAlign.Sub:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		case VerticalAlign.Super:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		case VerticalAlign.Top:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		case VerticalAlign.TextTop:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		case VerticalAlign.Middle:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		case VerticalAlign.Bottom:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		case VerticalAlign.TextBottom:
			return PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385ytxet", num);
		}
		// Values outside the eight named members throw rather than return a default.
		throw new ArgumentException(PdfNamedAction.DecryptString("\ud86e\uf949\ue32b\ue1c6\ud823\udef1\ue33b\ue385rebmuN", num));
	}

	public override bool TryParseToken(TokenReader reader, out VerticalAlign result)
	{
		// Only the eight keyword token types are recognized; the token text itself is not
		// examined.
		switch (reader.GetTokenType())
		{
		case TokenType.KeywordTop:
			result = VerticalAlign.Top;
			return true;
		case TokenType.KeywordBottom:
			result = VerticalAlign.Bottom;
			return true;
		case TokenType.KeywordBaseline:
			result = VerticalAlign.Baseline;
			return true;
		case TokenType.KeywordMiddle:
			result = VerticalAlign.Middle;
			return true;
		case TokenType.KeywordSub:
			result = VerticalAlign.Sub;
			return true;
		case TokenType.KeywordSuper:
			result = VerticalAlign.Super;
			return true;
		case TokenType.KeywordTextTop:
			result = VerticalAlign.TextTop;
			return true;
		case TokenType.KeywordTextBottom:
			result = VerticalAlign.TextBottom;
			return true;
		}
		// The out parameter must be assigned on every path, so an unmatched token reports Baseline
		// alongside false; callers should check the return value.
		result = VerticalAlign.Baseline;
		return false;
	}

	public override bool TryParseKeyword(string keyword, out VerticalAlign result)
	{
		int num = 14;
		// Lowercasing first makes the lookup case-insensitive even though the dictionary compares
		// keys exactly. It uses the current culture, and a null keyword throws here.
		string text = keyword.ToLower();
		if (text != null)
		{
			// Built once and then reused across calls and instances; later calls go straight to
			// the lookup.
			if (KeywordTable.VerticalAlignKeywords == null)
			{
				// Eight entries, one per enumeration member, so the initial capacity matches
				// exactly.
				KeywordTable.VerticalAlignKeywords = new Dictionary<string, int>(8)
				{
					{
						PdfNamedAction.DecryptString("\ud824\udd50\udd9d\ud823\ude5ccschtapuS\uf4a9\uf788\ue0c6\uf113\uf28b\uefbd", num),
						0
					},
					{
						PdfNamedAction.DecryptString("\ud8ea\udedb\udd27\ud823\ude5cepyT\ud7f5\ue5b3\udd5c\uf40a\ued1a\ued83\uf434\ufa5a\uf61e", num),
						1
					},
					{
						PdfNamedAction.DecryptString("\ud824\udd50\udd9d\ud823\ude5cpoTxetT\uea97\ud95a\ued60\ud89c\udeb4\uf30e\ue872", num),
						2
					},
					{
						PdfNamedAction.DecryptString("\ud824\udd50\udd9d\ud823\ude5ctoB\ua9d4\uec1f\uf345\ufc0d\uf13e", num),
						3
					},
					{
						PdfNamedAction.DecryptString("\ud824\udd50\udd9d\ud823\ude5crenoSttT\uf5ab\ued10\ue9de\ued04\ufe06\uf0f6", num),
						4
					},
					{
						PdfNamedAction.DecryptString("\ud824\udd50\udd9d\ud823\ude5ctoBxetT\uec7e", num),
						5
					},
					{
						PdfNamedAction.DecryptString("\ud8da\udcc9\udd3c\ud823\ude5cesacsuB\uf6e7\uf363\uec57\ueb12\ufb38", num),
						6
					},
					{
						PdfNamedAction.DecryptString("\ud823\ude5cerepuS", num),
						7
					}
				};
			}
			int value;
			// The stored number is only an intermediate code; the switch below decides which
			// member each code denotes, so dictionary entries and cases must change together.
			if (KeywordTable.VerticalAlignKeywords.TryGetValue(text, out value))
			{
				switch (value)
				{
				case 0:
					result = VerticalAlign.Baseline;
					return true;
				case 1:
					result = VerticalAlign.Middle;
					return true;
				case 2:
					result = VerticalAlign.Sub;
					return true;
				case 3:
					result = VerticalAlign.Super;
					return true;
				case 4:
					result = VerticalAlign.TextTop;
					return true;
				case 5:
					result = VerticalAlign.TextBottom;
					return true;
				case 6:
					result = VerticalAlign.Top;
					return true;
				case 7:
					result = VerticalAlign.Bottom;
					return true;
				}
			}
		}
		// Unlike TryParseToken, an unknown keyword throws instead of returning false, so the
		// result is never read after a failure.
		throw new ArgumentException(PdfNamedAction.DecryptString("\ud824\udd50\udd9d\ud823\ude5cnolamyheteR", num));
	}
}
