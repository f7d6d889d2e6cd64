/*
 * Holds grid-template as a GridTemplateValue. ParseValue passes the whole term list to the
 * GridTemplateValue constructor, which interprets it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class GridTemplateProperty : CssProperty2<GridTemplateValue>
{
	internal GridTemplateProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.GridTemplate, A_0, A_1)
	{
	}

	/// <summary>
	/// This constructor is private, so a ready value reaches an instance only through
	/// CreateDefault.
	/// </summary>
	private GridTemplateProperty(GridTemplateValue A_0)
		: base(PropertyType.GridTemplate, A_0)
	{
	}

	private GridTemplateProperty()
	{
	}

	internal override GridTemplateValue ParseValue(IList<CssTerm> A_0)
	{
		return new GridTemplateValue(A_0);
	}

	protected override CssProperty2<GridTemplateValue> CreateEmpty()
	{
		return new GridTemplateProperty();
	}

	[SpecialName]
	internal static GridTemplateProperty CreateDefault()
	{
		// The default value comes from GridTemplateValue.usz().
		return new GridTemplateProperty(GridTemplateValue.usz());
	}
}
