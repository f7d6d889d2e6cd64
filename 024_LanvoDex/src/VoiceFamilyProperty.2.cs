/*
 * Parses voice-family into a list of voices: ParseValue keeps the first token as the source token
 * and passes the whole list to a private TokenCursor, which walks it once, switching between
 * expecting a voice and expecting a comma. An empty token list yields an empty voice list rather
 * than an error. CreateInitial supplies the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceFamilyProperty : CssProperty<VoiceFamilyValue>
{
	internal VoiceFamilyProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.VoiceFamily, nameToken, valueTokens)
	{
	}

	internal VoiceFamilyProperty(VoiceFamilyValue value)
		: base(PropertyType.VoiceFamily, value)
	{
	}

	private VoiceFamilyProperty()
	{
	}

	internal override VoiceFamilyValue ParseValue(IList<ComponentValue2> tokens)
	{
		if (tokens.Count == 0)
		{
			return new VoiceFamilyValue(ComponentValue2.Empty(), new VoiceFamilyValue.VoiceItem[0]);
		}

		return new VoiceFamilyValue(tokens[0], new TokenCursor(tokens).ParseVoices());
	}

	protected override CssProperty<VoiceFamilyValue> CreateEmpty()
	{
		return new VoiceFamilyProperty();
	}

	public static VoiceFamilyProperty CreateInitial()
	{
		return new VoiceFamilyProperty(VoiceFamilyValue.Initial());
	}

	private class TokenCursor
	{
		private readonly IList<ComponentValue2> tokens;
		private int position;

		public TokenCursor(IList<ComponentValue2> source)
		{
			tokens = source;
			// Starts at -1 so the first nextToken call pre-increments to index 0.
			position = -1;
		}

		public VoiceFamilyValue.VoiceItem[] ParseVoices()
		{
			var res = new List<VoiceFamilyValue.VoiceItem>();
			// True while a voice is expected, false once one has been read and a comma is due.
			var first = true;
			while (hasNext())
			{
				var tok = nextToken();
				switch (tok.GetTokenType())
				{
					// A comma is allowed only right after a voice, so a leading comma or two
					// commas in a row throw; for example "narrator", comma, male gives two items,
					// while "narrator" followed directly by male throws at male.
					case TokenType.Comma:
						if (!first)
						{
							first = true;
							continue;
						}

						throw new CssParseException(tok);
					case TokenType.Ident:
					case TokenType.String:
						if (!first)
						{
							throw new CssParseException(tok);
						}

						first = false;
						// Surrounding single and double quotes are trimmed from the text.
						res.Add(new VoiceFamilyValue.VoiceItem(tok.GetText().Trim('\'', '"')));
						break;
					case TokenType.KeywordChild:
					case TokenType.KeywordMale:
					case TokenType.KeywordFemale:
						if (!first)
						{
							throw new CssParseException(tok);
						}

						first = false;
						new KeywordParser<GenericVoice>().TryParse(tok, out var gv);
						res.Add(new VoiceFamilyValue.VoiceItem(gv));
						break;
					default:
						throw new CssParseException(tok);
				}
			}

			return res.ToArray();
		}

		private bool hasNext()
		{
			return position < tokens.Count - 1;
		}

		private ComponentValue2 nextToken()
		{
			return tokens[++position];
		}
	}
}
