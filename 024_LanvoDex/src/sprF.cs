/*
 * Shifts a position by adding ᜂ().ᜀ() to one of its values, and converts UrlAttributeType to and
 * from text and CSS parser tokens. TryRead matches on token type, while TryParse matches on
 * lowercased text.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
class OffsetAdjuster : fe
	{
		public override atm ᜀ(atm position)
		{
			bmy space = new bmy(position);
			space.ᜁ(space.ᜀ() + ᜂ().ᜀ());
			// Keeps position.ᜁ() as the first argument and passes the adjusted value as the
			// second.
			return new atm(position.ᜁ(), space.ᜁ());
		}

		protected override fe ᜀ()
		{
			// The class has no fields, so a new instance carries no state.
			return new OffsetAdjuster();
		}
	}
class UrlAttributeConverter : sprើ<UrlAttributes.UrlAttributeType>
	{
		public override string Format(UrlAttributes.UrlAttributeType value)
		{
			switch (value)
			{
			case UrlAttributes.UrlAttributeType.Mix:
				return PdfNamedAction.b("", 2);
			case UrlAttributes.UrlAttributeType.Repeat:
				return PdfNamedAction.b("", 2);
			default:
				throw new ArgumentException(PdfNamedAction.b("", 2));
			}
		}

		public override bool TryRead(TokenStream tokens, out UrlAttributes.UrlAttributeType result)
		{
			// Only the token type from ᜅ() decides the result; any other type returns false with
			// Mix as the out value.
			switch (tokens.ᜅ())
			{
			case TokenType.KeywordMix:
				result = UrlAttributes.UrlAttributeType.Mix;
				return true;
			case TokenType.KeywordRepeat:
				result = UrlAttributes.UrlAttributeType.Repeat;
				return true;
			default:
				result = UrlAttributes.UrlAttributeType.Mix;
				return false;
			}
		}

		public override bool TryParse(string text, out UrlAttributes.UrlAttributeType result)
		{
			// Lowercasing first makes the match ignore case.
			string lower = text.ToLower();
			if (lower == PdfNamedAction.b("", 5))
			{
				result = UrlAttributes.UrlAttributeType.Mix;
				return true;
			}
			if (lower == PdfNamedAction.b("", 5))
			{
				result = UrlAttributes.UrlAttributeType.Repeat;
				return true;
			}
			// Unmatched text throws instead of returning false, unlike TryRead.
			throw new ArgumentException(PdfNamedAction.b("", 5));
		}
	}
