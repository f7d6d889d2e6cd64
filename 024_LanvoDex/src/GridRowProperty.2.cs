/*
 * Represents the grid-row property with a GridLine value. Parsing forwards the full term list to
 * the GridLine constructor. CreateGridRow supplies an auto line as the default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class GridRowProperty : PropertyBase<GridLine>
{
	internal GridRowProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.GridRow, term, terms)
	{
	}

	private GridRowProperty(GridLine value) : base(PropertyType.GridRow, value)
	{
	}

	private GridRowProperty()
	{
	}

	internal override GridLine ParseValue(IList<CssTerm> terms)
	{
		// GridLine enforces the one-or-two-term rule and throws for other token counts or types.
		return new GridLine(terms);
	}

	protected override PropertyBase<GridLine> CreateEmpty()
	{
		return new GridRowProperty();
	}

	[SpecialName]
	internal static GridRowProperty CreateGridRow()
	{
		return new GridRowProperty(GridLine.CreateAuto());
	}
}
