/*
 * Parses the font shorthand into a list of component properties. If the first token is a system
 * font keyword, it is expanded from the matching platform system font into family and size
 * components, plus style and weight components where the font sets them. Any other token list goes
 * to the nested FontParser. FontParser is a small state machine that reads style, variant, weight
 * and size keywords, then one line value after a divide operator, then family names.
 * CreateInitialComponents lists the initial family, size, style and weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal partial class FontShorthandProperty : CssShorthandProperty
{

	internal FontShorthandProperty(CssToken nameToken, IList<CssToken> tokens) : base(PropertyType.Font, nameToken, tokens)
	{
	}

	private FontShorthandProperty()
	{
	}

	/// <summary>
	/// Only the first token is checked for a system font keyword; when it matches, every later
	/// token is left unread.
	/// </summary>
	protected override ComponentList ParseComponents(IList<CssToken> tokens, ComponentList components)
	{
		CssToken token;
		ReferToSystemFont systemFont;
		System.Drawing.Font font;
		if (tokens.Count == 0)
		{
			throw new CssParseException(GetNameToken());
		}
		token = tokens[0];
		if (new CssEnumMatcher<ReferToSystemFont>().TryMatch(token, out systemFont))
		{
			font = null;
			switch (systemFont)
			{
			case ReferToSystemFont.Caption:
				font = System.Drawing.SystemFonts.CaptionFont;
				break;
			case ReferToSystemFont.Icon:
				font = System.Drawing.SystemFonts.IconTitleFont;
				break;
			case ReferToSystemFont.Menu:
				font = System.Drawing.SystemFonts.MenuFont;
				break;
			case ReferToSystemFont.MessageBox:
				font = System.Drawing.SystemFonts.MessageBoxFont;
				break;
			case ReferToSystemFont.SmallCaption:
				font = System.Drawing.SystemFonts.SmallCaptionFont;
				break;
			case ReferToSystemFont.StatusBar:
				font = System.Drawing.SystemFonts.StatusFont;
				break;
			}
			components.Add(new FontFamilyDeclaration(new FontFamilyNames(new string[]
			{
				font.FontFamily.Name
			})));
			// The size keeps the keyword token as its source token and tags font.Size as points,
			// so a 9 pt system font yields a 9 pt length.
			components.Add(new FontSizeProperty(new CssSizedValue(token, new CssLength(font.Size, CssUnitType.Pt))));
			// The style flags are tested bit by bit, so a bold italic font adds both an italic
			// style component and a bold weight component.
			if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
			{
				components.Add(new FontStyleDeclaration(FontStyle.Italic));
			}
			if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
			{
				components.Add(new FontWeightDeclaration(new FontWeightValue(token, FontWeight.Bold)));
			}
			// The font is disposed only after its family name, size and style have been copied
			// into components.
			font.Dispose();
			return components;
		}
		foreach (ComponentBase component in new FontParser(GetNameToken(), tokens).Parse())
		{
			components.Add(component);
		}
		return components;
	}

	protected override ComponentList CreateInitialComponents()
	{
		ComponentList components = new ComponentList();
		components.Add(FontFamilyDeclaration.Initial);
		components.Add(FontSizeProperty.Initial);
		components.Add(FontStyleDeclaration.Initial);
		components.Add(FontWeightDeclaration.Initial);
		return components;
	}

	protected override PropertyBase<AnyValue> CreateInstance()
	{
		return new FontShorthandProperty();
	}

	private partial class FontParser
	{
		public FontParser(CssToken nameToken, IList<CssToken> tokens)
		{
			propertyToken = nameToken;
			valueTokens = tokens;
		}

		public List<ComponentBase> Parse()
		{
			List<ComponentBase> components;
			State state;
			List<CssToken> familyTokens;
			List<string> names;
			bool expectName;
			FontStyleDeclaration style;
			FontVariantDeclaration variant;
			FontWeightDeclaration weight;
			FontSizeProperty size;
			// foundStates is reset on each call, so style, variant, weight and size can each be
			// matched at most once per parse.
			foundStates = new List<State>();
			components = new List<ComponentBase>();
			state = State.None;
			familyTokens = new List<CssToken>();
			foreach (CssToken token in valueTokens)
			{
				// A divide operator switches to reading the line value from any state; the
				// operator itself adds no component.
				if (token.GetTokenType() == TokenType.OperatorDevide)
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
					// The leading keywords may come in any order. Each token is tried as style,
					// then variant, then weight, then size, skipping kinds already found. A size
					// match ends this phase by moving straight to Family.
					if (!HasFound(State.Style) && TryCreate(token, out style))
					{
						foundStates.Add(State.Style);
						components.Add(style);
						state = State.Style;
					}
					else if (!HasFound(State.Variant) && TryCreate(token, out variant))
					{
						foundStates.Add(State.Variant);
						components.Add(variant);
						state = State.Variant;
					}
					else if (!HasFound(State.Weight) && TryCreate(token, out weight))
					{
						foundStates.Add(State.Weight);
						components.Add(weight);
						state = State.Weight;
					}
					else if (!HasFound(State.Size) && TryCreate(token, out size))
					{
						foundStates.Add(State.Size);
						components.Add(size);
						state = State.Family;
					}
					else if (state == State.None)
					{
						throw new CssParseException(token);
					}
					break;
				case State.Line:
					// Only the single token after the divide is taken as the line value, stored as
					// a SingleFontFamily; later tokens go to the family list.
					components.Add(new SingleFontFamily(propertyToken, new CssToken[]
					{
						token
					}));
					state = State.Family;
					break;
				case State.Family:
					familyTokens.Add(token);
					break;
				}
			}
			// With no family tokens, the result holds only the components matched so far and has
			// no family declaration.
			if (familyTokens.Count == 0)
			{
				return components;
			}
			names = new List<string>();
			expectName = true;
			// The family tokens form comma-separated names. Tokens between two commas are joined
			// into one name with the separator from PdfNamedAction.b, so a multi-word name stays
			// whole.
			foreach (CssToken token in familyTokens)
			{
				if (expectName)
				{
					if (token.GetTokenType() == TokenType.Comma)
					{
						// A comma where a name is expected, as with a leading or doubled comma, is
						// a parse error.
						throw new CssParseException(token);
					}
					names.Add(token.GetText());
					expectName = false;
				}
				else if (token.GetTokenType() == TokenType.Comma)
				{
					expectName = true;
				}
				else
				{
					names[names.Count - 1] = string.Concat(names[names.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 10), token.GetText());
				}
			}
			// A trailing comma leaves expectName set, so the parse throws on the property name
			// token.
			if (expectName)
			{
				throw new CssParseException(propertyToken);
			}
			components.Add(new FontFamilyDeclaration(propertyToken, new FontFamilyNames(names)));
			return components;
		}

		private bool HasFound(State state)
		{
			return foundStates.Contains(state);
		}

		/// <summary>
		/// Each TryCreate overload builds its component from the single token. It logs a
		/// CssParseException and returns false, so every kind tried and rejected costs one logged
		/// error.
		/// </summary>
		private bool TryCreate(CssToken token, out FontStyleDeclaration declaration)
		{
			bool created;
			try
			{
				declaration = new FontStyleDeclaration(propertyToken, new CssToken[]
				{
					token
				});
				created = true;
			}
			catch (CssParseException ex)
			{
				CssErrorLogger.Log(ex);
				declaration = null;
				created = false;
			}
			return created;
		}

		private bool TryCreate(CssToken token, out FontVariantDeclaration declaration)
		{
			bool created;
			try
			{
				declaration = new FontVariantDeclaration(propertyToken, new CssToken[]
				{
					token
				});
				created = true;
			}
			catch (CssParseException ex)
			{
				CssErrorLogger.Log(ex);
				declaration = null;
				created = false;
			}
			return created;
		}

		private bool TryCreate(CssToken token, out FontWeightDeclaration declaration)
		{
			bool created;
			try
			{
				declaration = new FontWeightDeclaration(propertyToken, new CssToken[]
				{
					token
				});
				created = true;
			}
			catch (CssParseException ex)
			{
				CssErrorLogger.Log(ex);
				declaration = null;
				created = false;
			}
			return created;
		}

		private bool TryCreate(CssToken token, out FontSizeProperty property)
		{
			bool created;
			try
			{
				property = new FontSizeProperty(propertyToken, new CssToken[]
				{
					token
				});
				created = true;
			}
			catch (CssParseException ex)
			{
				CssErrorLogger.Log(ex);
				property = null;
				created = false;
			}
			return created;
		}
	}
}
