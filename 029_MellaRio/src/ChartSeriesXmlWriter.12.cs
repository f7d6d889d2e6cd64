/*
 * Writes pieces of chart XML onto a caller-supplied XmlWriter: a data range reference with its
 * cached values, the chart axes, series marker formatting, solid color fills and drop bars. Each
 * method opens and closes its own elements, so the caller must already have the right parent
 * element open. The axis methods make a fresh ChartAxisWriter on each call and write axes in a
 * fixed order, with no state kept between calls. Marker writing reads flags on the series data
 * format to pick one of several fill, line and effect outputs.
 */
using System;
using System.Linq;
using System.Xml;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;


internal partial class ChartSeriesXmlWriter 
{
    #region Methods
    
    /// <summary>
    /// Writes definition of chart data range.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="range"></param>
    /// <param name="values"></param>
    private void WriteRangeReference(XmlWriter writer, IXLSRange range, object[] values)
    {
        // Arguments are checked before anything is written, so a failure leaves the writer's
        // output unchanged.
        if (null == writer)
            throw new ArgumentNullException(nameof(writer));
        if (null == range)
            throw new ArgumentNullException(nameof(range));
        // A combined range reports its address through RangeGlobalAddress2007, and any other range
        // uses RangeGlobalAddress.
        ICombinedRange combineRange = range as ICombinedRange;
        string str = (null != combineRange) ? combineRange.RangeGlobalAddress2007 : range.RangeGlobalAddress;
        writer.WriteStartElement((@"f"), (@"c"));
        writer.WriteElementString((@"f"), (@"c"), str);
        // With cached values, WriteArray writes them with its flag set to true. Without them, an
        // empty element of the same name is written, so the child element is still present.
        if (null != values)
            this.WriteArray(writer, values, true);
        else
            writer.WriteElementString((@"f"), (@"c"), string.Empty);
        // This closes the element opened above, after the address and values children.
        writer.WriteEndElement(); 
    }

