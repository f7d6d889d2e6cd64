/*
 * Parses voice-family values: an empty token list gives a VoiceValue with no entries, otherwise
 * the first token plus the entries read by VoiceFamilyParser, a single pass over the tokens that
 * alternates between expecting a family and expecting a comma.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

	internal partial class VoiceFamilyProperty : PropertyBase2<VoiceValue>
	{
		internal VoiceFamilyProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.VoiceFamily, token, values)
		{
		}

		internal VoiceFamilyProperty(VoiceValue value)
			: base(PropertyType.VoiceFamily, value)
		{
		}

		private VoiceFamilyProperty()
		{
		}

		internal override VoiceValue Parse(IList<CssToken> values)
		{
			return values.Count == 0
				? new VoiceValue(CssToken.yjs(), new VoiceValue.di[0])
				: new VoiceValue(values[0], new VoiceFamilyProperty.VoiceFamilyParser(values).ParseFamilies());
		}

		protected override PropertyBase2<VoiceValue> CreateEmpty()
		{
			return new VoiceFamilyProperty();
		}

		public static VoiceFamilyProperty CreateDefault()
		{
			return new VoiceFamilyProperty(VoiceValue.lmt());
		}

		private partial class VoiceFamilyParser
		{
			/// <summary>
			/// position starts at -1 because NextToken increments before reading, so the first call
			/// returns tokens[0].
			/// </summary>
			public VoiceFamilyParser(IList<CssToken> values)
			{
				tokens = values;
				position = -1;
			}

			public VoiceValue.di[] ParseFamilies()
			{
				List<VoiceValue.di> list = new List<VoiceValue.di>();
				// True at the start and after each comma, cleared by a name or generic keyword.
				// Example: Ident, Comma, KeywordChild yields two entries, while KeywordMale
				// followed by KeywordFemale throws on the second, and a leading Comma throws at
				// once.
				bool expectFamily = true;
				GenericVoice genericVoice;
				while (HasMoreTokens())
				{
					CssToken token = NextToken();
					TokenType tokenType = token.yjq();
					switch (tokenType)
					{
						case TokenType.KeywordMale:
						case TokenType.KeywordFemale:
						case TokenType.KeywordChild:
							{
								if (!expectFamily)
								{
									throw new CssParseException(token);
								}
								new EnumParser<GenericVoice>().__n5feceb66ffc86f38d952786c(token, out genericVoice);
								list.Add(new VoiceValue.di(genericVoice));

								expectFamily = false;
								break;
							}
						case TokenType.Ident:
						case TokenType.String:
							{
								if (expectFamily)
								{
									// Quote characters are trimmed from both ends, so text wrapped
									// in single or double quotes is stored without them.
									list.Add(new VoiceValue.di(token.yjn().Trim('\'', '"')));
									expectFamily = false;
								}
								else
								{
									throw new CssParseException(token);
								}
								break;
							}
						case TokenType.Comma:
							{
								if (expectFamily)
								{
									throw new CssParseException(token);
								}
								expectFamily = true;
								break;
							}
						// Any other token type throws CssParseException naming that token.
						default:
							{
								throw new CssParseException(token);
							}
					}
				}
				// A trailing comma leaves expectFamily true but ends without error, returning the
				// entries read so far.
				return list.ToArray();
			}

			private bool HasMoreTokens()
			{
				return position < tokens.Count - 1;
			}

			private CssToken NextToken()
			{
				return tokens[position = position + 1];
			}
		}
	}
