/*
 * Exposes computed grid layout values for one style context. Each single-value accessor passes its
 * property type and a declaration from that type's factory to ivd, then returns the result's
 * ilo(). ColumnSet and RowSet instead wrap this.ivc() in new helper objects.
 */
using LanvoDex.General.Paper.Css.Model;

internal class GridStyleProperties : ComputedStyleAccessor
{
    internal GridStyleProperties(StyleContext context) : base(context)
    {
    }

    /// <summary>
    /// Builds a new wrapper on each call, so separate calls never return the same instance.
    /// </summary>
    public GridColumnSetValue ColumnSet()
    {
        return new GridColumnSetValue(this.ivc());
    }

    public ComputedValue Column()
    {
        return base.ivd<GridColumnProperty>(PropertyType.GridColumn, GridColumnProperty.aobv()).ilo();
    }

    public ComputedValues Columns()
    {
        return base.ivd<GridColumnsProperty>(PropertyType.GridColumns, GridColumnsProperty.abrr()).ilo();
    }

    public GridRowStyle RowSet()
    {
        return new GridRowStyle(this.ivc());
    }

    public ComputedValue Row()
    {
        return base.ivd<GridRowProperty>(PropertyType.GridRow, GridRowProperty.aobt()).ilo();
    }

    public ComputedValues Rows()
    {
        return base.ivd<GridRowsProperty>(PropertyType.GridRows, GridRowsProperty.ycf()).ilo();
    }

    /// <summary>
    /// Goes one step further than the other accessors, through ils(), to reach a GridFlow value.
    /// </summary>
    public GridFlow Flow()
    {
        return base.ivd<GridFlowProperty>(PropertyType.GridFlow, GridFlowProperty.CreateInitial()).ilo().ils();
    }

    /// <summary>
    /// The ilo() result is returned as a FontValue.
    /// </summary>
    public FontValue Cell()
    {
        return base.ivd<GridCellProperty>(PropertyType.GridCell, GridCellProperty.aobw()).ilo();
    }

    public GridTemplateValue Template()
    {
        return base.ivd<GridTemplateProperty>(PropertyType.GridTemplate, GridTemplateProperty.CreateDefault()).ilo();
    }
}
