/*
 * Reads grid style values on top of StyleBase. Most accessors pass a PropertyType and a freshly
 * evaluated fallback object to the inherited generic ᜀ, then call Header() on the result.
 * ColumnList and RowList instead wrap the inherited ᜉ() result directly. Because C# evaluates
 * arguments eagerly, each fallback factory runs on every call, even when the property is already
 * set.
 */
using LanvoDex.General.Paper.Css.Model;

internal class GridProperties : StyleBase
{
    internal GridProperties(StyleContext context) : base(context)
    {
    }

    /// <summary>
    /// SpecialName flags these methods the way compilers flag property accessors, so tools that
    /// honour it may treat them as special members.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public GridItemProperties ColumnList()
    {
        // There is no PropertyType key or fallback here, unlike the ᜀ-based accessors.
        return new GridItemProperties(ᜉ());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssValue GridColumn()
    {
        return this.ᜀ<GridColumnProperty>(PropertyType.GridColumn, GridColumnProperty.CreateDefault()).Header();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprᜒ GridColumns()
    {
        return this.ᜀ<GridColumnsProperty>(PropertyType.GridColumns, GridColumnsProperty.Initial()).Header();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprṿ RowList()
    {
        return new sprṿ(ᜉ());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssValue GridRow()
    {
        return this.ᜀ<sprΎ>(PropertyType.GridRow, sprΎ.ᜁ()).Header();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprᜒ GridRows()
    {
        return this.ᜀ<GridRowsProperty>(PropertyType.GridRows, GridRowsProperty.Default()).Header();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GridFlow GridFlow()
    {
        // GridFlow alone applies one more ᜁ() call to the Header() result to reach its GridFlow
        // return type.
        return this.ᜀ<GridFlowProperty>(PropertyType.GridFlow, GridFlowProperty.CreateInitial()).Header().ᜁ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public spr᜕ GridCell()
    {
        return this.ᜀ<GridCellProperty>(PropertyType.GridCell, GridCellProperty.CreateDefault()).Header();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GridTemplateValue GridTemplate()
    {
        return this.ᜀ<sprῸ>(PropertyType.GridTemplate, sprῸ.Initial()).Header();
    }
}
