/*
 * Builds a shape-style source whose theme references come from the render context's document
 * index. When an axis asks for a color modifier, it gets a shade picked from the modifiers of the
 * matching reference.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using String = System.String;

internal class ChartDataSource : ShapeStyleBase
{
    public ChartDataSource(ChartRenderContext g, bool xAsc)
        :
        base(g)
    {
        // The theme is set here because both axis overrides read it. The indexed entry is built
        // with the xAsc flag passed in.
        this.Theme(new ChartReferences(ChartDataHelper.GetPresetFormat(g.DocumentIndex()), ChartDataHelper.CreateIndexedEntry(g.DocumentIndex(), xAsc), ChartDataHelper.GetLineFormat(g.DocumentIndex())));
    }

    internal override ColorModifier CreateCategoryAxis(int value)
    {
        // Category axes draw from the axis reference's modifiers, while value axes draw from the
        // series reference's modifiers.
        return ShapeStyleBase.PickShade(value, this.Theme().get_AxisRef().GetModifiers());
    }

    internal override ColorModifier CreateValueAxis(int value)
    {
        return ShapeStyleBase.PickShade(value, this.Theme().get_SeriesRef().GetModifiers());
    }
}
