/*
 * Supplies per-index shades and marker symbols for charts that draw markers. Its theme references
 * are built from ChartDataHelper data for the context's DocumentIndex.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class MarkerChartStyle : ShapeStyleBase {
    private static readonly MarkerStyle[] markerStyles = { MarkerStyle.Diamond, MarkerStyle.Square, MarkerStyle.Triangle, MarkerStyle.X, MarkerStyle.Star, MarkerStyle.Circle, MarkerStyle.Plus, MarkerStyle.Dot, MarkerStyle.Dash };
    internal override ColorModifier __n5feceb66ffc86f38d952786c(int index) => ShapeStyleBase.PickShade(index, Theme.AxisRef.Styles);
    internal override ColorModifier __n6b86b273ff34fce19d6b804e(int index) => ShapeStyleBase.PickShade(index, Theme.SeriesRef.Styles);
    /// <summary>
    /// Symbols repeat every nine indexes: index 10 gives 10 % 9 = 1, which is Square. The index
    /// must be non-negative, because a negative remainder would fall outside the array.
    /// </summary>
    internal MarkerStyle GetMarkerStyle(int index) => markerStyles[index % 9];
    public MarkerChartStyle(ChartRenderContext context) : base(context) => this.Theme = new ChartReferences(ChartDataHelper.CreateColorFormat(context.DocumentIndex), ChartDataHelper.CreateIndexedEntry(context.DocumentIndex, false), ChartDataHelper.GetLineFormat(context.DocumentIndex));
}
