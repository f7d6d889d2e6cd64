/*
 * Converts between the MediaType enum and text in three ways: rendering a value as a string,
 * reading a value from the type of a tokenizer's token, and parsing a name. The name parser looks
 * names up in a table that is built on first use and kept in cll.Ჽ, so later calls reuse it. One
 * key in that table comes from the rendering method, so changing what that method returns for
 * Embossed changes which name parses to Embossed. Rendering and name parsing throw
 * ArgumentException on input they do not recognise, while the tokenizer overload reports failure
 * through its return value.
 */
using System;
using System.Collections.Generic;

internal class MediaTypeConverter : sprឿ<LanvoDex.General.Paper.Css.Model.MediaType>
{
	/// <summary>
	/// Each of the ten listed enum values returns a string obtained from cll.ᜀ; any other value
	/// falls out of the switch to the throw below.
	/// </summary>
	public override string ᜀ(LanvoDex.General.Paper.Css.Model.MediaType value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.MediaType.Screen:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Print:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.All:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Tty:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Speech:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Tv:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Handheld:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Braille:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Projection:
		{
			return cll.ᜀ(268377758);
		}
		case LanvoDex.General.Paper.Css.Model.MediaType.Embossed:
		{
			return cll.ᜀ(268377758);
		}
		}
		throw new ArgumentException(cll.ᜀ(268374508));
	}

	/// <summary>
	/// Maps the token type reported by the tokenizer's ᜅ method to the matching media type, one
	/// keyword token per enum value.
	/// </summary>
	public override bool ᜀ(aoi tokenizer, out LanvoDex.General.Paper.Css.Model.MediaType result)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = tokenizer.ᜅ();
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAll:
			result = LanvoDex.General.Paper.Css.Model.MediaType.All;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBraille:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Braille;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEmbossed:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Embossed;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHandheld:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Handheld;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPrint:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Print;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProjection:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Projection;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScreen:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Screen;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpeech:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Speech;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTty:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Tty;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTv:
			result = LanvoDex.General.Paper.Css.Model.MediaType.Tv;
			return true;
		}
		// Any other token type gives false, with result set to All only because an out parameter
		// must be assigned; callers should not use it then.
		result = LanvoDex.General.Paper.Css.Model.MediaType.All;
		return false;
	}

	/// <summary>
	/// Matches case-insensitively by lowering the name before lookup; a null name fails on ToLower
	/// before any lookup happens.
	/// </summary>
	public override bool ᜀ(string name, out LanvoDex.General.Paper.Css.Model.MediaType result)
	{
		string lowerName;
		if ((lowerName = name.ToLower()) != null)
		{
			// The table is built only when cll.Ჽ is still null, so its ten keys and their indexes
			// are fixed by whichever call comes first.
			if (cll.Ჽ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(cll.ᜀ(268376673), 0);
				dictionary.Add(cll.ᜀ(268376874), 1);
				dictionary.Add(ᜀ(LanvoDex.General.Paper.Css.Model.MediaType.Embossed), 2);
				dictionary.Add(cll.ᜀ(268376925), 3);
				dictionary.Add(cll.ᜀ(268375398), 4);
				dictionary.Add(cll.ᜀ(268376814), 5);
				dictionary.Add(cll.ᜀ(268376841), 6);
				dictionary.Add(cll.ᜀ(268376854), 7);
				dictionary.Add(cll.ᜀ(268376811), 8);
				dictionary.Add(cll.ᜀ(268376713), 9);
				cll.Ჽ = dictionary;
			}
			int value;
			// The dictionary yields an index from 0 to 9, and the switch turns it into the enum
			// value, for example index 4 gives Print.
			if (cll.Ჽ.TryGetValue(lowerName, out value))
			{
				switch (value)
				{
				case 0:
					result = LanvoDex.General.Paper.Css.Model.MediaType.All;
					return true;
				case 1:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Braille;
					return true;
				case 2:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Embossed;
					return true;
				case 3:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Handheld;
					return true;
				case 4:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Print;
					return true;
				case 5:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Projection;
					return true;
				case 6:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Screen;
					return true;
				case 7:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Speech;
					return true;
				case 8:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Tty;
					return true;
				case 9:
					result = LanvoDex.General.Paper.Css.Model.MediaType.Tv;
					return true;
				}
			}
		}
		// Unknown names throw instead of returning false, unlike the tokenizer overload.
		throw new ArgumentException(cll.ᜀ(268376738));
	}
}
