/*
 * Represents the grid-cell property as a GridCellValue. Parsing advances a ComponentValueReader
 * once. If the reader reports IsInitial, the value is the default GridCellValue; otherwise the
 * current term is wrapped.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class GridCellProperty : PropertyBase<GridCellValue>
{
	internal GridCellProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.GridCell, term, terms)
	{
	}

	private GridCellProperty(GridCellValue value) : base(PropertyType.GridCell, value)
	{
	}

	private GridCellProperty()
	{
	}

	internal override GridCellValue ParseValue(IList<CssTerm> terms)
	{
		ComponentValueReader reader = new ComponentValueReader(this.GetSourceTerm(), terms);
		reader.ReadNext();
		// When IsInitial holds, the default value is returned in place of the term, and SetInitial
		// is not called.
		if (reader.IsInitial())
		{
			return GridCellValue.CreateDefault();
		}
		return new GridCellValue(reader.GetCurrent());
	}

	protected override PropertyBase<GridCellValue> CreateEmpty()
	{
		return new GridCellProperty();
	}

	[SpecialName]
	internal static GridCellProperty CreateGridCell()
	{
		return new GridCellProperty(GridCellValue.CreateDefault());
	}
}
