/*
 * Declares the grid row sizing property as a typed number value built from the first value a
 * ValueReader yields. The value constructor is private, so in this file only CreateDefault uses
 * it. CreateDefault pairs CssToken.CreateEmpty() with CssLength.ahee().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowSizingProperty : PropertyBase<CssNumberValue>
{
	internal GridRowSizingProperty(CssToken owner, IList<CssToken> tokens) : base(PropertyType.GridRowSizing, owner, tokens)
	{
	}

	private GridRowSizingProperty(CssNumberValue value) : base(PropertyType.GridRowSizing, value)
	{
	}

	private GridRowSizingProperty()
	{
	}

	internal override CssNumberValue CreateValue(IList<CssToken> tokens)
	{
		ValueReader reader = new ValueReader(this.GetOwner(), tokens);
		return new CssNumberValue(reader.FirstValue());
	}

	protected override PropertyBase<CssNumberValue> CreateInstance()
	{
		return new GridRowSizingProperty();
	}

	internal static GridRowSizingProperty CreateDefault()
	{
		return new GridRowSizingProperty(new CssNumberValue(CssToken.CreateEmpty(), CssLength.ahee()));
	}
}
