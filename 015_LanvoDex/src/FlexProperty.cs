/*
 * Expands the flex shorthand into grow, shrink and basis component declarations. For none and for
 * the defaults, all three are added in that order, while parsed input adds only the components it
 * names.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Math;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class FlexProperty : CompositeProperty
{
	internal FlexProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Flex, token, values)
	{
	}

	private FlexProperty()
	{
	}

	/// <summary>
	/// Reads up to three tokens. The first is the grow factor, a numeric second becomes shrink and
	/// any other second becomes basis, and a third is taken as basis. Example: 1 2 10px gives grow
	/// 1, shrink 2 and basis 10px, while 1 10px gives grow 1 and basis 10px. Tokens past the third
	/// are not read.
	/// </summary>
	protected override DeclarationList ParseComponents(IList<CssToken> values, DeclarationList components)
	{
		IEnumerator<CssToken> enumerator = values.GetEnumerator();
		// An empty value list is an error reported against the owner.
		if (!enumerator.MoveNext())
		{
			throw new CssUnexpectedTokenException(base.GetOwner());
		}
		// The none keyword fills all three components from fixed values instead of tokens.
		if (enumerator.Current.Type() == TokenType.KeywordNone)
		{
			components.Add(new CssFlexGrowComponent(CssNumberValue.imy()));
			components.Add(new FlexShrinkProperty(CssNumberValue.imy()));
			components.Add(new CssFlexBasisComponent(CssNumberValue.ine()));
			return components;
		}
		// The first token is checked against the Number type before it becomes the grow component.
		BoxSideSplitter.uks(enumerator.Current, TokenType.Number);
		components.Add(new CssFlexGrowComponent(base.GetOwner(), new CssToken[]
		{
			enumerator.Current
		}));
		// A single token adds only the grow component.
		if (!enumerator.MoveNext())
		{
			return components;
		}
		if (enumerator.Current.Type() == TokenType.Number)
		{
			components.Add(new FlexShrinkProperty(base.GetOwner(), new CssToken[]
			{
				enumerator.Current
			}));
		}
		else
		{
			components.Add(new CssFlexBasisComponent(base.GetOwner(), new CssToken[]
			{
				enumerator.Current
			}));
		}
		if (enumerator.MoveNext())
		{
			components.Add(new CssFlexBasisComponent(base.GetOwner(), new CssToken[]
			{
				enumerator.Current
			}));
		}
		return components;
	}

	protected override DeclarationList DefaultComponents()
	{
		DeclarationList components = new DeclarationList();
		components.Add(CssFlexGrowComponent.abrv());
		components.Add(FlexShrinkProperty.CreateInitial());
		components.Add(CssFlexBasisComponent.imv());
		return components;
	}

	protected override PropertyBase<PropertyValue> CreateInstance()
	{
		return new FlexProperty();
	}
}
