/*
 * Expands the font shorthand into separate font values. ExpandFontValues first checks whether the
 * first token is a system font keyword. If it is, the values are read from the matching
 * System.Drawing system font. Otherwise the nested FontShorthandParser walks the tokens as a small
 * state machine. The parser records each kind it accepts in a list, so style, variant, weight and
 * size are each taken at most once. It then treats the token after a divide as line height and
 * gathers the remaining tokens into comma-separated family names.
 */
using System;
using System.Collections;
using Spire;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;

internal partial class FontShorthandProperty:ShorthandProperty {
#region constructors
	internal FontShorthandProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens):base(LanvoDex.General.Paper.Css.Model.PropertyType.Font, token, tokens) {}
	private FontShorthandProperty() { }
#endregion

#region methods
	private partial class FontShorthandParser {
		/// <summary>
		/// Stores the token that is passed to every value constructor and to the final error, along
		/// with the token list to parse.
		/// </summary>
		public FontShorthandParser(CssToken token, System.Collections.Generic.IList<CssToken> tokens) { unq = token;unr = tokens; }
		public System.Collections.Generic.List<ValueItem> ParseFontValues() {
			// The list is reset on every call, so kinds accepted in an earlier parse do not carry
			// over.
			uns = new System.Collections.Generic.List<FontShorthandProperty.State>();
			System.Collections.Generic.List<ValueItem> values = new System.Collections.Generic.List<ValueItem>();
			FontShorthandProperty.State state = FontShorthandProperty.State.None;
			System.Collections.Generic.List<CssToken> familyTokens = new System.Collections.Generic.List<CssToken>();
			FontStyleValue style;
			FontVariantValue variant;
			FontWeightValue weight;
			FontSizeValue size;
			FontFamilyTermValue lineHeight;
			foreach (CssToken token in unr) {
				// A divide anywhere switches to Line, so the next token becomes the line height.
				// For example, 12px/1.5 Arial gives size, then line height 1.5, then family Arial.
				if (token.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.OperatorDevide) {
					state = FontShorthandProperty.State.Line;
					continue;
				}
				switch (state) {
					case FontShorthandProperty.State.None:
					case FontShorthandProperty.State.Style:
					case FontShorthandProperty.State.Variant:
					case FontShorthandProperty.State.Weight:
						// Kinds are tried as style, variant, weight, size, skipping any already
						// taken. Only a size match moves on to Family, so style, variant and
						// weight may come in any order before it, as in bold italic 12px.
						if (!HasState(FontShorthandProperty.State.Style) && TryParse(token, out style)) {
							uns.Add(FontShorthandProperty.State.Style);
							values.Add(style);
							state = FontShorthandProperty.State.Style;
						} else if (!HasState(FontShorthandProperty.State.Variant) && TryParse(token, out variant)) {
							uns.Add(FontShorthandProperty.State.Variant);
							values.Add(variant);
							state = FontShorthandProperty.State.Variant;
						} else if (!HasState(FontShorthandProperty.State.Weight) && TryParse(token, out weight)) {
							uns.Add(FontShorthandProperty.State.Weight);
							values.Add(weight);
							state = FontShorthandProperty.State.Weight;
						} else if (!HasState(FontShorthandProperty.State.Size) && TryParse(token, out size)) {
							uns.Add(FontShorthandProperty.State.Size);
							values.Add(size);
							state = FontShorthandProperty.State.Family;
						} else if (state == FontShorthandProperty.State.None) {
							throw new CssParseException(token);
						}
						break;
					case FontShorthandProperty.State.Line:
						// The single token after the divide is wrapped as the line-height value,
						// and every later token is read as family.
						lineHeight = new FontFamilyTermValue(unq, new CssToken[] { token});
						values.Add(lineHeight);
						state = FontShorthandProperty.State.Family;
						break;
					case FontShorthandProperty.State.Family:
						familyTokens.Add(token);
						break;
				}
			}
			// With no family tokens, as in bold 12px, no family value is added.
			if (familyTokens.Count == 0) {
				return values;
			}
			System.Collections.Generic.List<string> familyNames = new System.Collections.Generic.List<string>();
			bool expectName = true;
			// Consecutive non-comma tokens join into one name with spr111.uv() between them, so
			// Times New Roman , serif gives two names. A comma where a name is expected, at the
			// start or doubled, throws at that comma.
			foreach (CssToken familyToken in familyTokens) {
				if (expectName) {
					if (familyToken.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma) {
						throw new CssParseException(familyToken);
					}
					familyNames.Add(familyToken.yjn());
					expectName = false;
				} else if (familyToken.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma) {
					expectName = true;
				} else {
					familyNames[familyNames.Count - 1] = familyNames[familyNames.Count - 1] + spr111.uv() + familyToken.yjn();
				}
			}
			// Still expecting a name here means the list ended with a comma.
			if (expectName) {
				throw new CssParseException(unq);
			}
			values.Add(new FontFamilyValue(unq, new FontFamilyNames(familyNames)));
			return values;
		}
		private bool HasState(FontShorthandProperty.State state) {
			return uns.Contains(state);
		}
		/// <summary>
		/// Each TryParse overload lets the value's constructor decide whether the token fits. A
		/// CssParseException is logged through ErrorLogger and turned into false, so rejected
		/// attempts are logged even when a later kind accepts the token.
		/// </summary>
		private bool TryParse(CssToken token, out FontStyleValue value) {
			bool parsed;
			try{				
				value = new FontStyleValue(unq, new CssToken[] { token});
				parsed = true;
			} catch(CssParseException exception) {
				ErrorLogger.shn(exception);
				value = null;
				parsed = false;
			}
			return parsed;
		}
		private bool TryParse(CssToken token, out FontVariantValue value) {
			bool parsed;
			try{				
				value = new FontVariantValue(unq, new CssToken[] { token});
				parsed = true;
			} catch(CssParseException exception) {
				ErrorLogger.shn(exception);
				value = null;
				parsed = false;
			}
			return parsed;
		}
		private bool TryParse(CssToken token, out FontWeightValue value) {
			bool parsed;
			try{				
				value = new FontWeightValue(unq, new CssToken[] { token});
				parsed = true;
			} catch(CssParseException exception) {
				ErrorLogger.shn(exception);
				value = null;
				parsed = false;
			}
			return parsed;
		}
		private bool TryParse(CssToken token, out FontSizeValue value) {
			bool parsed;
			try{				
				value = new FontSizeValue(unq, new CssToken[] { token});
				parsed = true;
			} catch(CssParseException exception) {
				ErrorLogger.shn(exception);
				value = null;
				parsed = false;
			}
			return parsed;
		}
	}
	protected sealed override ValueList ExpandFontValues(IList<CssToken> tokens, ValueList values) {
		// Fills the given list and returns it, and an empty token list throws.
		if (tokens.Count == 0) {
			throw new CssParseException(izg());
		}
		CssToken firstToken = tokens[0];
		ReferToSystemFont systemFontKind;
		// When the first token is not a system font keyword, the whole token list goes to the
		// parser.
		if (!new EnumParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(firstToken, out systemFontKind)) {
			foreach (ValueItem item in new FontShorthandParser(izg(), tokens).ParseFontValues()) {
				values.Add(item);
			}
			return values;
		}
		// For a system font keyword only the first token is read, and any tokens after it are
		// ignored.
		System.Drawing.Font systemFont = null;
		switch (systemFontKind) {
			case ReferToSystemFont.Caption:
				systemFont = SystemFonts.CaptionFont;
				break;
			case ReferToSystemFont.Icon:
				systemFont = SystemFonts.IconTitleFont;
				break;
			case ReferToSystemFont.Menu:
				systemFont = SystemFonts.MenuFont;
				break;
			case ReferToSystemFont.MessageBox:
				systemFont = SystemFonts.MessageBoxFont;
				break;
			case ReferToSystemFont.SmallCaption:
				systemFont = SystemFonts.SmallCaptionFont;
				break;
			case ReferToSystemFont.StatusBar:
				systemFont = SystemFonts.StatusFont;
				break;
		}
		values.Add(new FontFamilyValue(new FontFamilyNames(new string[] { systemFont.FontFamily.Name})));
		// Size is taken in points from the font, so a 9-point font gives 9pt, with the keyword
		// token used for the term.
		values.Add(new FontSizeValue(new FontSizeTerm(firstToken, new CssLength(systemFont.Size, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt))));
		// Style and weight are added only when the font carries the Italic or Bold flag, and no
		// variant or line height is set here.
		if ((systemFont.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
			values.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
		}
		if ((systemFont.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
			values.Add(new FontWeightValue(new FontWeightKeyword(firstToken, LanvoDex.General.Paper.Css.Model.FontWeight.Bold)));
		}
		// The font is disposed once its family name, size and style flags have been read.
		systemFont.Dispose();
		return values;
	}
	/// <summary>
	/// Defaults cover family, size, style and weight only, with no variant.
	/// </summary>
	protected sealed override ValueList CreateDefaultValues() {
		ValueList defaults = new ValueList();
		defaults.Add(FontFamilyValue.aart());
		defaults.Add(FontSizeValue.uno());
		defaults.Add(FontStyleValue.aarr());
		defaults.Add(FontWeightValue.asrm());
		return defaults;
	}
	protected sealed override PropertyBase2<BackgroundValue> CreateInstance() {
		return new FontShorthandProperty();
	}
#endregion
}
