/*
 * Declares the grid template property. CreateValue hands the whole token list to GridTemplateValue
 * without any reading or checks here. The value constructor is private, so CreateDefault wraps
 * GridTemplateValue.sst() through it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridTemplateProperty : PropertyBase<GridTemplateValue>
{
	internal GridTemplateProperty(CssToken owner, IList<CssToken> tokens) : base(PropertyType.GridTemplate, owner, tokens)
	{
	}

	private GridTemplateProperty(GridTemplateValue value) : base(PropertyType.GridTemplate, value)
	{
	}

	private GridTemplateProperty()
	{
	}

	internal override GridTemplateValue CreateValue(IList<CssToken> tokens)
	{
		return new GridTemplateValue(tokens);
	}

	protected override PropertyBase<GridTemplateValue> CreateInstance()
	{
		return new GridTemplateProperty();
	}

	internal static GridTemplateProperty CreateDefault()
	{
		return new GridTemplateProperty(GridTemplateValue.sst());
	}
}
