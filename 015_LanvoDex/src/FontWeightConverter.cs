/*
 * Converts FontWeight values to and from strings and parser tokens. ToCssText turns a value into a
 * capitalised word, TryReadToken picks a value from the keyword token type that reader.ᜅ()
 * returns, and TryParseText picks one from free text regardless of letter case. The class keeps no
 * fields, so the three overrides share nothing between calls and can be called in any order.
 */
using System;

	#region Enum Mappings



	internal class FontWeightConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.FontWeight>
	{
		#region ToCssText

		public override string ToCssText(LanvoDex.General.Paper.Css.Model.FontWeight weight)
		{
			LanvoDex.General.Paper.Css.Model.FontWeight value = weight;
			switch (value)
			{
				case LanvoDex.General.Paper.Css.Model.FontWeight.Normal:
					return "Normal";

				case LanvoDex.General.Paper.Css.Model.FontWeight.Bold:
					return "Bold";

				case LanvoDex.General.Paper.Css.Model.FontWeight.Bolder:
                    return "Bold";

				case LanvoDex.General.Paper.Css.Model.FontWeight.Lighter:
                    return "Bold";
			}
			// Reached only for a value outside the four named members, such as an integer cast to
			// FontWeight.
			throw new ArgumentException("value");
		}

		#endregion

		#region TryReadToken

		public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.FontWeight result)
		{
			// Only the token type decides the result; no token text or number is examined.
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBold:
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Bold;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBolder:
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Bolder;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLighter:
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Lighter;
					return true;
			}
			// C# requires the out value to be set on the false path too, so Normal is assigned
			// here; callers should read result only after a true return.
			result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
			return false;
		}

		#endregion

		#region TryParseText

		public override bool TryParseText(string text, out LanvoDex.General.Paper.Css.Model.FontWeight result)
		{
			// ToLower makes the match case-insensitive, so "BOLD" and "Bold" both reach the "bold"
			// case and yield Bold. It uses the current culture, and a null text throws
			// NullReferenceException before any case is tried.
			switch (text.ToLower())
			{
				case "normal":
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
					return true;

				case "bold":
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Bold;
					return true;

				case "bolder":
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Bolder;
					return true;

				case "lighter":
					result = LanvoDex.General.Paper.Css.Model.FontWeight.Lighter;
					return true;
			}
			// Any text outside the four words, including an empty string, ends here with an
			// ArgumentException.
			throw new ArgumentException("value");
		}

		#endregion
	}



	#endregion
