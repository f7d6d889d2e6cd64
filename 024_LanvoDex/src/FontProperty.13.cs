/*
 * Parses the CSS font shorthand into a list of longhand items. Parse first checks whether the
 * first token names a system font; if so, it reads that font from System.Drawing.SystemFonts and
 * emits a family, a point size and, when set, an italic style and a bold weight. Otherwise the
 * nested FontValueParser walks the tokens once. It matches style, variant, weight and size in any
 * order up to the size, treats the token after a divide operator as a fallback item, and gathers
 * the rest as family names. A states list records which longhands have already matched, so each is
 * accepted at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : FontBaseProperty
{
	private partial class FontValueParser
	{
		/// <summary>
		/// Keeps the shorthand's source, used for every produced item and exception, and the token
		/// list that ParseValues walks.
		/// </summary>
		public FontValueParser(CssValue source, IList<CssValue> values)
		{
			this.source = source;
			this.values = values;
		}
		public List<CssValueItem> ParseValues()
		{
			List<CssValueItem> list = new List<CssValueItem>();
			// states records which longhands have matched so far, while state is only the current
			// phase of the walk; both start fresh on each call.
			this.states = new List<State>();
			State state = State.None;
			List<CssValue> familyTokens = new List<CssValue>();
			using (IEnumerator<CssValue> enumerator = this.values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CssValue token = enumerator.Current;
					// A divide operator switches to the Line phase from any phase, so the very
					// next token is taken as the item after the slash.
					if (token.xos() == TokenType.OperatorDevide)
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
						// The phases before the size fall through to the matching attempts below.
						// The Size phase skips tokens, and a matched size moves straight to Family
						// anyway.
						break;
					case State.Size:
						continue;
					case State.Line:
						// The single token after the slash becomes a FontFamilyFallback item, and
						// every later token is gathered into the family list.
						list.Add(new FontFamilyFallback(source, new CssValue[] { token }));
						state = State.Family;
						continue;
					case State.Family:
						familyTokens.Add(token);
						continue;
					default:
						continue;
					}
					// A token is tried as style, then variant, then weight, then size, and the
					// first unused longhand that accepts it wins. For example, if A parses only as
					// a style, B only as a weight and C as a size, then tokens A B C D give style,
					// weight, size, and D starts the family.
					if (!HasState(State.Style) && TryParse(token, out FontStyleValue style))
					{
						this.states.Add(State.Style);
						list.Add(style);
						state = State.Style;
						continue;
					}
					if (!HasState(State.Variant) && TryParse(token, out FontVariantValue variant))
					{
						this.states.Add(State.Variant);
						list.Add(variant);
						state = State.Variant;
						continue;
					}
					if (!HasState(State.Weight) && TryParse(token, out FontWeightValue weight))
					{
						this.states.Add(State.Weight);
						list.Add(weight);
						state = State.Weight;
						continue;
					}
					if (!HasState(State.Size) && TryParse(token, out FontSizeProperty size))
					{
						this.states.Add(State.Size);
						list.Add(size);
						// A size ends the optional prefix: every later token except a slash is
						// family text.
						state = State.Family;
						continue;
					}
					// A token matching no longhand throws only before anything has matched; in the
					// Style, Variant or Weight phase it is dropped silently.
					if (state == State.None)
					{
						throw new CssParseException(token);
					}
				}
			}
			// Family tokens are split on commas, and neighbouring non-comma tokens are joined into
			// one name with the separator from PdfNamedAction.b. So tokens A B , C yield two
			// names: A, separator, B as one, and C as the other.
			if (familyTokens.Count != 0)
			{
				List<string> names = new List<string>();
				bool expectName = true;
				foreach (CssValue token in familyTokens)
				{
					if (expectName)
					{
						// A comma where a name is expected means a leading or doubled comma, which
						// is rejected.
						if (token.xos() == TokenType.Comma)
						{
							throw new CssParseException(token);
						}
						names.Add(token.xop());
						expectName = false;
					}
					else if (token.xos() == TokenType.Comma)
					{
						expectName = true;
					}
					else
					{
						names[names.Count - 1] = string.Concat(names[names.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 2), token.xop());
					}
				}
				// Still expecting a name here means the list ended with a comma.
				if (expectName)
				{
					throw new CssParseException(source);
				}
				list.Add(new FontFamilyValue(source, new FontFamilyNames(names)));
			}
			return list;
		}
		private bool HasState(State state)
		{
			return this.states.Contains(state);
		}
		/// <summary>
		/// Each TryParse builds the longhand from a single token and turns a CssParseException into
		/// false after logging it. Every failed attempt in the matching chain is therefore logged,
		/// even when a later attempt succeeds.
		/// </summary>
		private bool TryParse(CssValue token, out FontStyleValue result)
		{
			try
			{
				result = new FontStyleValue(source, new CssValue[] { token });
				return true;
			}
			catch (CssParseException exception)
			{
				CssLogger.rug(exception);
				result = null;
				return false;
			}
		}
		private bool TryParse(CssValue token, out FontVariantValue result)
		{
			try
			{
				result = new FontVariantValue(source, new CssValue[] { token });
				return true;
			}
			catch (CssParseException exception)
			{
				CssLogger.rug(exception);
				result = null;
				return false;
			}
		}
		private bool TryParse(CssValue token, out FontWeightValue result)
		{
			try
			{
				result = new FontWeightValue(source, new CssValue[] { token });
				return true;
			}
			catch (CssParseException exception)
			{
				CssLogger.rug(exception);
				result = null;
				return false;
			}
		}
		private bool TryParse(CssValue token, out FontSizeProperty result)
		{
			try
			{
				result = new FontSizeProperty(source, new CssValue[] { token });
				return true;
			}
			catch (CssParseException exception)
			{
				CssLogger.rug(exception);
				result = null;
				return false;
			}
		}
	}
	internal FontProperty(CssValue source, IList<CssValue> values) : base(PropertyType.Font, source, values)
	{
	}
	private FontProperty()
	{
	}
	protected override CssValueList Parse(IList<CssValue> values, CssValueList result)
	{
		// An empty token list is rejected using the property's own source from ivs.
		if (values.Count == 0)
		{
			throw new CssParseException(ivs());
		}
		CssValue value = values[0];
		ReferToSystemFont referToSystemFont = default(ReferToSystemFont);
		// Only the first token is checked for a system font keyword, and in that branch the
		// remaining tokens are never read.
		if (!new EnumParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(value, out referToSystemFont))
		{
			using (List<CssValueItem>.Enumerator enumerator = new FontValueParser(ivs(), values).ParseValues().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CssValueItem current = enumerator.Current;
					result.Add(current);
				}
			}
			return result;
		}
		// Each branch reads a SystemFonts property, which returns a new Font; it is disposed once
		// its family, size and style have been copied out.
		System.Drawing.Font font = null;
		switch (referToSystemFont)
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
		result.Add(new FontFamilyValue(new FontFamilyNames(new string[1] { font.FontFamily.Name })));
		// The font's Size is taken as points, so a 9-point system font yields a 9pt font-size
		// item.
		result.Add(new FontSizeProperty(new FontSizeValue(value, new CssDimension(font.Size, CssUnitType.Pt))));
		// Italic and bold are added only when set, so a plain system font emits no style or weight
		// item.
		if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			result.Add(new FontStyleValue(FontStyle.Italic));
		}
		if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			result.Add(new FontWeightValue(new FontWeightKeyword(value, FontWeight.Bold)));
		}
		font.Dispose();
		return result;
	}
	protected override CssValueList DefaultValues()
	{
		// The defaults are four items, in family, size, style and weight order.
		CssValueList values = new CssValueList();
		values.Add(FontFamilyValue.zsn());
		values.Add(FontSizeProperty.InitialValue());
		values.Add(FontStyleValue.zsl());
		values.Add(FontWeightValue.aqvv());
		return values;
	}
	protected override CssProperty2<CssValueBase> Create()
	{
		return new FontProperty();
	}
}
