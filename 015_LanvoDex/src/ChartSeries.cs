/*
 * Models one chart series: its data references, formatting, labels, trendline, error bars and
 * per-point overrides, plus a renderer built around the series itself. The category, value,
 * display-value and name references are created empty on first access, so those getters never
 * return null. Refresh is the entry point after the value data changes. It copies the value cache
 * into a fresh display cache and then invalidates the renderer so the next draw uses the new
 * numbers.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

#nullable disable
internal class ChartSeries
{
  private readonly SeriesRenderer renderer;
  private ChartDataReference nameReference;
  private SeriesFormat format;
  private ChartDataReference displayValues;
  private ErrorBars xErrorBars;
  private ChartDataReference categories;
  private ErrorBars yErrorBars;
  private ChartDataReference values;
  private int index;
  private int order;
  private bool smooth;
  private Shape shape;
  private SeriesDataLabels dataLabels;
  private SeriesTrendline trendline;
  private SeriesText text;
  private readonly DataPointCollection dataPoints = new DataPointCollection();

  internal ChartSeries()
  {
    // The renderer gets this series in the constructor, so it exists for the whole life of the
    // series and is never replaced.
    this.renderer = new SeriesRenderer(this);
  }

  internal int Index() => this.index;

  internal void SetIndex(int A_0) => this.index = A_0;

  internal int Order() => this.order;

  internal void SetOrder(int A_0) => this.order = A_0;

  internal bool IsSmooth() => this.smooth;

  internal void SetSmooth(bool A_0) => this.smooth = A_0;

  internal Shape GetShape() => this.shape;

  internal void SetShape(Shape A_0) => this.shape = A_0;

  internal ChartDataReference Categories()
  {
    if (this.categories == null)
      this.categories = new ChartDataReference();
    return this.categories;
  }

  internal ChartDataReference Values()
  {
    if (this.values == null)
      this.values = new ChartDataReference();
    return this.values;
  }

  internal ChartDataReference DisplayValues()
  {
    if (this.displayValues == null)
      this.displayValues = new ChartDataReference();
    return this.displayValues;
  }

  /// <summary>
  /// Categories win over values when both have cached data. For example, 0 cached categories and 5
  /// cached values give 5, and no cache on either side gives 0.
  /// </summary>
  internal int PointCount()
  {
    if (this.Categories().Cache() != null && this.Categories().Cache().Count() > 0)
      return this.Categories().Cache().Count();
    if (this.Values().Cache() != null && this.Values().Cache().Count() > 0)
      return this.Values().Cache().Count();
    return 0;
  }

  internal ChartDataReference NameReference()
  {
    if (this.nameReference == null)
      this.nameReference = new ChartDataReference();
    return this.nameReference;
  }

  internal ErrorBars XErrorBars() => this.xErrorBars;

  internal ErrorBars YErrorBars() => this.yErrorBars;

  internal SeriesDataLabels DataLabels() => this.dataLabels;

  internal void SetDataLabels(SeriesDataLabels A_0) => this.dataLabels = A_0;

  internal SeriesTrendline Trendline() => this.trendline;

  internal void SetTrendline(SeriesTrendline A_0) => this.trendline = A_0;

  internal SeriesText Text() => this.text;

  internal void SetText(SeriesText A_0) => this.text = A_0;

  internal DataPointCollection DataPoints() => this.dataPoints;

  internal SeriesRenderer Renderer() => this.renderer;

  /// <summary>
  /// Text, when set, overrides the generated name. Otherwise Index()+1 goes through the format
  /// string from PdfNamedAction.b, so index 0 shows as 1.
  /// </summary>
  internal string GetName()
  {
    if (this.Text() != null)
      return this.Text().GetText();
    return string.Format(PdfNamedAction.b("", 15), (object) (this.Index() + 1));
  }

  internal SeriesFormat Format() => this.format;

  /// <summary>
  /// Sets the back-reference on the error bars before storing them. Direction X fills the X slot,
  /// and any other direction replaces the Y slot.
  /// </summary>
  internal void SetErrorBars(ErrorBars A_0)
  {
    A_0.SetSeries(this);
    if (A_0.GetDirection() == ErrorBarDirection.X)
      this.xErrorBars = A_0;
    else
      this.yErrorBars = A_0;
  }

  internal void SetFormat(SeriesFormat A_0) => this.format = A_0;

  /// <summary>
  /// Rebuilding must come before invalidation, or the renderer could redraw from stale display
  /// values.
  /// </summary>
  internal void Refresh()
  {
    this.RebuildDisplayValues();
    this.Renderer().Invalidate();
  }

  /// <summary>
  /// With no value cache the method returns early and the previous display values stay in place.
  /// </summary>
  private void RebuildDisplayValues()
  {
    if (this.Values().Cache() == null)
      return;
    this.DisplayValues().SetCache(new NumberCache(this.Values().Cache().PointCount(), false));
    this.DisplayValues().Cache().SetFormatCode(this.Values().Cache().FormatCode());
    for (int index = 0; index < this.Values().Cache().Count(); ++index)
    {
      DataPointValue point = this.Values().GetPoint(index);
      // Null points are skipped, so the display cache can end up with fewer entries than the
      // loop's Count.
      if (point != null)
        this.DisplayValues().Cache().Add(point.Value());
    }
  }
}
