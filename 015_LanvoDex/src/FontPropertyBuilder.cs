/*
 * Expands the CSS font shorthand into separate family, size, style, weight and variant values.
 * BuildValues tries the first token as a system-font keyword. If it is one, the values are copied
 * from the matching .NET SystemFonts font and the other tokens are ignored. Otherwise a nested
 * FontValueParser walks the tokens with a small state machine. The tokens before the size become
 * style, variant or weight, and the tokens after it become the comma-separated family list.
 * CreateDefaults supplies the four values used when the shorthand gives none.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Drawing;

internal class FontPropertyBuilder : ShorthandProperty
{
	internal FontPropertyBuilder(TokenReader token, IList<TokenReader> tokens)
		: base(PropertyType.Font, token, tokens)
	{
	}

	private FontPropertyBuilder()
	{
	}

	protected override PropertyList BuildValues(IList<TokenReader> tokens, PropertyList values)
	{
		// An empty value is an error, reported against the property's own token.
		if (tokens.Count == 0)
		{
			throw new CssParseException(GetToken());
		}
		TokenReader firstToken = tokens[0];
		ReferToSystemFont referToSystemFont;
		if (new EnumParser<ReferToSystemFont>().TryParse(firstToken, out referToSystemFont))
		{
			System.Drawing.Font font = null;
			switch (referToSystemFont)
			{
				case ReferToSystemFont.Caption:
					font = SystemFonts.CaptionFont;
					break;
				case ReferToSystemFont.Icon:
					font = SystemFonts.IconTitleFont;
					break;
				case ReferToSystemFont.Menu:
					font = SystemFonts.MenuFont;
					break;
				case ReferToSystemFont.MessageBox:
					font = SystemFonts.MessageBoxFont;
					break;
				case ReferToSystemFont.SmallCaption:
					font = SystemFonts.SmallCaptionFont;
					break;
				case ReferToSystemFont.StatusBar:
					font = SystemFonts.StatusFont;
					break;
			}
			// The family name becomes a one-entry quoted list, and the size is copied as points.
			values.Add(new FontFamilyListValue(new QuotedValueList(new string[1] { font.FontFamily.Name })));
			values.Add(new FontSizeProperty(new LengthValue(firstToken, new CssLength(font.Size, CssUnitType.Pt))));
			// Only the italic and bold bits of the system font are carried over. Other
			// System.Drawing styles, such as underline, are dropped.
			if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
			{
				values.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
			}
			if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
			{
				values.Add(new FontWeightProperty(new FontWeightValue(firstToken, FontWeight.Bold)));
			}
			// Each SystemFonts property returns a new Font object, so it is disposed once its
			// values have been copied.
			font.Dispose();
			return values;
		}
		foreach (StyleValue current in new FontValueParser(GetToken(), tokens).Parse())
		{
			values.Add(current);
		}
		return values;
	}

	protected override PropertyList CreateDefaults()
	{
		return new PropertyList
		{
			FontFamilyListValue.CreateDefault(),
			FontSizeProperty.CreateDefault(),
			FontStyleValue.CreateDefault(),
			FontWeightProperty.CreateDefault()
		};
	}

	protected override TypedStyleProperty<DeclarationListText> CreateFactory()
	{
		return new FontPropertyBuilder();
	}

	private class FontValueParser
	{
		private TokenReader propertyToken;

		private IList<TokenReader> tokens;

		/// <summary>
		/// Records which value kinds were already accepted, so each kind is taken at most once.
		/// Parse resets it, so HasSeen is only valid during Parse.
		/// </summary>
		private IList<State> seenStates;

		public FontValueParser(TokenReader token, IList<TokenReader> valueTokens)
		{
			propertyToken = token;
			tokens = valueTokens;
		}

		/// <summary>
		/// Example: the tokens italic bold 12pt Arial , Times New Roman give style, then weight,
		/// then size. The remaining tokens are collected as family tokens, and the result is the
		/// names Arial and Times New Roman.
		/// </summary>
		public List<StyleValue> Parse()
		{
			seenStates = new List<State>();
			List<StyleValue> list = new List<StyleValue>();
			State state = State.None;
			List<TokenReader> familyTokens = new List<TokenReader>();
			foreach (TokenReader item in tokens)
			{
				// A slash switches to Line from any state, and the slash itself is not stored.
				if (item.GetTokenType() == TokenType.OperatorDevide)
				{
					state = State.Line;
					continue;
				}
				switch (state)
				{
					case State.None:
					case State.Style:
					case State.Variant:
					case State.Weight:
						// Candidates are tried in the order style, variant, weight, size. A token
						// matching none of them is an error only as the first token. After that,
						// such a token is skipped.
						if (!HasSeen(State.Style) && TryCreate(item, out FontStyleValue result))
						{
							seenStates.Add(State.Style);
							list.Add(result);
							state = State.Style;
						}
						else if (!HasSeen(State.Variant) && TryCreate(item, out FontVariantProperty result2))
						{
							seenStates.Add(State.Variant);
							list.Add(result2);
							state = State.Variant;
						}
						else if (!HasSeen(State.Weight) && TryCreate(item, out FontWeightProperty result3))
						{
							seenStates.Add(State.Weight);
							list.Add(result3);
							state = State.Weight;
						}
						else if (!HasSeen(State.Size) && TryCreate(item, out FontSizeProperty result4))
						{
							seenStates.Add(State.Size);
							list.Add(result4);
							// Size ends the prefix. The state jumps straight to Family, so later
							// tokens are never tried as style, variant or weight.
							state = State.Family;
						}
						else if (state == State.None)
						{
							throw new CssParseException(item);
						}
						break;
					case State.Line:
					{
						// The single token after a slash is wrapped as a SingleFontFamilyValue,
						// and the tokens that follow it are collected as family tokens.
						SingleFontFamilyValue item3 = new SingleFontFamilyValue(propertyToken, new TokenReader[1] { item });
						list.Add(item3);
						state = State.Family;
						break;
					}
					case State.Family:
						familyTokens.Add(item);
						break;
				}
			}
			// With nothing after the size, no family list is added.
			if (familyTokens.Count == 0)
			{
				return list;
			}
			List<string> names = new List<string>();
			// True while a new family name is expected: at the start and right after each comma.
			bool flag = true;
			foreach (TokenReader item2 in familyTokens)
			{
				if (flag)
				{
					if (item2.GetTokenType() == TokenType.Comma)
					{
						// A comma where a name should begin, such as a leading comma or two commas
						// in a row, is an error.
						throw new CssParseException(item2);
					}
					names.Add(item2.GetText());
					flag = false;
				}
				else if (item2.GetTokenType() == TokenType.Comma)
				{
					flag = true;
				}
				else
				{
					// Tokens not separated by commas are joined with one space into one name. For
					// example, Times New Roman becomes a single entry.
					names[names.Count - 1] = names[names.Count - 1] + " " + item2.GetText();
				}
			}
			// A trailing comma leaves a name expected at the end, which is reported against the
			// property token.
			if (flag)
			{
				throw new CssParseException(propertyToken);
			}
			list.Add(new FontFamilyListValue(propertyToken, new QuotedValueList(names)));
			return list;
		}

		private bool HasSeen(State state)
		{
			return seenStates.Contains(state);
		}

		/// <summary>
		/// Each TryCreate overload relies on the value's constructor throwing CssParseException on
		/// a mismatch. The exception is logged and turned into false, so every rejected candidate
		/// adds a log entry.
		/// </summary>
		private bool TryCreate(TokenReader token, out FontStyleValue value)
		{
			try
			{
				value = new FontStyleValue(propertyToken, new TokenReader[1] { token });
				return true;
			}
			catch (CssParseException ex)
			{
				CssLogger.Log(ex);
				value = null;
				return false;
			}
		}

		private bool TryCreate(TokenReader token, out FontVariantProperty value)
		{
			try
			{
				value = new FontVariantProperty(propertyToken, new TokenReader[1] { token });
				return true;
			}
			catch (CssParseException ex)
			{
				CssLogger.Log(ex);
				value = null;
				return false;
			}
		}

		private bool TryCreate(TokenReader token, out FontWeightProperty value)
		{
			try
			{
				value = new FontWeightProperty(propertyToken, new TokenReader[1] { token });
				return true;
			}
			catch (CssParseException ex)
			{
				CssLogger.Log(ex);
				value = null;
				return false;
			}
		}

		private bool TryCreate(TokenReader token, out FontSizeProperty value)
		{
			try
			{
				value = new FontSizeProperty(propertyToken, new TokenReader[1] { token });
				return true;
			}
			catch (CssParseException ex)
			{
				CssLogger.Log(ex);
				value = null;
				return false;
			}
		}
	}

	/// <summary>
	/// Size is only recorded in seenStates and is never the current state, because a size moves the
	/// parser directly to Family.
	/// </summary>
	private enum State
	{
		None,
		Style,
		Variant,
		Weight,
		Size,
		Line,
		Family
	}
}
