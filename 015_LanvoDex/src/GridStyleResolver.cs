/*
 * Reads the grid-related properties of one ElementStyle. Each getter resolves a single property
 * through the base class, passing a default newly created by that property's class, and returns
 * its inner value; GridFlow also turns the value into the GridFlow enum.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591

internal class GridStyleResolver : PropertyResolverBase
{
    internal GridStyleResolver(ElementStyle style) : base(style) { }

    [SpecialName()]
    public GridColumnStyle Context()
    {
        // Builds a new GridColumnStyle around the same ElementStyle on every call, so callers
        // never share one instance.
        return new GridColumnStyle(this.Provider());
    }

    [SpecialName()]
    public GridLine GridColumn()
    {
        return this.Resolve<GridColumnProperty>(PropertyType.GridColumn, GridColumnProperty.CreateDefault()).Value();
    }

    [SpecialName()]
    public GridTrackValues GridColumns()
    {
        return this.Resolve<GridColumnsProperty>(PropertyType.GridColumns, GridColumnsProperty.CreateDefault()).Value();
    }

    [SpecialName()]
    public GridRowProperties Layout()
    {
        // Like Context, this wraps the same ElementStyle, here in a new GridRowProperties on each
        // call.
        return new GridRowProperties(this.Provider());
    }

    [SpecialName()]
    public GridLine GridRow()
    {
        return this.Resolve<GridRowProperty>(PropertyType.GridRow, GridRowProperty.CreateDefault()).Value();
    }

    [SpecialName()]
    public GridTrackValues GridRows()
    {
        return this.Resolve<GridRowsProperty>(PropertyType.GridRows, GridRowsProperty.CreateDefault).Value();
    }

    [SpecialName()]
    public LanvoDex.General.Paper.Css.Model.GridFlow GridFlow()
    {
        // EnumValue converts the resolved property value into the enum returned here.
        return this.Resolve<GridFlowProperty>(PropertyType.GridFlow, GridFlowProperty.Initial()).Value().EnumValue();
    }

    [SpecialName()]
    public TextValue GridCell()
    {
        return this.Resolve<GridCellProperty>(PropertyType.GridCell, GridCellProperty.CreateDefault()).Value();
    }

    [SpecialName()]
    public StringListValue GridTemplate()
    {
        return this.Resolve<GridTemplateProperty>(PropertyType.GridTemplate, GridTemplateProperty.CreateDefault()).Value();
    }
}
