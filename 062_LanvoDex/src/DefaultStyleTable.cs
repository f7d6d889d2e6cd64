/// <summary>
/// Builds one shared ChartItemTable of ShapeEffects in the static constructor, with entries under
/// keys 1, 33, 35 and 41. Keys 33 and 41 use Dark1 at two different percentages, and key 35 uses
/// the scheme accent colors from index 0 with a one-slot modifier array. Each instance sets Effects
/// to the table's entry for its context's SeriesCount.
/// </summary>
internal class DefaultStyleTable: ThemedShapeBase 
{
private static readonly ChartItemTable Styles;
static DefaultStyleTable()
{
  ChartItemTable table=new ChartItemTable();
  table.SetItem(1,new ShapeEffects(null,null,null));
  table.SetItem(33,new ShapeEffects(null,new ColorSet(0,LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1,SchemeColorTable.SchemeColorWithPercent(20)),null));
  int key=35,index=0;
  LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]colors=SchemeColorTable.AccentColors;
ColorSpec[]modifiers=new ColorSpec[1];  table.SetItem(key,new ShapeEffects(null,new ColorSet(index,colors,modifiers),null));table.SetItem(41,new ShapeEffects(null,new ColorSet(0,LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1,SchemeColorTable.SchemeColorWithPercent(95)),null));
Styles=table;
}
public DefaultStyleTable(ChartContext2 context):base(context)
{
Effects=Styles.GetItem(context.SeriesCount);
}
}
