/*
 * Converts the seven SpeechRate values (XSlow, Slow, Medium, Fast, XFast, Faster and Slower) to
 * and from text and CSS tokens. Format and TryParse use strings from PdfNamedAction.b, and
 * TryReadToken maps the matching keyword tokens.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

namespace LanvoDex
{
	internal class SpeechRateConverter : sprើ<SpeechRate>
	{
		public override string Format(SpeechRate A_0)
		{
			switch (A_0)
			{
			case SpeechRate.XSlow:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
			case SpeechRate.Slow:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
			case SpeechRate.Medium:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
			case SpeechRate.Fast:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
			case SpeechRate.XFast:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
			case SpeechRate.Faster:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
			case SpeechRate.Slower:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
			}
			// Values outside the seven cases reach this exception.
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}

		public override bool TryReadToken(CssTokenReader A_0, out SpeechRate A_1)
		{
			// A_0.ᜅ() is read once and matched against the seven keyword tokens. Any other token
			// returns false with A_1 set to XSlow, so A_1 means something only when the method
			// returns true.
			TokenType tokenType = A_0.ᜅ();
			switch (tokenType)
			{
			case TokenType.KeywordXSlow:
				A_1 = SpeechRate.XSlow;
				return true;
			case TokenType.KeywordSlow:
				A_1 = SpeechRate.Slow;
				return true;
			case TokenType.KeywordMedium:
				A_1 = SpeechRate.Medium;
				return true;
			case TokenType.KeywordFast:
				A_1 = SpeechRate.Fast;
				return true;
			case TokenType.KeywordXFast:
				A_1 = SpeechRate.XFast;
				return true;
			case TokenType.KeywordFaster:
				A_1 = SpeechRate.Faster;
				return true;
			case TokenType.KeywordSlower:
				A_1 = SpeechRate.Slower;
				return true;
			}
			A_1 = SpeechRate.XSlow;
			return false;
		}

		public override bool TryParse(string A_0, out SpeechRate A_1)
		{
			string key;
			// The input is lowercased first, so A_0 must not be null. The comparisons run in enum
			// order, and the first match returns.
			if ((key = A_0.ToLower()) != null)
			{
				if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
				{
					A_1 = SpeechRate.XSlow;
					return true;
				}
				if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
				{
					A_1 = SpeechRate.Slow;
					return true;
				}
				if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
				{
					A_1 = SpeechRate.Medium;
					return true;
				}
				if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
				{
					A_1 = SpeechRate.Fast;
					return true;
				}
				if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
				{
					A_1 = SpeechRate.XFast;
					return true;
				}
				if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
				{
					A_1 = SpeechRate.Faster;
					return true;
				}
				if (key == LanvoDex.Actions.PdfNamedAction.b("", 13))
				{
					A_1 = SpeechRate.Slower;
					return true;
				}
			}
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
	}
}
