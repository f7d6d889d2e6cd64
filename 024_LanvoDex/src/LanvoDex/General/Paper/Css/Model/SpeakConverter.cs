/*
 * Converts the CSS speak property between its three Speak enum values and text: it formats a value
 * as a keyword string and parses one from either the current token of a TokenReader or a raw
 * string. The keyword strings come from PdfNamedAction.DecodeString, with a fixed key in each
 * method.
 */
using System;

using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.Actions;

namespace LanvoDex.General.Paper.Css.Model
{
	internal class SpeakConverter : ValueConverter<Speak>
	{
		public override string FormatValue(Speak A_0)
		{
			var b = 5;
			switch (A_0)
			{
				case Speak.None:
					return PdfNamedAction.DecodeString("", b);
				case Speak.Normal:
					return PdfNamedAction.DecodeString("", b);
				case Speak.SpellOut:
					return PdfNamedAction.DecodeString("", b);
				default:
					throw new ArgumentException(PdfNamedAction.DecodeString("", b));
			}
		}

		/// <summary>
		/// Only the three keyword token types are mapped; any other token returns false, with
		/// Speak.None as the out value.
		/// </summary>
		public override bool TryParseToken(TokenReader A_0, out Speak A_1)
		{
			var b = A_0.GetTokenType();
			switch (b)
			{
				case TokenType.KeywordNone:
					A_1 = Speak.None;
					return true;
				case TokenType.KeywordNormal:
					A_1 = Speak.Normal;
					return true;
				case TokenType.KeywordSpellOut:
					A_1 = Speak.SpellOut;
					return true;
				default:
					A_1 = Speak.None;
					return false;
			}
		}

		public override bool TryParseText(string A_0, out Speak A_1)
		{
			var b = 13;
			// Lowercasing the input lets text in any letter case match the decoded keywords.
			var text = A_0.ToLower();
			if (text != null && text == PdfNamedAction.DecodeString("", b))
			{
				A_1 = Speak.None;
				return true;
			}
			if (text != null && text == PdfNamedAction.DecodeString("", b))
			{
				A_1 = Speak.Normal;
				return true;
			}
			if (text != null && text == PdfNamedAction.DecodeString("", b))
			{
				A_1 = Speak.SpellOut;
				return true;
			}
			throw new ArgumentException(PdfNamedAction.DecodeString("", b));
		}
	}
}
