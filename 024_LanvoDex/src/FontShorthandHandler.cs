/*
 * Parses the font shorthand into separate component values. CollectFontValues first checks whether
 * the first token names a system font; if so, family, point size, italic and bold are read from
 * the matching SystemFonts font, otherwise FontValueBuilder walks the tokens. The builder accepts
 * style, variant and weight in any order, each at most once, then a size, after which the
 * remaining tokens are grouped into comma-separated family names; a divide operator routes the
 * next token to a FamilyNameValue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontShorthandHandler : CssListProperty
{
	private partial class FontValueBuilder
	{
		public FontValueBuilder(TokenReader propertyToken, IList<TokenReader> tokens)
		{
			syy = propertyToken;
			syz = tokens;
		}

		public List<AnimationComponent> BuildFontValues()
		{
			// sza records which parts have been accepted, so HasState can refuse a second style,
			// variant, weight or size; it is reset on every call.
			sza = new List<State>();
			List<AnimationComponent> list3 = new List<AnimationComponent>();
			State state = State.None;
			List<TokenReader> list4 = new List<TokenReader>();
			using (IEnumerator<TokenReader> enumerator = syz.GetEnumerator())
			{
				TokenReader current;
				while (enumerator.MoveNext())
				{
					current = enumerator.Current;
					if (current.wlx() == TokenType.OperatorDevide)
					{
						state = State.Line;
						continue;
					}
					// state tracks the position in the shorthand; a token that matches none of the
					// four parts raises an error only while state is still None, that is, before
					// any part was accepted.
					switch (state)
					{
					case State.None:
					case State.Style:
					case State.Variant:
					case State.Weight:
						if (!HasState(State.Style) && TryParse(current, out FontStyleValue styleValue))
						{
							sza.Add(State.Style);
							list3.Add(styleValue);
							state = State.Style;
						}
						else if (!HasState(State.Variant) && TryParse(current, out FontVariantValue variantValue))
						{
							sza.Add(State.Variant);
							list3.Add(variantValue);
							state = State.Variant;
						}
						else if (!HasState(State.Weight) && TryParse(current, out FontWeightValue weightValue))
						{
							sza.Add(State.Weight);
							list3.Add(weightValue);
							state = State.Weight;
						}
						else if (!HasState(State.Size) && TryParse(current, out FontSizeValue sizeValue))
						{
							sza.Add(State.Size);
							list3.Add(sizeValue);
							// Accepting a size moves straight to Family, so every later token
							// without a divide goes to the family list.
							state = State.Family;
						}
						else if (state == State.None)
						{
							throw new CssParseException(current);
						}
						break;
					// Only the one token after the divide is taken here; the state then moves to
					// Family for the rest.
					case State.Line:
						list3.Add(new FamilyNameValue(syy, new TokenReader[1]
						{
							current
						}));
						state = State.Family;
						break;
					case State.Family:
						list4.Add(current);
						break;
					}
				}
			}
			// Rebuilds names from tokens: words between commas are joined by single spaces, so
			// Times New Roman , serif gives two names. flag is true whenever a new name is
			// expected, so a leading comma, two commas in a row or a trailing comma throw.
			if (list4.Count != 0)
			{
				List<string> list = new List<string>();
				bool flag = true;
				using (List<TokenReader>.Enumerator enumerator2 = list4.GetEnumerator())
				{
					TokenReader current2;
					while (enumerator2.MoveNext())
					{
						current2 = enumerator2.Current;
						if (flag)
						{
							if (current2.wlx() == TokenType.Comma)
							{
								throw new CssParseException(current2);
							}
							list.Add(current2.wlu());
							flag = false;
						}
						else if (current2.wlx() == TokenType.Comma)
						{
							flag = true;
						}
						else
						{
							list[list.Count - 1] = list[list.Count - 1] + " " + current2.wlu();
						}
					}
				}
				if (flag)
				{
					throw new CssParseException(syy);
				}
				list3.Add(new FontFamilyValue(syy, new FontFamilyNames(list)));
			}
			return list3;
		}

		private bool HasState(State state)
		{
			return sza.Contains(state);
		}

		/// <summary>
		/// Each TryParse overload builds its value from the single token and treats a
		/// CssParseException from the constructor as no match, passing the exception to
		/// CssErrorLog.rcs before returning false.
		/// </summary>
		private bool TryParse(TokenReader token, out FontStyleValue value)
		{
			try
			{
				value = new FontStyleValue(syy, new TokenReader[1]
				{
					token
				});
				return true;
			}
			catch (CssParseException ex)
			{
				CssErrorLog.rcs(ex);
				value = null;
				return false;
			}
		}

		private bool TryParse(TokenReader token, out FontVariantValue value)
		{
			try
			{
				value = new FontVariantValue(syy, new TokenReader[1]
				{
					token
				});
				return true;
			}
			catch (CssParseException ex)
			{
				CssErrorLog.rcs(ex);
				value = null;
				return false;
			}
		}

		private bool TryParse(TokenReader token, out FontWeightValue value)
		{
			try
			{
				value = new FontWeightValue(syy, new TokenReader[1]
				{
					token
				});
				return true;
			}
			catch (CssParseException ex)
			{
				CssErrorLog.rcs(ex);
				value = null;
				return false;
			}
		}

		private bool TryParse(TokenReader token, out FontSizeValue value)
		{
			try
			{
				value = new FontSizeValue(syy, new TokenReader[1]
				{
					token
				});
				return true;
			}
			catch (CssParseException ex)
			{
				CssErrorLog.rcs(ex);
				value = null;
				return false;
			}
		}
	}

	internal FontShorthandHandler(TokenReader propertyToken, IList<TokenReader> tokens)
		: base(PropertyType.Font, propertyToken, tokens)
	{
	}

	private FontShorthandHandler()
	{
	}

	protected override CssComponentList CollectFontValues(IList<TokenReader> tokens, CssComponentList values)
	{
		TokenReader firstToken;
		ReferToSystemFont systemFont;
		Font font;
		if (tokens.Count == 0)
		{
			throw new CssParseException(this.ipi());
		}
		firstToken = tokens[0];
		// Only the first token is tested for a system font keyword; in that branch the other
		// tokens are not read.
		if (!new ValueResolver<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(firstToken, out systemFont))
		{
			using (List<AnimationComponent>.Enumerator enumerator = new FontValueBuilder(ipi(), tokens).BuildFontValues().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					values.Add(enumerator.Current);
				}
			}
			return values;
		}
		font = null;
		switch (systemFont)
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
		values.Add(new FontFamilyValue(new FontFamilyNames(new string[1]
		{
			font.FontFamily.Name
		})));
		// The SystemFonts size is stored in points, and firstToken is kept as the source token of
		// the size and weight terms.
		values.Add(new FontSizeValue(new ValueTerm(firstToken, new CssLength(font.Size, CssUnitType.Pt))));
		if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			values.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
		}
		if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			values.Add(new FontWeightValue(new WeightTerm(firstToken, FontWeight.Bold)));
		}
		// The Font is disposed only after all of its properties have been read.
		font.Dispose();
		return values;
	}

	protected override CssComponentList GetDefaultValues()
	{
		return new CssComponentList
		{
			FontFamilyValue.yja(),
			FontSizeValue.syw(),
			FontStyleValue.yiy(),
			FontWeightValue.aohq()
		};
	}

	protected override CssPropertyBase<CssAnimationValue> CreateHandler()
	{
		return new FontShorthandHandler();
	}
}
