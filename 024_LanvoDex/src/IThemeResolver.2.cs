/// <summary>
/// Resolves theme fonts to strings and theme colors to ChartElementBase2 values; integer indexes
/// map to ChartItem values through Resolve or Lookup, and to spr4913 values through Select.
/// </summary>
internal interface IThemeResolver
{
    string Resolve(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont font);
    ChartElementBase2 Resolve(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color);
    ChartItem Resolve(int index);
    ChartItem Lookup(int index);
    spr4913 Select(int index);
}
