/*
 * Expands the CSS font shorthand into its longhand components. ParseValues first checks whether
 * the first term names a system font. If it does, it copies family, size, italic and bold from the
 * matching System.Drawing.SystemFonts font; otherwise it hands every term to FontValueParser. That
 * nested parser walks the terms once as a state machine, accepting style, variant, weight and size
 * in any order before the family, each at most once, and then groups the family terms into
 * comma-separated names.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Define the 'font' composite.
/// </summary>
internal partial class FontProperty : CssShorthandBase
{
	/// <summary>
	/// Create instance of <see cref="FontProperty"/>.
	/// </summary>
	internal FontProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.Font, A_0, A_1)
	{
	}

	/// <summary>
	/// Used by CreateEmpty to make a blank instance.
	/// </summary>
	private FontProperty()
	{
	}

	protected override ComponentList ParseValues(IList<CssTerm> A_0, ComponentList A_1)
	{
		if (A_0.Count == 0)
		{
			// An empty term list has nothing to expand, so parsing fails against the term returned
			// by jeo().
			throw new CssParseException(jeo());
		}
		var a = A_0[0];
		ReferToSystemFont b;
		// Only the first term is matched against the system-font keywords; any other first term
		// sends the whole list to the ordinary shorthand parser.
		if (!new EnumParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(a, out b))
		{
			foreach (var g in new FontValueParser(jeo(), A_0).ParseFontValues())
			{
				A_1.Add(g);
			}
			return A_1;
		}

		System.Drawing.Font c = null;
		switch (b)
		{
		case ReferToSystemFont.Caption:
			c = System.Drawing.SystemFonts.CaptionFont;
			break;
		case ReferToSystemFont.Icon:
			c = System.Drawing.SystemFonts.IconTitleFont;
			break;
		case ReferToSystemFont.Menu:
			c = System.Drawing.SystemFonts.MenuFont;
			break;
		case ReferToSystemFont.MessageBox:
			c = System.Drawing.SystemFonts.MessageBoxFont;
			break;
		case ReferToSystemFont.SmallCaption:
			c = System.Drawing.SystemFonts.SmallCaptionFont;
			break;
		case ReferToSystemFont.StatusBar:
			c = System.Drawing.SystemFonts.StatusFont;
			break;
		}

		A_1.Add(new FontFamilyProperty(new FamilyNames(new[] { c.FontFamily.Name })));
		// The system font's size is taken as points, so a 9 pt menu font becomes a 9pt length,
		// with the first term kept as the value's source term.
		A_1.Add(new FontSizeProperty(new FontSizeValue(a, new CssLength(c.Size, CssUnitType.Pt))));
		// Italic and bold are tested as flags, so a bold italic font adds both a style and a
		// weight component, and a regular font adds neither.
		if ((c.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			A_1.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
		}
		if ((c.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			A_1.Add(new FontWeightProperty(new FontWeightValue(a, LanvoDex.General.Paper.Css.Model.FontWeight.Bold)));
		}
		// The font is disposed once its name, size and style have been copied into components.
		c.Dispose();
		return A_1;
	}

	protected override ComponentList CreateDefaultValues()
	{
		// Defaults cover family, size, style and weight; no variant component is added here.
		var a = new ComponentList();
		a.Add(FontFamilyProperty.aazb());
		a.Add(FontSizeProperty.CreateDefault());
		a.Add(FontStyleProperty.aayz());
		a.Add(FontWeightProperty.asyn());
		return a;
	}

	protected override CssProperty2<BackgroundValue> CreateEmpty()
	{
		return new FontProperty();
	}

	private partial class FontValueParser
	{
		public FontValueParser(CssTerm A_0, IList<CssTerm> A_1)
		{
			utf = A_0;
			utg = A_1;
		}

		public List<CssValueItem> ParseFontValues()
		{
			// The list of kinds already seen is reset on each call, so style, variant, weight and
			// size can each be accepted at most once per parse.
			uth = new List<State>();
			var a = new List<CssValueItem>();
			var b = State.None;
			var c = new List<CssTerm>();

			using (var o = utg.GetEnumerator())
			{
				while (o.MoveNext())
				{
					var d = o.Current;
					// A divide operator switches to Line state, so the next term is read as the
					// value after the slash.
					if (d.yrc() == TokenType.OperatorDevide)
					{
						b = State.Line;
						continue;
					}

					switch (b)
					{
					case State.Size:
						continue;
					// The single term after the slash is wrapped as a FontFamilyValue, and the
					// parser moves on to collecting family terms.
					case State.Line:
						var i = new FontFamilyValue(utf, new[] { d });
						a.Add(i);
						b = State.Family;
						continue;
					// In Family state every remaining term, commas included, is gathered for the
					// name grouping below.
					case State.Family:
						c.Add(d);
						continue;
					case State.None:
					case State.Style:
					case State.Variant:
					case State.Weight:
						break;
					default:
						continue;
					}

					FontStyleProperty e;
					// Style, variant, weight and size are tried in that order, so a term that fits
					// an earlier kind is taken by it first.
					if (!HasState(State.Style) && TryParse(d, out e))
					{
						uth.Add(State.Style);
						a.Add(e);
						b = State.Style;
						continue;
					}

					FontVariantProperty f;
					if (!HasState(State.Variant) && TryParse(d, out f))
					{
						uth.Add(State.Variant);
						a.Add(f);
						b = State.Variant;
						continue;
					}

					FontWeightProperty g;
					if (!HasState(State.Weight) && TryParse(d, out g))
					{
						uth.Add(State.Weight);
						a.Add(g);
						b = State.Weight;
						continue;
					}

					FontSizeProperty h;
					if (!HasState(State.Size) && TryParse(d, out h))
					{
						uth.Add(State.Size);
						a.Add(h);
						// A size ends the prefix: later terms go to the family list, except that a
						// slash still switches to Line state.
						b = State.Family;
						continue;
					}

					// An unrecognized term is an error only before anything has matched; after a
					// style, variant or weight it is skipped.
					if (b == State.None)
					{
						throw new CssParseException(d);
					}
				}
			}

			// Without family terms, the components found so far are returned as they are.
			if (c.Count == 0)
			{
				return a;
			}

			// Family terms are grouped at commas. For example, Times New Roman , serif gives two
			// names, the first built from three terms.
			var l = new List<string>();
			var m = true;
			foreach (var n in c)
			{
				if (m)
				{
					// A comma where a name should start, as in a leading or doubled comma, is
					// rejected.
					if (n.yrc() == TokenType.Comma)
					{
						throw new CssParseException(n);
					}
					l.Add(n.yqz());
					m = false;
				}
				else if (n.yrc() == TokenType.Comma)
				{
					m = true;
				}
				else
				{
					// A further term without a comma before it extends the current name, joined
					// with the separator string from PdfNamedAction.b.
					l[l.Count - 1] = string.Concat(l[l.Count - 1], PdfNamedAction.b("", 11), n.yqz());
				}
			}

			// A list ending in a comma leaves a name expected but missing, so parsing fails
			// against the property term.
			if (m)
			{
				throw new CssParseException(utf);
			}
			a.Add(new FontFamilyProperty(utf, new FamilyNames(l)));
			return a;
		}

		private bool HasState(State A_0)
		{
			return uth.Contains(A_0);
		}

		/// <summary>
		/// Each TryParse overload builds the longhand from the one term. On CssParseException it
		/// logs the exception and returns false with a null result, which lets the caller try the
		/// next kind.
		/// </summary>
		private bool TryParse(CssTerm A_0, out FontStyleProperty A_1)
		{
			try
			{
				A_1 = new FontStyleProperty(utf, new[] { A_0 });
				return true;
			}
			catch (CssParseException ex)
			{
				Logger.snb(ex);
				A_1 = null;
				return false;
			}
		}

		private bool TryParse(CssTerm A_0, out FontVariantProperty A_1)
		{
			try
			{
				A_1 = new FontVariantProperty(utf, new[] { A_0 });
				return true;
			}
			catch (CssParseException ex)
			{
				Logger.snb(ex);
				A_1 = null;
				return false;
			}
		}

		private bool TryParse(CssTerm A_0, out FontWeightProperty A_1)
		{
			try
			{
				A_1 = new FontWeightProperty(utf, new[] { A_0 });
				return true;
			}
			catch (CssParseException ex)
			{
				Logger.snb(ex);
				A_1 = null;
				return false;
			}
		}

		private bool TryParse(CssTerm A_0, out FontSizeProperty A_1)
		{
			try
			{
				A_1 = new FontSizeProperty(utf, new[] { A_0 });
				return true;
			}
			catch (CssParseException ex)
			{
				Logger.snb(ex);
				A_1 = null;
				return false;
			}
		}
	}
}
