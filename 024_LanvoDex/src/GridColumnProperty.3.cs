/*
 * Represents the grid-column property, whose value is a GridLine. Parsing hands the whole term
 * list to the GridLine constructor. CreateGridColumn builds an auto line from
 * GridLine.CreateAuto().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class GridColumnProperty : PropertyBase<GridLine>
{
	internal GridColumnProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.GridColumn, term, terms)
	{
	}

	private GridColumnProperty(GridLine value) : base(PropertyType.GridColumn, value)
	{
	}

	private GridColumnProperty()
	{
	}

	internal override GridLine ParseValue(IList<CssTerm> terms)
	{
		// Passes the full term list, so GridLine applies its own one-or-two-term rules and
		// exceptions.
		return new GridLine(terms);
	}

	protected override PropertyBase<GridLine> CreateEmpty()
	{
		return new GridColumnProperty();
	}

	[SpecialName]
	internal static GridColumnProperty CreateGridColumn()
	{
		return new GridColumnProperty(GridLine.CreateAuto());
	}
}
