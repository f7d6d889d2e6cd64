/*
 * Exposes a StyleContext's grid properties. Each value getter looks up one property type, passes a
 * default spec from a static factory, and returns the spec's jsd() value. Grid and Layout instead
 * wrap Source in a new object on every access.
 */
using LanvoDex.General.Paper.Css.Model;

internal class GridAccessor : StyleRuleBase
{
	public GridContext Grid
	{
		get
		{
			return new GridContext(Source);
		}
	}

	public GridColumnValue GridColumn
	{
		get
		{
			return GetProperty<GridColumnSpec>(PropertyType.GridColumn, GridColumnSpec.atkv()).jsd();
		}
	}

	public GridColumnsValue GridColumns
	{
		get
		{
			return GetProperty<GridColumnsSpec>(PropertyType.GridColumns, GridColumnsSpec.afie()).jsd();
		}
	}

	public GridRowStyle Layout
	{
		get
		{
			return new GridRowStyle(Source);
		}
	}

	public GridColumnValue GridRow
	{
		get
		{
			// Rows reuse the column value types, so GridRow and GridRows return GridColumnValue
			// and GridColumnsValue.
			return GetProperty<GridRowSpec>(PropertyType.GridRow, GridRowSpec.atkt()).jsd();
		}
	}

	public GridColumnsValue GridRows
	{
		get
		{
			return GetProperty<GridRowsSpec>(PropertyType.GridRows, GridRowsSpec.abkr()).jsd();
		}
	}

	public GridFlow GridFlow
	{
		get
		{
			// Unlike the other value getters, the flow spec's value is converted again with jsh()
			// to produce the GridFlow.
			return GetProperty<GridFlowSpec>(PropertyType.GridFlow, GridFlowSpec.aphl()).jsd().jsh();
		}
	}

	public GridCellValue GridCell
	{
		get
		{
			return GetProperty<spr3142>(PropertyType.GridCell, spr3142.atkw()).jsd();
		}
	}

	public GridTemplateValue GridTemplate
	{
		get
		{
			return GetProperty<GridTemplateSpec>(PropertyType.GridTemplate, GridTemplateSpec.vgm()).jsd();
		}
	}

	internal GridAccessor(StyleContext context) : base(context)
	{
	}
}
