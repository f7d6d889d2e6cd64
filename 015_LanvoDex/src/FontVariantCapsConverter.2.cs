/// <summary>
/// Converts between the FontVariantCaps enum and text as a sprᴊ subclass. FormatFontVariantCaps
/// turns each of the seven members into a string, ParseFontVariantCapsText lowercases text and
/// looks it up in a dictionary cached in the static field CharacterMaps.ᡚ, and
/// ParseFontVariantCapsToken maps a keyword token read through a TokenReader. The format and text
/// paths throw ArgumentException on input they do not recognize, while the token path reports
/// failure through its bool result.
/// </summary>
internal class FontVariantCapsConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.FontVariantCaps>
{
	/// <summary>
	/// Each of the seven defined members has its own return. Any other value, such as an integer
	/// cast to FontVariantCaps outside the defined members, falls out of the switch and reaches the
	/// throw.
	/// </summary>
	public override string FormatFontVariantCaps(LanvoDex.General.Paper.Css.Model.FontVariantCaps value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		case LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		case LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		case LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		case LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		case LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		case LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase:
			return LanvoDex.Actions.PdfNamedAction.b("", 5);
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 5));
	}

	public override bool ParseFontVariantCapsText(string text, out LanvoDex.General.Paper.Css.Model.FontVariantCaps result)
	{
		string lowered;
		int value;
		// Lowercasing first makes the lookup ignore case. A null text throws
		// NullReferenceException at the ToLower call, before this test runs.
		if ((lowered = text.ToLower()) != null)
		{
			// The table is built on the first call that finds CharacterMaps.ᡚ null, then reused by
			// every later call through the shared static field.
			if (CharacterMaps.ᡚ == null)
			{
				// There are seven entries, one per enum member. Each key maps to an integer from 0
				// to 6, which the switch below turns into the enum value, so 2 gives AllSmallCaps.
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 6);
				CharacterMaps.ᡚ = dictionary;
			}
			if (CharacterMaps.ᡚ.TryGetValue(lowered, out value))
			{
				switch (value)
				{
				case 0:
					result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
					return true;
				case 1:
					result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps;
					return true;
				case 2:
					result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps;
					return true;
				case 3:
					result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps;
					return true;
				case 4:
					result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps;
					return true;
				case 5:
					result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps;
					return true;
				case 6:
					result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase;
					return true;
				}
			}
		}
		// This is reached only when no key matched. The method therefore returns true whenever it
		// returns at all, and a false result never occurs.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
	}

	public override bool ParseFontVariantCapsToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.FontVariantCaps result)
	{
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllSmallCaps:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPetiteCaps:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllPetiteCaps:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTitlingCaps:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnicase:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase;
			return true;
		// Any other token leaves result at Normal and returns false, so callers must test the bool
		// before using result.
		default:
			result = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
			return false;
		}
	}
}
