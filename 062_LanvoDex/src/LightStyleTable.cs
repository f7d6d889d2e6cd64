/// <summary>
/// Builds one shared ChartItemTable of ShapeEffects in the static constructor, with entries under
/// keys 1, 33 and 41. Key 1 pairs Text1 at 75 percent with Background1, key 33 pairs Dark1 at 75
/// percent with Light1, and key 41 fills only the second slot, with Dark1. Each instance sets
/// Effects to the entry for its context's SeriesCount.
/// </summary>
internal class LightStyleTable: ThemedShapeBase 
{
private static readonly ChartItemTable Styles;
static LightStyleTable()
{
  ChartItemTable table=new ChartItemTable();
  table.SetItem(1,new ShapeEffects(new OffsetColorSet(0,LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1,SchemeColorTable.SchemeColorWithPercent(75),0),new ColorSet(0,LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Background1,null),null));table.SetItem(33,new ShapeEffects(new OffsetColorSet(0,LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1,SchemeColorTable.SchemeColorWithPercent(75),0),new ColorSet(0,LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1,null),null));table.SetItem(41,new ShapeEffects(null,new ColorSet(0,LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1,null),null));
Styles=table;
}
public LightStyleTable(ChartContext2 context):base(context)
{
Effects=Styles.GetItem(context.SeriesCount);
}
}
