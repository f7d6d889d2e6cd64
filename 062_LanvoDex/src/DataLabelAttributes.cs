/*
 * Keeps the attribute values of a chart data label in an AttributeStore and links that store to a
 * parent instance's store. A static Defaults instance sets every attribute to false, zero, null or
 * the default position. Instances built without a parent, or with a null one, take Defaults as the
 * parent. The link goes through a ParentSource that reads the parent's store each time it is
 * asked.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
internal class DataLabelAttributes
{
static DataLabelAttributes()
{
   // Defaults is still null while it is being built, so its own constructor chain passes null to
   // parent??Defaults, and its ParentSource ends up with no owner.
   Defaults=new DataLabelAttributes();
  Defaults.SetValue(DmlChartDataLabelAttrs.Delete,false);
  Defaults.SetValue(DmlChartDataLabelAttrs.DLblPos,DataLabelPosition.Default);
  Defaults.SetValue(DmlChartDataLabelAttrs.Idx,0);
  Defaults.SetValue(DmlChartDataLabelAttrs.Layout,null);
  Defaults.SetValue(DmlChartDataLabelAttrs.NumFmt,null);
  Defaults.SetValue(DmlChartDataLabelAttrs.Separator,LanvoDex.Actions.PdfNamedAction.DecryptString("",9));
  Defaults.SetValue(DmlChartDataLabelAttrs.ShowBubbleSize,false);
  Defaults.SetValue(DmlChartDataLabelAttrs.ShowCatName,false);
  Defaults.SetValue(DmlChartDataLabelAttrs.ShowLegendKey,false);
  Defaults.SetValue(DmlChartDataLabelAttrs.ShowPercent,false);
  Defaults.SetValue(DmlChartDataLabelAttrs.ShowSerName,false);
  Defaults.SetValue(DmlChartDataLabelAttrs.ShowVal,false);
  Defaults.SetValue(DmlChartDataLabelAttrs.SpPr,null);
  Defaults.SetValue(DmlChartDataLabelAttrs.Tx,null);
  Defaults.SetValue(DmlChartDataLabelAttrs.TxPr,null);
}
/// <summary>
/// A parameterless instance takes the shared Defaults as its parent.
/// </summary>
internal DataLabelAttributes():this(Defaults)
{

}
/// <summary>
/// Hands the store the parent's AttributeStore by reading owner.store on every Store access.
/// </summary>
private class ParentSource: IStoreProvider 
{
private readonly DataLabelAttributes owner;
public ParentSource(DataLabelAttributes owner)
{
this.owner=owner;
}
public IAttributeLookup Store
{
get
{
// A null owner happens only for Defaults itself, because it was constructed before the static
// field was assigned.
if(owner==null)return null;
return owner.store;
}
}
}
private static readonly DataLabelAttributes Defaults;
private readonly AttributeStore store=new AttributeStore();
internal DataLabelAttributes(DataLabelAttributes parent)
{
// A null parent is replaced by Defaults, so each instance other than Defaults links to some
// parent's store.
store.AddParent(new DataLabelAttributes.ParentSource(parent??Defaults));
}
internal void SetValue(DmlChartDataLabelAttrs attribute,object value)
{
store.SetValue(attribute,value);
}
internal object GetValue(DmlChartDataLabelAttrs attribute)
{
return store.GetValue(attribute);
}
}
