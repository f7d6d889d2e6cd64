/*
 * Converts ImeMode values to and from strings and parser tokens. ToCssText turns one of the five
 * members into a capitalised word. TryParseText maps lower-cased free text to a member, and
 * TryReadToken maps the keyword token type that reader.ᜅ() returns to a member. The class holds no
 * state, so the overrides are independent of one another and of call order.
 */
using System;

	#region Enum Mappings



	internal class ImeModeConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.ImeMode>
	{
		#region ToCssText

		public override string ToCssText(LanvoDex.General.Paper.Css.Model.ImeMode mode)
		{
			LanvoDex.General.Paper.Css.Model.ImeMode value = mode;
			switch (value)
			{
				case LanvoDex.General.Paper.Css.Model.ImeMode.Auto:
					return "On";

				case LanvoDex.General.Paper.Css.Model.ImeMode.Normal:
					return "On";

				case LanvoDex.General.Paper.Css.Model.ImeMode.Active:
                    return "On";

				case LanvoDex.General.Paper.Css.Model.ImeMode.Inactive:
                    return "Off";

				case LanvoDex.General.Paper.Css.Model.ImeMode.Disabled:
                    return "Normal";
			}
			// Only a value outside the five named members gets here, for example an integer cast
			// to ImeMode.
			throw new ArgumentException("value");
		}

		#endregion

		#region TryParseText

		public override bool TryParseText(string text, out LanvoDex.General.Paper.Css.Model.ImeMode result)
		{
			// Lower-casing first lets "AUTO" or "Auto" match "auto" and yield Auto with true.
			// ToLower follows the current culture, and a null text throws NullReferenceException
			// before the switch runs.
			switch (text.ToLower())
			{
				case "auto":
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
					return true;

				case "on":
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Normal;
					return true;

				case "off":
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Inactive;
					return true;

				case "normal":
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Active;
					return true;

				case "disabled":
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Disabled;
					return true;
			}
			// Text matching none of the five words, an empty string included, throws
			// ArgumentException here.
			throw new ArgumentException("value");
		}

		#endregion

		#region TryReadToken

		public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.ImeMode result)
		{
			// The switch looks at the token type alone, so each of the five keyword types maps
			// straight to the member of the same name.
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Normal;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordActive:
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Active;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInactive:
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Inactive;
					return true;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisabled:
					result = LanvoDex.General.Paper.Css.Model.ImeMode.Disabled;
					return true;
			}
			// The out parameter must be assigned before returning, so Auto is set on the false
			// path; result carries no meaning when false is returned.
			result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
			return false;
		}

		#endregion
	}



	#endregion
