/*
 * Converts ObjectFit values to and from strings and parser tokens. ToCssText produces a
 * capitalised word for each of the five members. TryReadToken chooses a member from the keyword
 * token type that reader.ᜅ() returns, and TryParseText chooses one from text compared in lower
 * case. No fields exist, so each call depends only on its arguments and the overrides may be used
 * in any order.
 */
using System;

	#region Enum Mappings



	internal class ObjectFitConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.ObjectFit>
	{
		#region ToCssText

		public override string ToCssText(LanvoDex.General.Paper.Css.Model.ObjectFit fit)
		{
			LanvoDex.General.Paper.Css.Model.ObjectFit value = fit;
			switch (value)
			{
				case LanvoDex.General.Paper.Css.Model.ObjectFit.Fill:
					return "Fill";

				case LanvoDex.General.Paper.Css.Model.ObjectFit.Contain:
					return "Uniform";

				case LanvoDex.General.Paper.Css.Model.ObjectFit.Cover:
                    return "Uniform";

				case LanvoDex.General.Paper.Css.Model.ObjectFit.None:
					return "UniformToFill";

                case LanvoDex.General.Paper.Css.Model.ObjectFit.ScaleDown:
                    return "UniformToFill";
			}
			// Reached only for values outside the five named members, such as an integer cast to
			// ObjectFit.
			throw new ArgumentException("value");
		}

		#endregion

		#region TryReadToken

		public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.ObjectFit result)
		{
			// Only the token type is switched on; each of the five keyword types yields the member
			// of the same name.
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill:
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.Fill;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContain:
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.Contain;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCover:
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.Cover;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.None;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScaleDown:
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.ScaleDown;
					return true;
			}
			// C# demands the out value be assigned even when nothing matched, so Fill is set;
			// callers should ignore result after a false return.
			result = LanvoDex.General.Paper.Css.Model.ObjectFit.Fill;
			return false;
		}

		#endregion

		#region TryParseText

		public override bool TryParseText(string text, out LanvoDex.General.Paper.Css.Model.ObjectFit result)
		{
			// Text is lower-cased with the current culture before matching, so "ScaleDown" becomes
			// "scaledown" and yields ScaleDown, and "UniformToFill" reaches the "uniformtofill"
			// case. A hyphenated "scale-down" matches no case, and a null text throws
			// NullReferenceException here.
			switch (text.ToLower())
			{
				case "fill":
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.Fill;
					return true;

				case "uniform":
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.Contain;
					return true;

				case "uniformtofill":
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.Cover;
					return true;

				case "none":
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.None;
					return true;

				case "scaledown":
					result = LanvoDex.General.Paper.Css.Model.ObjectFit.ScaleDown;
					return true;
			}
			// Unmatched text, including an empty string, throws ArgumentException rather than
			// leaving the method.
			throw new ArgumentException("value");
		}

		#endregion
	}



	#endregion
