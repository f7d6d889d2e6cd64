/*
 * Converts ScanType values to and from text and CSS tokens. Format and TryParse use strings from
 * PdfNamedAction.b, while TryReadToken maps the keyword tokens.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;

namespace LanvoDex
{
	internal class ScanTypeConverter : sprើ<ScanType>
	{
		public override string Format(ScanType A_0)
		{
			switch (A_0)
			{
			case ScanType.Interlace:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			case ScanType.Progressive:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			}
			// Any ScanType other than Interlace or Progressive reaches this exception.
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}

		public override bool TryParse(string A_0, out ScanType A_1)
		{
			string a;
			// The input is lowercased before the comparisons, so A_0 must not be null.
			if ((a = A_0.ToLower()) != null)
			{
				if (a == LanvoDex.Actions.PdfNamedAction.b("", 7))
				{
					A_1 = ScanType.Interlace;
					return true;
				}
				if (a == LanvoDex.Actions.PdfNamedAction.b("", 7))
				{
					A_1 = ScanType.Progressive;
					return true;
				}
			}
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}

		public override bool TryReadToken(CssTokenReader A_0, out ScanType A_1)
		{
			TokenType tokenType = A_0.ᜅ();
			// Only KeywordProgressive and KeywordInterlace succeed. Any other token sets A_1 to
			// Progressive and returns false, so A_1 means something only when the method returns
			// true.
			if (tokenType != TokenType.KeywordProgressive)
			{
				if (tokenType != TokenType.KeywordInterlace)
				{
					A_1 = ScanType.Progressive;
					return false;
				}
				A_1 = ScanType.Interlace;
			}
			else
			{
				A_1 = ScanType.Progressive;
			}
			return true;
		}
	}
}