    /// <summary>
    /// Writes the chart axes that are already registered as serialized.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chart"></param>
    /// <param name="relations"></param>
    private void WriteChartAxes(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        ChartAxisWriter axisWriter = new ChartAxisWriter();

        // Each primary or secondary axis is written only when it is available and its AxisId is
        // listed in SerializedAxisIds. The list is copied to an array for each check. The order is
        // primary category, primary value, secondary category, secondary value, then the series
        // axis.
        if (chart.IsCategoryAxisAvail
            && System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.PrimaryCategoryAxis as XlsChartAxis).AxisId) >= 0)
            axisWriter.WriteAxis(writer, chart.PrimaryCategoryAxis, relations);

        if (chart.IsValueAxisAvail
            && System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.PrimaryValueAxis as XlsChartAxis).AxisId) >= 0)
            axisWriter.WriteAxis(writer, chart.PrimaryValueAxis, relations);

        if (chart.IsSecondaryCategoryAxisAvail
            && System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.SecondaryCategoryAxis as XlsChartAxis).AxisId) >= 0)
            axisWriter.WriteAxis(writer, chart.SecondaryCategoryAxis, relations);

        if (chart.IsSecondaryValueAxisAvail
            && System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), (chart.SecondaryValueAxis as XlsChartAxis).AxisId) >= 0)
            axisWriter.WriteAxis(writer, chart.SecondaryValueAxis, relations);

        // The series axis is gated only by IsSeriesAxisAvail and is not checked against
        // SerializedAxisIds.
        if (chart.IsSeriesAxisAvail)
            axisWriter.WriteAxis(writer, chart.PrimarySerieAxis, relations);
    }

    /// <summary>
    /// Writes the primary chart axes.
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chart"></param>
    /// <param name="relations"></param>
    private void WritePrimaryAxes(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        // Unlike WriteChartAxes, no axis here is checked against SerializedAxisIds.
        ChartAxisWriter axisWriter = new ChartAxisWriter();

        if (chart.IsCategoryAxisAvail)
            axisWriter.WriteAxis(writer, chart.PrimaryCategoryAxis, relations);

        if (chart.IsValueAxisAvail)
            axisWriter.WriteAxis(writer, chart.PrimaryValueAxis, relations);

        // The series axis depends on IsPivot3DChart here, not on IsSeriesAxisAvail.
        if (chart.IsPivot3DChart)
            axisWriter.WriteAxis(writer, chart.PrimarySerieAxis, relations);
    }                

    /// <summary>
    /// Writes marker formatting.
    /// </summary>
    private void WriteSeries(XmlWriter writer, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (serie == null)
            throw new ArgumentNullException((@"serie"));
        // The cast throws InvalidCastException if the series Format is not an
        // XlsChartSerieDataFormat.
        XlsChartSerieDataFormat format = (XlsChartSerieDataFormat)serie.Format;
        this.WriteSeriesMarker(writer, format);
    }                    
    
    /// <summary>
    /// Writes marker formatting.
    /// </summary>
    private void WriteSeriesMarker(XmlWriter writer, XlsChartSerieDataFormat dataFormat)
    {
        // If markers are not supported, nothing is written. If they are supported but switched
        // off, one marker element with the value none is written and the method returns.
        if (!dataFormat.IsMarkerSupported || !dataFormat.IsMarker)
        {
            if (dataFormat.IsMarkerSupported)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
                ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 19), XLSXChartMarkerType.none.ToString());
                writer.WriteEndElement();
            }
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        // MarkerStyle is cast straight to XLSXChartMarkerType, so the numbers must line up. The
        // enum name from ToString is the value written.
        XLSXChartMarkerType markerType = (XLSXChartMarkerType)dataFormat.MarkerStyle;
        ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 19), markerType.ToString());
        // A size is written only for a non-auto marker type.
        if (markerType != XLSXChartMarkerType.auto)
            ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("", 19), dataFormat.MarkerSize.ToString());

        // Auto-formatted markers get no fill, line or effect child at all.
        if (!dataFormat.MarkerFormat.IsAutoMarker)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            IWorkbook book = dataFormat.ParentXlsChart.ParentWorkbook;

            // Fill choices are tried in order. An effect list or hidden interior comes first, and
            // then only the hidden interior writes an empty element. Next comes a picture fill.
            // Last is a color fill, used when the back and fore colors differ or the marker type
            // is one of the five listed shapes.
            if (dataFormat.EffectListStream != null || dataFormat.MarkerFormat.IsNotShowInterior)
            {
                if (dataFormat.MarkerFormat.IsNotShowInterior)
                    writer.WriteElementString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Empty);
            }
            else if (dataFormat.IsSupportFill && dataFormat.Fill != null && dataFormat.Fill.FillType == ShapeFillType.Picture)
            {
                ChartXmlHelper.WriteBlipFill(writer, dataFormat.Fill.Picture, dataFormat.ParentXlsChart.DataHolder.GetContext(), dataFormat.ParentXlsChart.Relations, dataFormat.Fill);
            }
            else if (dataFormat.MarkerBackgroundColor != dataFormat.MarkerForegroundColor
                || markerType == XLSXChartMarkerType.square
                || markerType == XLSXChartMarkerType.triangle
                || markerType == XLSXChartMarkerType.diamond
                || markerType == XLSXChartMarkerType.circle
                || markerType == XLSXChartMarkerType.x)
            {
                // A marker gradient, when present, is used instead of the solid back color.
                if (dataFormat.MarkerGradient != null)
                {
                    GradientFillWriter gradientWriter = new GradientFillWriter();
                    gradientWriter.WriteGradientStops(writer, dataFormat.MarkerGradient, book);
                }
                else
                {
                    // Opacity is 1 minus the fill transparency. For example, a Transparency of
                    // 0.25 gives 0.75. When fill is not supported, the opacity is 1.
                    double transparency = dataFormat.IsSupportFill ? dataFormat.Fill.Transparency : 0d;
                    ChartXmlHelper.awqz(writer, dataFormat.MarkerBackColorObject, false, book, 1d - transparency);
                }
            }

            // Without stored line XML, the border is written as a solid fill of the foreground
            // color, left empty when IsNotShowBorder is set. Otherwise the stored stream is
            // rewound to 0 so that its whole content is copied.
            if (dataFormat.MarkerLineStream == null)
            {
                WriteSolidColor(writer, dataFormat.MarkerForegroundColor, book, dataFormat.MarkerFormat.IsNotShowBorder, dataFormat.MarkerTransparencyValue);
            }
            else
            {
                dataFormat.MarkerLineStream.Position = 0L;
                ShapeParser.WriteNodeFromStream(writer, dataFormat.MarkerLineStream);
            }

            // A stored effect list is copied after the line output.
            if (dataFormat.EffectListStream != null)
                ShapeParser.WriteNodeFromStream(writer, dataFormat.EffectListStream);

            // This closes the formatting element opened for non-auto markers. The next line closes
            // the marker element.
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Delegates with isEmpty false, which gives a full solid fill at opacity 1.0.
    /// </summary>
    internal static void WriteColorElement(XmlWriter writer, Color color, IWorkbook book)
    {
        WriteColorWithOptions(writer, color, book, false);
    }

    /// <summary>
    /// The solidFill wrapper is always written. When isEmpty is true, an empty child takes the
    /// place of the color.
    /// </summary>
    internal static void WriteSolidColor(XmlWriter writer, Color color, IWorkbook book, bool isEmpty, double alpha)
    {
        writer.WriteStartElement((@"c"), (@"solidFill"));
        if (isEmpty)
            writer.WriteElementString((@"c"), (@"prstDash"), string.Empty);
        else
            ChartXmlHelper.awqz(writer, (OColor)color, false, book, alpha);
        writer.WriteEndElement();
    }
    
    internal static void WriteColorWithOptions(XmlWriter writer, Color color, IWorkbook book, bool isEmpty)
    {
        // The opacity is fixed at 1.0.
        ChartSeriesXmlWriter.WriteSolidColor(writer, color, book, isEmpty, 1.0);
    }
    
    private void WriteChartDropBars(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (chart == null)
            throw new ArgumentNullException(nameof(chart));
        // The cast throws if Options is not an XlsChartFormat. A series format that is not a drop
        // bar produces no output.
        XlsChartFormat format = (XlsChartFormat)serie.Format.Options;
        if (!format.IsDropBar)
            return;
        IChartDropBar bar = (IChartDropBar)format.FirstDropBar;
        IChartDropBar bar2 = (IChartDropBar)format.SecondDropBar;
        writer.WriteStartElement((@"c"), (@"dropLines"));
        // The gap width comes only from the first drop bar. The first bar is written as upBars and
        // the second as downBars.
        ChartXmlHelper.awqz(writer, (@"gapWidth"), bar.GapWidth.ToString());
        this.WriteDropBar(writer, bar, (@"upBars"), chart);
        this.WriteDropBar(writer, bar2, (@"downBars"), chart);
        writer.WriteEndElement();
    }
    
    private void WriteDropBar(XmlWriter writer, IChartDropBar dropBar, string tagName, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (dropBar == null)
            throw new ArgumentNullException(nameof(dropBar));
        // A null or empty tag name is rejected with ArgumentOutOfRangeException, because it cannot
        // name an element.
        if (tagName == null || tagName.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(tagName));
        writer.WriteStartElement(tagName, RecordTableEnumerator.b("", 17));
        // The cast throws InvalidCastException if the drop bar does not implement
        // IChartFillBorder.
        ChartXmlHelper.awqz(writer, (IChartFillBorder)dropBar, chart, false);
        writer.WriteEndElement();
    }    

    #endregion
}
