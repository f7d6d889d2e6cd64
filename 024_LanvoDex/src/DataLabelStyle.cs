/*
 * Stores chart data-label settings in a HandlerHost keyed by the integer value of each
 * DmlChartDataLabelAttrs member, and links each style to a parent style through a StoreAccessor
 * passed to that host. A static default style is filled with false, zero, null and
 * DataLabelPosition.Default values. Styles built with no parent, or with a null parent, are linked
 * to that default style. GetAttributeOrDefault falls back to the default style's value when this
 * style's read yields null.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelStyle
{
  private static readonly DataLabelStyle defaultStyle;

  private readonly HandlerHost values = new HandlerHost();

  /// <summary>
  /// This runs before defaultStyle is assigned, so the new DataLabelStyle() here gets a null
  /// parent. Its accessor's owner is null and Attributes returns null, which ends the parent chain
  /// at the default style.
  /// </summary>
  static DataLabelStyle()
  {
    DataLabelStyle.defaultStyle = new DataLabelStyle();
    DataLabelStyle defaultStyle = DataLabelStyle.defaultStyle;
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.Delete, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.DLblPos, (object) DataLabelPosition.Default);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.Idx, (object) 0);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.Layout, (object) null);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.NumFmt, (object) null);
    // The default separator is whatever PdfNamedAction.b returns for these arguments.
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.Separator, (object) PdfNamedAction.b("", 7));
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.ShowVal, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.ShowLeaderLines, (object) false);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.SpPr, (object) null);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.Tx, (object) null);
    defaultStyle.SetAttribute(DmlChartDataLabelAttrs.TxPr, (object) null);
    DataLabelStyle.defaultStyle.SetAttribute(DmlChartDataLabelAttrs.LeaderLines, (object) null);
  }

  internal DataLabelStyle()
    : this(DataLabelStyle.defaultStyle)
  {
  }

  internal DataLabelStyle(DataLabelStyle A_0)
  {
    // A null argument is replaced by the default style, so styles created after static setup are
    // linked to it.
    this.values.Storage(new StoreAccessor(A_0 == null ? DataLabelStyle.defaultStyle : A_0));
  }

  internal void SetAttribute(DmlChartDataLabelAttrs A_0, object A_1) => this.values.SetValue((int) A_0, A_1);

  internal object GetAttribute(DmlChartDataLabelAttrs A_0) => this.values.GetValue((int) A_0);

  internal object GetAttributeOrDefault(DmlChartDataLabelAttrs A_0)
  {
    // Only a null result triggers the fallback, so a stored false or 0 is returned unchanged.
    object obj = this.values.ReadValue((int) A_0);
    return obj == null ? DataLabelStyle.defaultStyle.GetAttribute(A_0) : obj;
  }

  private class StoreAccessor : Handler
  {
    private readonly DataLabelStyle owner;

    public StoreAccessor(DataLabelStyle A_0) => this.owner = A_0;

    /// <summary>
    /// Returns null when there is no owner, which is the case for the default style's own accessor.
    /// </summary>
    public IValueStore Attributes() => this.owner != null ? this.owner.values : (IValueStore) null;
  }
}
