/*
 * Resolves the font shorthand into separate font declarations. A leading system-font keyword is
 * read from System.Drawing SystemFonts and becomes family, size and, where set, italic and bold
 * declarations. Any other value goes to FontShorthandParser, which walks the terms through a small
 * state machine for style, variant, weight and size, a slash-introduced term, and then
 * comma-separated family names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : CssPropertyParser
{
	internal FontProperty(CssTerm name, IList<CssTerm> values) : base(PropertyType.Font, name, values)
	{
	}

	private FontProperty()
	{
	}

	protected override PropertyList ResolveFontDeclarations(IList<CssTerm> terms, PropertyList declarations)
	{
		if (terms.Count == 0)
		{
			throw new ParseException2(GetPropertyTerm());
		}
		CssTerm firstTerm = terms[0];
		// Only the first term is tested for a system-font keyword; if it matches, the remaining
		// terms are ignored.
		if (new TryParser<ReferToSystemFont>().TryParse(firstTerm, out var systemFont))
		{
			Font font = null;
			if (systemFont == ReferToSystemFont.Caption)
			{
				font = SystemFonts.CaptionFont;
			}
			else if (systemFont == ReferToSystemFont.Icon)
			{
				font = SystemFonts.IconTitleFont;
			}
			else if (systemFont == ReferToSystemFont.Menu)
			{
				font = SystemFonts.MenuFont;
			}
			else if (systemFont == ReferToSystemFont.MessageBox)
			{
				font = SystemFonts.MessageBoxFont;
			}
			else if (systemFont == ReferToSystemFont.SmallCaption)
			{
				font = SystemFonts.SmallCaptionFont;
			}
			else if (systemFont == ReferToSystemFont.StatusBar)
			{
				font = SystemFonts.StatusFont;
			}
			declarations.Add(new FontFamilyNamesDeclaration(new StringListValue(new string[] { font.FontFamily.Name })));
			// The system font's size is taken as a point length, with the keyword term as the
			// source term.
			declarations.Add(new FontSizeDeclaration(new FontSizeValue(firstTerm, new LengthValue2(font.Size, CssUnitType.Pt))));
			// Style flags are tested bit by bit, so a bold italic font adds both declarations and
			// a regular one adds neither.
			if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
			{
				declarations.Add(new FontStyleDeclaration(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
			}
			if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
			{
				declarations.Add(new FontWeightDeclaration(new FontWeightValue(firstTerm, FontWeight.Bold)));
			}
			// The Font is disposed only after its family name, size and style have been copied
			// out.
			font.Dispose();
			return declarations;
		}
		foreach (CssProperty item in new FontShorthandParser(GetPropertyTerm(), terms).ParseShorthand())
		{
			declarations.Add(item);
		}
		return declarations;
	}

	protected override PropertyList GetDefaultDeclarations()
	{
		return new PropertyList
		{
			FontFamilyNamesDeclaration.CreateDefault(),
			FontSizeDeclaration.CreateDefault(),
			FontStyleDeclaration.CreateDefault(),
			FontWeightDeclaration.CreateDefault()
		};
	}

	protected override CssProperty3<HandlerValue> CreateInstance()
	{
		return new FontProperty();
	}

	private partial class FontShorthandParser
	{
		public FontShorthandParser(CssTerm property, IList<CssTerm> values)
		{
			Property = property;
			Values = values;
		}

		/// <summary>
		/// FoundStates is reset on each call. Each term is probed as style, variant, weight and
		/// size in that order, and each part can match only once; matching size switches to family
		/// mode.
		/// </summary>
		public List<CssProperty> ParseShorthand()
		{
			FoundStates = new List<State>();
			List<CssProperty> list = new List<CssProperty>();
			State state = State.None;
			List<CssTerm> familyTerms = new List<CssTerm>();
			using (IEnumerator<CssTerm> enumerator = Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					CssTerm current = enumerator.Current;
					// A slash in any state makes the next term a FontFamilyDeclaration, and the
					// terms after it are treated as family names.
					if (current.GetTokenType() == TokenType.OperatorDevide)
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
						// Example: in "bold 12pt Arial", bold fails style and variant and matches
						// weight; 12pt fails style and variant, skips weight and matches size;
						// Arial becomes a family term.
						if (!HasState(State.Style) && TryCreate(current, out FontStyleDeclaration style))
						{
							FoundStates.Add(State.Style);
							list.Add(style);
							state = State.Style;
						}
						else if (!HasState(State.Variant) && TryCreate(current, out FontVariantDeclaration variant))
						{
							FoundStates.Add(State.Variant);
							list.Add(variant);
							state = State.Variant;
						}
						else if (!HasState(State.Weight) && TryCreate(current, out FontWeightDeclaration weight))
						{
							FoundStates.Add(State.Weight);
							list.Add(weight);
							state = State.Weight;
						}
						else if (!HasState(State.Size) && TryCreate(current, out FontSizeDeclaration size))
						{
							FoundStates.Add(State.Size);
							list.Add(size);
							state = State.Family;
						}
						else if (state == State.None)
						{
							throw new ParseException2(current);
						}
						break;
					case State.Line:
						list.Add(new FontFamilyDeclaration(Property, new CssTerm[] { current }));
						state = State.Family;
						break;
					case State.Family:
						familyTerms.Add(current);
						break;
					}
				}
			}
			// Family terms are joined into names: consecutive words share one name with spaces
			// between them and a comma starts a new name, so "Times New Roman , serif" yields two
			// names.
			if (familyTerms.Count != 0)
			{
				List<string> names = new List<string>();
				bool flag = true;
				using (IEnumerator<CssTerm> enumerator2 = familyTerms.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						CssTerm current2 = enumerator2.Current;
						if (flag)
						{
							// A comma where a name should begin, such as a leading or doubled
							// comma, is an error.
							if (current2.GetTokenType() == TokenType.Comma)
							{
								throw new ParseException2(current2);
							}
							names.Add(current2.GetText());
							flag = false;
						}
						else if (current2.GetTokenType() == TokenType.Comma)
						{
							flag = true;
						}
						else
						{
							names[names.Count - 1] += ' ' + current2.GetText();
						}
					}
				}
				// Ending on a comma leaves a name unfinished, which is reported against the
				// property term.
				if (flag)
				{
					throw new ParseException2(Property);
				}
				list.Add(new FontFamilyNamesDeclaration(Property, new StringListValue(names)));
			}
			return list;
		}

		private bool HasState(State state)
		{
			return FoundStates.Contains(state);
		}

		/// <summary>
		/// Each probe builds the declaration and treats a ParseException2 as a failed match; the
		/// exception is still written to ErrorLog, so every failed probe leaves a log entry.
		/// </summary>
		private bool TryCreate(CssTerm term, out FontStyleDeclaration declaration)
		{
			bool result;
			try
			{
				declaration = new FontStyleDeclaration(Property, new CssTerm[] { term });
				result = true;
			}
			catch (ParseException2 exception)
			{
				ErrorLog.Log(exception);
				declaration = null;
				result = false;
			}
			return result;
		}

		private bool TryCreate(CssTerm term, out FontVariantDeclaration declaration)
		{
			bool result;
			try
			{
				declaration = new FontVariantDeclaration(Property, new CssTerm[] { term });
				result = true;
			}
			catch (ParseException2 exception)
			{
				ErrorLog.Log(exception);
				declaration = null;
				result = false;
			}
			return result;
		}

		private bool TryCreate(CssTerm term, out FontWeightDeclaration declaration)
		{
			bool result;
			try
			{
				declaration = new FontWeightDeclaration(Property, new CssTerm[] { term });
				result = true;
			}
			catch (ParseException2 exception)
			{
				ErrorLog.Log(exception);
				declaration = null;
				result = false;
			}
			return result;
		}

		private bool TryCreate(CssTerm term, out FontSizeDeclaration declaration)
		{
			bool result;
			try
			{
				declaration = new FontSizeDeclaration(Property, new CssTerm[] { term });
				result = true;
			}
			catch (ParseException2 exception)
			{
				ErrorLog.Log(exception);
				declaration = null;
				result = false;
			}
			return result;
		}
	}
}
