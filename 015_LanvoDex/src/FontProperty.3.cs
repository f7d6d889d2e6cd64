/*
 * Expands the font shorthand into separate font declarations. If the first token names a system
 * font, its family, point size, italic flag and bold flag come from System.Drawing.SystemFonts.
 * Otherwise FontValueParser walks the tokens with a small state machine. Style, variant, weight
 * and size come first, then an optional slash and line-height, then a comma-separated family list.
 * CreateInitialValues gives the defaults for family, size, style and weight.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : CompositeProperty
{
	internal FontProperty(CssToken owner, IList<CssToken> tokens) : base(PropertyType.Font, owner, tokens)
	{
	}

	private FontProperty()
	{
	}

	protected override DeclarationList AppendComponents(IList<CssToken> tokens, DeclarationList declarations)
	{
		// An empty value is rejected, and the owner token serves as the error location.
		if (tokens.Count == 0)
		{
			throw new CssUnexpectedTokenException(this.GetOwner());
		}
		CssToken token = tokens[0];
		ReferToSystemFont systemFont;
		// Only the first token decides the path. If it is not a system-font keyword, the whole
		// list is parsed as ordinary shorthand.
		if (!new StructReader<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(token, out systemFont))
		{
			foreach (CssPropertyBase component in new FontValueParser(this.GetOwner(), tokens).ParseComponents())
			{
				declarations.Add(component);
			}
			return declarations;
		}
		System.Drawing.Font font = null;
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
		declarations.Add(new FontFamilyProperty(new FamilyNameList(new string[]
		{
			font.FontFamily.Name
		})));
		// The system font's Size is recorded with the point unit.
		declarations.Add(new FontSizeProperty(new FontSizeProperty2(token, new CssLength2(font.Size, CssUnitType.Pt))));
		// Only the italic and bold flags are carried over. When a flag is absent, no style or
		// weight declaration is added at all.
		if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
		{
			declarations.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
		}
		if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
		{
			declarations.Add(new FontWeightComponent(new FontFamily2(token, FontWeight.Bold)));
		}
		// Each SystemFonts property returns a new Font, so it is disposed once its values have
		// been copied.
		font.Dispose();
		return declarations;
	}

	protected override DeclarationList CreateInitialValues()
	{
		// Supplies one initial declaration each for family, size (medium via CreateDefault), style
		// (normal) and weight.
		DeclarationList list = new DeclarationList();
		list.Add(FontFamilyProperty.CreateInitial());
		list.Add(FontSizeProperty.CreateDefault());
		list.Add(FontStyleProperty.CreateNormal());
		list.Add(FontWeightComponent.aobx());
		return list;
	}

	protected override PropertyBase<PropertyValue> CreateInstance()
	{
		return new FontProperty();
	}

	private partial class FontValueParser
	{
		public FontValueParser(CssToken owner, IList<CssToken> tokens)
		{
			// ssz, the owner token, is the error location and the owner of every component built.
			// sta holds the tokens to parse.
			this.ssz = owner;
			this.sta = tokens;
		}

		public List<CssPropertyBase> ParseComponents()
		{
			// stb records which component kinds have been accepted in this call, so style,
			// variant, weight and size are each taken at most once.
			this.stb = new List<FontProperty.State>();
			List<CssPropertyBase> components = new List<CssPropertyBase>();
			FontProperty.State state = FontProperty.State.None;
			List<CssToken> familyTokens = new List<CssToken>();
			IEnumerator<CssToken> enumerator = this.sta.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CssToken token = enumerator.Current;
					// A slash always switches to the line-height state, whatever came before. For
					// "12pt/1.5 Arial", 12pt becomes the size, 1.5 becomes the line-height and
					// Arial becomes the family.
					if (token.Type() == TokenType.OperatorDevide)
					{
						state = FontProperty.State.Line;
						continue;
					}
					FontStyleProperty style;
					FontVariantComponent variant;
					FontWeightComponent weight;
					FontSizeProperty size;
					switch (state)
					{
					case FontProperty.State.None:
					case FontProperty.State.Style:
					case FontProperty.State.Variant:
					case FontProperty.State.Weight:
						// The parsers are tried in the order style, variant, weight, size. A token
						// that more than one unused parser accepts goes to the earliest one.
						if (!this.HasState(FontProperty.State.Style) && this.TryParseStyle(token, out style))
						{
							this.stb.Add(FontProperty.State.Style);
							components.Add(style);
							state = FontProperty.State.Style;
						}
						else if (!this.HasState(FontProperty.State.Variant) && this.TryParseVariant(token, out variant))
						{
							this.stb.Add(FontProperty.State.Variant);
							components.Add(variant);
							state = FontProperty.State.Variant;
						}
						else if (!this.HasState(FontProperty.State.Weight) && this.TryParseWeight(token, out weight))
						{
							this.stb.Add(FontProperty.State.Weight);
							components.Add(weight);
							state = FontProperty.State.Weight;
						}
						else if (!this.HasState(FontProperty.State.Size) && this.TryParseSize(token, out size))
						{
							this.stb.Add(FontProperty.State.Size);
							components.Add(size);
							// After the size, every later token except a slash is collected as
							// family text.
							state = FontProperty.State.Family;
						}
						else if (state == FontProperty.State.None)
						{
							throw new CssUnexpectedTokenException(token);
						}
						break;
					case FontProperty.State.Line:
						// The single token after the slash is wrapped as the line-height
						// component. Everything after it is family text.
						components.Add(new FontNameComponent(this.ssz, new CssToken[]
						{
							token
						}));
						state = FontProperty.State.Family;
						break;
					case FontProperty.State.Family:
						familyTokens.Add(token);
						break;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			// Without family tokens, no family declaration is produced.
			if (familyTokens.Count == 0)
			{
				return components;
			}
			// Commas separate family names. Adjacent non-comma tokens join into one name with "\0"
			// between them, so "Times New Roman, serif" gives "Times\0New\0Roman" and "serif".
			List<string> names = new List<string>();
			bool expectName = true;
			foreach (CssToken token in familyTokens)
			{
				if (expectName)
				{
					if (token.Type() == TokenType.Comma)
					{
						// A leading comma, or two commas in a row, leaves an empty name and is
						// rejected.
						throw new CssUnexpectedTokenException(token);
					}
					names.Add(token.Value());
					expectName = false;
				}
				else if (token.Type() == TokenType.Comma)
				{
					expectName = true;
				}
				else
				{
					names[names.Count - 1] = names[names.Count - 1] + "\0" + token.Value();
				}
			}
			// A trailing comma leaves a name expected but never supplied, so it throws at the
			// owner token.
			if (expectName)
			{
				throw new CssUnexpectedTokenException(this.ssz);
			}
			components.Add(new FontFamilyProperty(this.ssz, new FamilyNameList(names)));
			return components;
		}

		/// <summary>
		/// Checks whether a component kind has already been accepted in this parse.
		/// </summary>
		private bool HasState(FontProperty.State state)
		{
			return this.stb.Contains(state);
		}

		/// <summary>
		/// Tries to build the component from the single token. A CssUnexpectedTokenException means
		/// "not this kind". It first goes to ResourceStyleResolver.RethrowIfEnabled, and if that
		/// returns, false is reported. Other exceptions propagate. The three methods below follow
		/// the same pattern.
		/// </summary>
		private bool TryParseStyle(CssToken token, out FontStyleProperty result)
		{
			bool success;
			try
			{
				result = new FontStyleProperty(this.ssz, new CssToken[]
				{
					token
				});
				success = true;
			}
			catch (CssUnexpectedTokenException ex)
			{
				ResourceStyleResolver.RethrowIfEnabled(ex);
				result = null;
				success = false;
			}
			return success;
		}

		private bool TryParseVariant(CssToken token, out FontVariantComponent result)
		{
			bool success;
			try
			{
				result = new FontVariantComponent(this.ssz, new CssToken[]
				{
					token
				});
				success = true;
			}
			catch (CssUnexpectedTokenException ex)
			{
				ResourceStyleResolver.RethrowIfEnabled(ex);
				result = null;
				success = false;
			}
			return success;
		}

		private bool TryParseWeight(CssToken token, out FontWeightComponent result)
		{
			bool success;
			try
			{
				result = new FontWeightComponent(this.ssz, new CssToken[]
				{
					token
				});
				success = true;
			}
			catch (CssUnexpectedTokenException ex)
			{
				ResourceStyleResolver.RethrowIfEnabled(ex);
				result = null;
				success = false;
			}
			return success;
		}

		private bool TryParseSize(CssToken token, out FontSizeProperty result)
		{
			bool success;
			try
			{
				result = new FontSizeProperty(this.ssz, new CssToken[]
				{
					token
				});
				success = true;
			}
			catch (CssUnexpectedTokenException ex)
			{
				ResourceStyleResolver.RethrowIfEnabled(ex);
				result = null;
				success = false;
			}
			return success;
		}
	}
}
