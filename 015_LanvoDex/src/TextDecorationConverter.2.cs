/*
 * Converts TextDecoration values to and from strings and parser tokens. ToCssText maps each of the
 * five members to a capitalised word. TryReadToken picks a member from the keyword token type that
 * reader.ᜅ() returns, and TryParseText picks one from free text after lower-casing it. Nothing is
 * stored on the instance, so the overrides do not affect one another and need no particular call
 * order.
 */
using System;

	#region Enum Mappings



	internal class TextDecorationConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.TextDecoration>
	{
		#region ToCssText

		public override string ToCssText(LanvoDex.General.Paper.Css.Model.TextDecoration decoration)
		{
			LanvoDex.General.Paper.Css.Model.TextDecoration value = decoration;
			switch (value)
			{
				case LanvoDex.General.Paper.Css.Model.TextDecoration.None:
					return "None";

				case LanvoDex.General.Paper.Css.Model.TextDecoration.Underline:
					return "Underline";

				case LanvoDex.General.Paper.Css.Model.TextDecoration.Overline:
					return "Strikethrough";

				case LanvoDex.General.Paper.Css.Model.TextDecoration.LineThrough:
                    return "Strikethrough";

				case LanvoDex.General.Paper.Css.Model.TextDecoration.Blink:
					return "Normal";
			}
			// Only a value outside the five listed members, for instance an integer cast to
			// TextDecoration, reaches this throw.
			throw new ArgumentException("value");
		}

		#endregion

		#region TryReadToken

		public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.TextDecoration result)
		{
			// The result depends only on the token type; each of the five keyword types maps to
			// the member of the same name.
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.None;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.Underline;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.Overline;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.LineThrough;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.Blink;
					return true;
			}
			// The out parameter must hold a value on every return path, so None is assigned when
			// no keyword matched; a false return means result should not be used.
			result = LanvoDex.General.Paper.Css.Model.TextDecoration.None;
			return false;
		}

		#endregion

		#region TryParseText

		public override bool TryParseText(string text, out LanvoDex.General.Paper.Css.Model.TextDecoration result)
		{
			// ToLower, using the current culture, lets "Underline" or "UNDERLINE" reach the
			// "underline" case and yield Underline with true. A null text fails here with
			// NullReferenceException.
			switch (text.ToLower())
			{
				case "none":
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.None;
					return true;

				case "underline":
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.Underline;
					return true;

				case "overline":
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.Overline;
					return true;

				case "strikethrough":
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.LineThrough;
					return true;

				case "normal":
					result = LanvoDex.General.Paper.Css.Model.TextDecoration.Blink;
					return true;
			}
			// Text matching none of the five words, an empty string included, ends with an
			// ArgumentException.
			throw new ArgumentException("value");
		}

		#endregion
	}



	#endregion
