/*
 * Writes a chart axis as XML elements through an XmlWriter. WriteAxis is the entry point: it picks
 * a date, category, value or series axis writer from the axis type, and each of those opens its
 * element and calls AxisSerialization. AxisSerialization writes the parts every axis shares, in a
 * fixed order, through small helper methods and ChartTextAreaWriter. Partner axes are found on the
 * parent chart by the primary or secondary flag, for cross ids, crossing values and crossBetween.
 * Two static lookup tables, filled once by the static constructor, supply the values for tick
 * marks and tick label positions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ChartAxisWriter
{
    #region Fields
    /// <summary>
    /// Rotation angles are written in the DrawingML unit of 1/60000 of a degree, so SerializeBodyPr
    /// multiplies whole degrees by this; 45 degrees becomes 2700000.
    /// </summary>
    internal const int AngleUnitsPerDegree = 60000;
    /// <summary>
    /// Lookup used by TickLabelsPositionSerialize; it holds exactly the four tick label positions
    /// added in the static constructor.
    /// </summary>
    private static Dictionary<TickLabelPositionType, string> dicTickLabelPositions = new Dictionary<TickLabelPositionType, string>(4);
    /// <summary>
    /// Lookup used by TickMarkSerialize; it holds exactly the four tick mark types added in the
    /// static constructor.
    /// </summary>
    private static Dictionary<TickMarkType, string> dicTickMarkTypes = new Dictionary<TickMarkType, string>(4);
    #endregion

    #region ..ctor
    /// <summary>
    /// Runs once, before the type is first used, so both lookup tables are full before any axis is
    /// written.
    /// </summary>
    static ChartAxisWriter()
    {
        dicTickLabelPositions.Add(TickLabelPositionType.TickLabelPositionHigh, "");
        dicTickLabelPositions.Add(TickLabelPositionType.TickLabelPositionLow, "");
        dicTickLabelPositions.Add(TickLabelPositionType.TickLabelPositionNextToAxis, "");
        dicTickLabelPositions.Add(TickLabelPositionType.TickLabelPositionNone, "");

        dicTickMarkTypes.Add(TickMarkType.TickMarkNone, "");
        dicTickMarkTypes.Add(TickMarkType.TickMarkInside, "");
        dicTickMarkTypes.Add(TickMarkType.TickMarkOutside, "");
        dicTickMarkTypes.Add(TickMarkType.TickMarkCross, "");
    }
    #endregion

    #region Methods

    #region public
    /// <summary>
    /// A null writer throws, but a null axis returns without writing anything. Any axis type other
    /// than category, value or series throws NotSupportedException.
    /// </summary>
    public void WriteAxis(XmlWriter writer
                        , IChartAxis axis
                        , RelationsCollection relations)
    {
        XlsChartCategoryAxis categoryAxis = null;
        AxisType type;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            return;

        type = axis.AxisType;

        switch (type)
        {
            case AxisType.Category:
                // A category axis can go one of three ways. On a bubble or scatter chart it is
                // written as a value axis, a Time category type becomes a date axis, and anything
                // else becomes a plain category axis.
                categoryAxis = (XlsChartCategoryAxis)axis;
                if (categoryAxis.IsChartBubbleOrScatter)
                    ValueAxisSerialized(writer, (XlsChartValueAxis)axis, relations);
                else if (categoryAxis.CategoryType == CategoryType.Time)
                    TimeAxisSerialized(writer, categoryAxis);
                else
                    CategoryAxisSerialized(writer, categoryAxis);
                break;

            case AxisType.Value:
                ValueAxisSerialized(writer, (XlsChartValueAxis)axis, relations);
                break;

            case AxisType.Serie:
                SeriesAxisSerialized(writer, (XlsChartSeriesAxis)axis);
                break;

            default:
                throw new NotSupportedException();
        }
    }
    #endregion

    #region private  ...

    #region Time

    /// <summary>
    /// Writes the date axis: the shared axis parts first, then the label offset, then optional time
    /// unit settings.
    /// </summary>
    private void TimeAxisSerialized(XmlWriter writer, XlsChartCategoryAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        writer.WriteStartElement("c", "dateAx");
        AxisSerialization(writer, axis);

        string offset = axis.Offset.ToString();
        ChartTextAreaWriter.WriteNamedElement(writer, "lblOffset", offset);

        // The base time unit is written only when it is not automatic, so an auto base unit leaves
        // the element out.
        if (!axis.BaseUnitIsAuto)
        {
            string baseTimeUnit = GetTimeUnit(axis.BaseUnit);
            ChartTextAreaWriter.WriteNamedElement(writer, "baseTimeUnit", baseTimeUnit);
        }

        // A manual major unit is written as a pair: the numeric step and its time scale. An
        // automatic major unit writes neither.
        if (!axis.IsAutoMajor)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, "majorUnit",
                XmlConvert.ToString(axis.MajorUnit));

            string majorTimeUnit = GetTimeUnit(axis.MajorUnitScale);
            ChartTextAreaWriter.WriteNamedElement(writer, "majorTimeUnit", majorTimeUnit);
        }

        // The minor unit follows the same rule as the major unit: both elements, or neither.
        if (!axis.IsAutoMinor)
        {
            ChartTextAreaWriter.WriteNamedElement(writer, "minorUnit",
                XmlConvert.ToString(axis.MinorUnit));

            string minorScale = GetTimeUnit(axis.MinorUnitScale);
            ChartTextAreaWriter.WriteNamedElement(writer, "minorTimeUnit", minorScale);
        }

        writer.WriteEndElement();
    }
    #endregion

    /// <summary>
    /// Writes the series (depth) axis. Label and tick mark skips appear only when their spacing is
    /// not automatic; a TickLabelSpacing of 3 gives tickLblSkip "3".
    /// </summary>
    private void SeriesAxisSerialized(XmlWriter writer, XlsChartSeriesAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        writer.WriteStartElement("c", "serAx");
        AxisSerialization(writer, axis);

        if (!axis.AutoTickLabelSpacing)
        {
            string position = axis.TickLabelSpacing.ToString();
            ChartTextAreaWriter.WriteNamedElement(writer, "tickLblSkip", position);
        }

        if (!axis.AutoTickMarkSpacing)
        {
            string position = axis.TickMarkSpacing.ToString();
            ChartTextAreaWriter.WriteNamedElement(writer, "tickMarkSkip", position);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Turns the enum member name into a lowercase plural time unit; for example a member named Day
    /// gives "days". The result depends on the member names exactly as declared.
    /// </summary>
    private string GetTimeUnit(ChartBaseUnitType chartBaseUnitType)
    {
        return chartBaseUnitType.ToString().ToLower() + 's';
    }

    #region Category

    /// <summary>
    /// Writes the category axis: the shared parts, then the auto flag, label offset, skip settings
    /// and the multi-level label flag.
    /// </summary>
    private void CategoryAxisSerialized(XmlWriter writer,
                                        XlsChartCategoryAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        writer.WriteStartElement("c", "catAx");
        AxisSerialization(writer, axis);

        // The auto flag is written only for Automatic category types; other types leave it out.
        if (axis.CategoryType == CategoryType.Automatic)
            ChartTextAreaWriter.WriteBooleanElement(writer, "auto", true);

        string offset = axis.Offset.ToString();
        ChartTextAreaWriter.WriteNamedElement(writer, "lblOffset", offset);

        // The label skip is written when the major unit is manual or when tick mark spacing
        // differs from 1. It uses TickLabelSpacing, not the tick mark value it tests.
        if (!axis.IsAutoMajor || axis.TickMarkSpacing != 1)
            ChartTextAreaWriter.WriteNamedElement(writer, "tickLblSkip",
                axis.TickLabelSpacing.ToString());

        // The tick mark skip is written when the minor unit is manual or tick mark spacing is not
        // automatic.
        if (!axis.IsAutoMinor || !axis.AutoTickMarkSpacing)
            ChartTextAreaWriter.WriteNamedElement(writer, "tickMarkSkip",
                axis.TickMarkSpacing.ToString());

        // noMultiLvlLbl is written in both cases, with a value that depends on whether multi-level
        // labels are on.
        if (!axis.MultiLevelLable)
            ChartTextAreaWriter.WriteNamedElement(writer, "noMultiLvlLbl", "1");
        else
            ChartTextAreaWriter.WriteNamedElement(writer, "noMultiLvlLbl", "");

        writer.WriteEndElement();
    }

    #endregion

    #endregion

    /// <summary>
    /// Writes the value axis: the shared parts, crossBetween taken from the partner category axis,
    /// optional major and minor units, then the display units.
    /// </summary>
    private void ValueAxisSerialized(XmlWriter writer
                                   , XlsChartValueAxis axis
                                   , RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        writer.WriteStartElement("c", "valAx");
        AxisSerialization(writer, axis);

        XlsChart chart = axis.ParentXlsChart;

        string pcrossBetween;

        IChartCategoryAxis catAxis;
        // The partner category axis is the one on the same side (primary or secondary) as this
        // value axis.
        if (!axis.IsPrimary)
            catAxis = chart.SecondaryCategoryAxis;
        else
            catAxis = chart.PrimaryCategoryAxis;

        // Whether the value axis crosses between categories or at their midpoints comes from the
        // category axis, not from this axis.
        if (catAxis.AxisBetweenCategories)
            pcrossBetween = "between";
        else
            pcrossBetween = "midCat";

        ChartTextAreaWriter.WriteNamedElement(writer, "crossBetween", pcrossBetween);

        // Units are worked out only when at least one of major or minor is manual.
        if (!axis.IsAutoMajor || !axis.IsAutoMinor)
        {
            // The scale factor stays 1 unless the chart is 100% stacked and the workbook is in the
            // 97–2003 format.
            double coef = 1;
            ExcelChartType type = ExcelChartType.BarClustered;

            XlsChartSeries series = chart.Series;

            // Takes the type of the first series plotted on this axis group. If no series matches,
            // the type stays BarClustered, which is not 100% stacked, so the factor stays 1.
            for (int i = 0, n = series.Count; i < n; i++)
            {
                XlsChartSerie serie = series[i];
                if (serie.UsePrimaryAxis != axis.IsPrimary)
                    continue;
                type = serie.SerieType;
                break;
            }

            // In these 100% stacked types, a 97–2003 workbook stores units 100 times larger than
            // written. A MajorUnit of 10 is therefore emitted as 0.1.
            if ((type == ExcelChartType.Bar100PercentStacked) || (type == ExcelChartType.Bar3D100PercentStacked)
             || (type == ExcelChartType.Column100PercentStacked) || (type == ExcelChartType.Column3D100PercentStacked)
             || (type == ExcelChartType.Line100PercentStacked) || (type == ExcelChartType.LineMarkers100PercentStacked)
             || (type == ExcelChartType.Area100PercentStacked) || (type == ExcelChartType.Area3D100PercentStacked)
             || (type == ExcelChartType.Cone100PercentStacked) || (type == ExcelChartType.ConeBar100PercentStacked)
             || (type == ExcelChartType.Pyramid100PercentStacked) || (type == ExcelChartType.PyramidBar100PercentStacked)
             || (type == ExcelChartType.Cylinder100PercentStacked) || (type == ExcelChartType.CylinderBar100PercentStacked))
            {
                if (chart.Workbook.Version == ExcelVersion.Version97to2003)
                    coef = 0.01;
            }

            if (axis.IsAutoMajor == false)
                ChartTextAreaWriter.WriteNamedElement(writer, "majorUnit",
                    XmlConvert.ToString(axis.MajorUnit * coef));

            if (axis.IsAutoMinor == false)
                ChartTextAreaWriter.WriteNamedElement(writer, "minorUnit",
                    XmlConvert.ToString(axis.MinorUnit * coef));
        }

        // Display units come last, just before the valAx element closes.
        this.SerializeDisplayUnit(writer, axis, relations);

        writer.WriteEndElement();
    }


    /// <summary>
    /// Allows to retrieve parent axis for some axis type
    /// </summary>
    public static IChartAxis ResolveAxis(XlsChartAxis axis)
    {
        // Value axes resolve to the category axis on the same side, and category axes to the value
        // axis. Series axes and a null axis give null.
        IChartAxis parentAxis = null;

        if (axis != null)
        {
            XlsChart chart = axis.ParentXlsChart;
            AxisType type = axis.AxisType;

            switch (type)
            {
                case AxisType.Value:
                    if (axis.IsPrimary)
                        parentAxis = chart.PrimaryCategoryAxis;
                    else
                        parentAxis = chart.SecondaryCategoryAxis;
                    break;
                case AxisType.Category:
                    if (axis.IsPrimary)
                        parentAxis = chart.PrimaryValueAxis;
                    else
                        parentAxis = chart.SecondaryValueAxis;
                    break;
            }
        }

        return parentAxis;
    }

    #region common axis serialization
    /// <summary>
    /// Writes the children every axis type shares. The order of calls fixes the order of elements
    /// in the output, so moving a step changes the XML produced. The caller must already have
    /// opened the axis element and closes it afterwards.
    /// </summary>
    private void AxisSerialization(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        XlsChart chart = axis.ParentXlsChart;
        WorksheetPartWriter dataHolder = chart.DataHolder;
        // The workbook context from the chart's data holder is needed only by TextProperties for
        // border drawing.
        WorkbookDataHolder holder = dataHolder.GetContext();
        RelationsCollection relations = chart.Relations;

        string axisId = axis.AxisId.ToString();
        ChartTextAreaWriter.WriteNamedElement(writer, "axId", axisId);

        ScalingSerialize(writer, axis);
        ChartTextAreaWriter.WriteBooleanElement(writer, "delete", axis.Deleted);

        AxisPositionSerialize(writer, axis);
        GridLinesSerialize(writer, axis);

        // The title is written only when the axis has one, using the chart's relations and a
        // default size of 10.
        if (axis.HasAxisTitle)
            ChartTextAreaWriter.WriteTextAreaElement(writer, axis.TitleArea, chart.ParentWorkbook, relations, 10);

        NumberFormatSerialize(writer, axis);
        this.SerializeTickMarks(writer, axis);
        TickLabelsPositionSerialize(writer, axis);

        TextProperties(writer, axis, holder);

        CrossAxisSerialize(writer, axis);

        // Defaults to an automatic zero crossing under the "crosses" tag.
        string val = "autoZero", tag = "crosses";

        // Only when the resolved partner is a value axis can its crossing settings change the
        // output.
        XlsChartValueAxis valueAxis = ResolveAxis(axis) as XlsChartValueAxis;

        if (valueAxis != null)
        {
            // A maximum crossing keeps the "crosses" tag but changes its value. A manual crossing
            // switches to "crossesAt" with the number; CrossesAt 5 is written as "5".
            if (valueAxis.IsMaxCross)
            {
                val = "";
            }
            else if (!valueAxis.IsAutoCross)
            {
                val = XmlConvert.ToString(valueAxis.CrossesAt);
                tag = "crossesAt";
            }
        }

        ChartTextAreaWriter.WriteNamedElement(writer, tag, val);

        // Extra content stored on the axis is appended last, only when present.
        if (axis.cii != null)
            ChartTextAreaWriter.WriteNamedElement(writer, "", axis.cii);
    }

    /// <summary>
    /// Writes the id of the axis this one crosses. Category and value axes pair with the opposite
    /// kind on the same side, and a series axis always pairs with the primary value axis. Any other
    /// type throws InvalidOperationException.
    /// </summary>
    private void CrossAxisSerialize(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        XlsChart chart = axis.ParentXlsChart;
        bool isPrimary = axis.IsPrimary;
        XlsChartAxis crossAxis;

        switch (axis.AxisType)
        {
            case AxisType.Category:
                if (isPrimary)
                    crossAxis = (XlsChartAxis)chart.PrimaryValueAxis;
                else
                    crossAxis = (XlsChartAxis)chart.SecondaryValueAxis;
                break;
            case AxisType.Value:
                if (isPrimary)
                    crossAxis = (XlsChartAxis)chart.PrimaryCategoryAxis;
                else
                    crossAxis = (XlsChartAxis)chart.SecondaryCategoryAxis;
                break;
            case AxisType.Serie:
                crossAxis = (XlsChartAxis)chart.PrimaryValueAxis;
                break;
            default:
                throw new InvalidOperationException();
        }

        ChartTextAreaWriter.WriteNamedElement(writer, "", crossAxis.AxisId.ToString());
    }

    /// <summary>
    /// Writes the scaling element. For value axes it holds the log base, orientation, max and min,
    /// in that order. Other axes get orientation only.
    /// </summary>
    private void ScalingSerialize(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        writer.WriteStartElement("c", "scaling");

        XlsChartValueAxis valueAxis = axis as XlsChartValueAxis;

        if (valueAxis != null)
            LogSerialize(writer, valueAxis);

        AxisOrientationSerialize(writer, axis);

        if (valueAxis != null)
        {
            MaxValueSerialize(writer, valueAxis);
            MinValueSerialize(writer, valueAxis);
        }

        writer.WriteEndElement();
    }
    #endregion

    #region simple value props
    /// <summary>
    /// Returns true only when all twelve compared font properties match; the first difference
    /// returns false.
    /// </summary>
    private bool DecideParagraphConf(IFont f1, IFont f2)
    {
        if (f1.Size != f2.Size)
            return false;

        if (f1.IsBold != f2.IsBold)
            return false;

        if (f1.IsStrikethrough != f2.IsStrikethrough)
            return false;

        if (f1.IsItalic != f2.IsItalic)
            return false;

        if (f1.Color != f2.Color)
            return false;

        if (f1.VerticalAlignment != f2.VerticalAlignment)
            return false;

        if (f1.IsAutoColor != f2.IsAutoColor)
            return false;

        if (f1.Underline != f2.Underline)
            return false;

        if (f1.FontName != f2.FontName)
            return false;

        if (f1.IsSuperscript != f2.IsSuperscript)
            return false;

        if (f1.IsSubscript != f2.IsSubscript)
            return false;

        if (f1.KnownColor != f2.KnownColor)
            return false;


        return true;
    }

    /// <summary>
    /// Writes the axis shape and text properties. A fill with a visible pattern takes precedence
    /// over a line-only border. With neither, no shape properties are written.
    /// </summary>
    private void TextProperties(XmlWriter writer, XlsChartAxis axis, WorkbookDataHolder holder)
    {
        if (axis.FrameFormat.HasInterior && axis.FrameFormat.Interior.Pattern != ExcelPatternType.None)
        {
            ChartTextAreaWriter.WriteChartFillBorder(writer, axis.FrameFormat, axis.ParentXlsChart, false);
        }
        else if (axis.FrameFormat.HasLineProperties)
        {
            writer.WriteStartElement("c", "spPr");
            ChartTextAreaWriter.WriteBorderElement(writer, axis.FrameFormat.Border, holder.GetWorkbook());
            writer.WriteEndElement();
        }

        XlsChart chart = axis.ParentXlsChart;

        // For 97–2003 workbooks the sign of the stored angle is flipped on the axis object itself,
        // so each call changes the axis state.
        if (chart.ParentWorkbook.fileVersion == ExcelVersion.Version97to2003)
            axis.TextRotationAngle = -axis.TextRotationAngle;

        bool writeText;
        // Text properties are written for Default paragraphs. For None paragraphs they are written
        // when the axis font differs from the workbook's first font. In every other case they are
        // written only when rotation is manual.
        if (axis.ParagraphType == ChartParagraphType.Default)
            writeText = true;
        else if (axis.ParagraphType == ChartParagraphType.None
            && !this.DecideParagraphConf(axis.Font, chart.ParentWorkbook.InnerFonts[0]))
            writeText = true;
        else
            writeText = !axis.IsAutoTextRotation;

        if (writeText)
            SerializeBodyPr(writer, axis);
    }

    /// <summary>
    /// The orientation element is always written, with a value that depends on whether the axis is
    /// reversed.
    /// </summary>
    private void AxisOrientationSerialize(XmlWriter writer
                                        , XlsChartAxis axis)
    {
        string post;
        if (axis.IsReversed)
            post = "maxMin";
        else
            post = "";

        ChartTextAreaWriter.WriteNamedElement(writer, "orientation", post);
    }

    /// <summary>
    /// The log base is written only for log-scale axes, as an invariant-culture number.
    /// </summary>
    private void LogSerialize(XmlWriter writer, XlsChartValueAxis axis)
    {
        if (axis.IsLogScale)
        {
            double base1 = axis.LogBase;
            ChartTextAreaWriter.WriteNamedElement(writer, "logBase", XmlConvert.ToString(base1));
        }
    }

    /// <summary>
    /// The minimum is written only when it is not automatic.
    /// </summary>
    private void MinValueSerialize(XmlWriter writer, XlsChartValueAxis axis)
    {
        if (!(axis.IsAutoMin))
        {
            double min = axis.MinValue;
            ChartTextAreaWriter.WriteNamedElement(writer, "min", XmlConvert.ToString(min));
        }
    }

    /// <summary>
    /// The maximum is written only when it is not automatic.
    /// </summary>
    private void MaxValueSerialize(XmlWriter writer, XlsChartValueAxis axis)
    {
        if (!axis.IsAutoMax)
        {
            double max = axis.MaxValue;
            ChartTextAreaWriter.WriteNamedElement(writer, "max", XmlConvert.ToString(max));
        }
    }
    #endregion

    /// <summary>
    /// Uses the stored position name when one is set. Otherwise it falls back by type: category
    /// axes go bottom or top, value axes left or right, and series axes bottom on both sides. Any
    /// other type with no stored position writes no element.
    /// </summary>
    private void AxisPositionSerialize(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        string position;

        const string axPos = "axPos";

        ChartAxisPos? pos = axis.AxisPosition;

        if (pos.HasValue)
            position = axis.AxisPosition.ToString();
        else
            position = null;

        if (position == null)
        {
            switch (axis.AxisType)
            {
                case AxisType.Category:
                    if (axis.IsPrimary)
                        position = "b";
                    else
                        position = "t";
                    break;

                case AxisType.Value:
                    if (axis.IsPrimary)
                        position = "l";
                    else
                        position = "r";
                    break;

                case AxisType.Serie:
                    if (axis.IsPrimary)
                        position = "b";
                    else
                        position = "b";
                    break;
            }
        }

        if (position != null)
            ChartTextAreaWriter.WriteNamedElement(writer, axPos, position);
    }

    /// <summary>
    /// Always writes numFmt with the axis format code and a source-linked flag of "1" or "0".
    /// </summary>
    private void NumberFormatSerialize(XmlWriter writer
                                     , XlsChartAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        writer.WriteStartElement("c", "numFmt");

        writer.WriteAttributeString("formatCode", axis.NumberFormat);

        bool sourceLined = axis.IsSourceLinked;
        writer.WriteAttributeString("sourceLinked", sourceLined ? "1" : "0");

        writer.WriteEndElement();
    }

    /// <summary>
    /// Looks up the position in the static table. A value outside its four keys makes the
    /// dictionary indexer throw KeyNotFoundException.
    /// </summary>
    private void TickLabelsPositionSerialize(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        const string elementName = "tickLblPos";
        string val = dicTickLabelPositions[axis.TickLabelPosition];

        ChartTextAreaWriter.WriteNamedElement(writer, elementName, val);
    }

    /// <summary>
    /// Major gridlines are written before minor ones, each only when the axis has them.
    /// </summary>
    private void GridLinesSerialize(XmlWriter writer, XlsChartAxis axis)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (axis == null)
            throw new ArgumentNullException("axis");

        var wb = axis.ParentXlsChart.ParentWorkbook;

        if (axis.HasMajorGridLines)
            this.SerializeChartGridLine(writer, axis.MajorGridLines, "majorGridlines", wb);

        if (axis.HasMinorGridLines)
            this.SerializeChartGridLine(writer, axis.MinorGridLines, "minorGridlines", wb);
    }

    /// <summary>
    /// Writes one gridline element. Shape properties inside it appear only when a border exists and
    /// does not use the default format. A null or empty element name throws.
    /// </summary>
    private void SerializeChartGridLine(XmlWriter writer, IChartGridLine line,
        string elemName, IWorkbook workbook)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (line == null)
            throw new ArgumentNullException("line");

        if (elemName == null || elemName.Length == 0)
            throw new ArgumentOutOfRangeException("elemName");

        writer.WriteStartElement(elemName, "");

        IChartBorder border = line.Border;
        if (border != null && !border.UseDefaultFormat)
        {
            writer.WriteStartElement("c", "spPr");

            ChartTextAreaWriter.WriteBorderElement(writer, border, workbook);

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the major tick mark first, then the minor one.
    /// </summary>
    private void SerializeTickMarks(XmlWriter writer, XlsChartAxis axis)
    {
        const string minorTickElements = "minorTickMark";
        const string majorTickElements = "majorTickMark";

        TickMarkSerialize(writer, axis.MajorTickMark, majorTickElements);
        TickMarkSerialize(writer, axis.MinorTickMark, minorTickElements);
    }

    /// <summary>
    /// Validates the element name and maps the tick type through the static table. An unknown type
    /// throws KeyNotFoundException.
    /// </summary>
    private void TickMarkSerialize(XmlWriter writer, TickMarkType type, string tickName)
    {
        string val;

        if (writer == null)
            throw new ArgumentNullException("writer");
        if (tickName == null)
            throw new ArgumentException("tickName");
        if (tickName.Length == 0)
            throw new ArgumentException("tickName");

        val = dicTickMarkTypes[type];
        ChartTextAreaWriter.WriteNamedElement(writer, tickName, val);
    }

    /// <summary>
    /// Writes nothing when the display unit is None. Otherwise it writes the unit value and, when
    /// present, a label with its fill, border and text properties.
    /// </summary>
    private void SerializeDisplayUnit(XmlWriter writer, XlsChartValueAxis axis,
        RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        ChartDisplayUnitType displayUnit = axis.DisplayUnit;

        if (displayUnit == ChartDisplayUnitType.None)
            return;

        bool hasDisplayUnitLabel = axis.HasDisplayUnitLabel;
        writer.WriteStartElement("c", "dispUnits");

        const string val = "val";

        // Custom units write the numeric divisor. Other units are cast to the XLSX enum and
        // written by member name, so both enums must share underlying values.
        if (displayUnit == ChartDisplayUnitType.Custom)
        {
            string strVal = XmlConvert.ToString(axis.DisplayUnitCustom);
            ChartTextAreaWriter.WriteNamedElement(writer, val, strVal);
        }
        else
        {
            string strVal = ((XLSXChartDisplayUnit)displayUnit).ToString();
            ChartTextAreaWriter.WriteNamedElement(writer, val, strVal);
        }

        if (hasDisplayUnitLabel)
        {
            XlsChart chart = axis.ParentXlsChart;
            XlsWorkbook book = chart.ParentWorkbook;
            XlsChartTextArea textArea = axis.DisplayUnitLabel as XlsChartTextArea;

            writer.WriteStartElement("", "");
            ChartTextAreaWriter.WriteChartFillBorder(writer, textArea.FrameFormat, chart, false);

            // Label text properties are written only for Default paragraphs, with auto rotation
            // off and an angle of 0.
            if (textArea.ParagraphType == ChartParagraphType.Default)
                SerializeBodyPr(writer, (IWorkbook)book, (IFont)textArea, false, 0);

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Passes the axis font, rotation and vertical text setting to the full overload.
    /// </summary>
    private void SerializeBodyPr(XmlWriter writer, XlsChartAxis axis)
    {
        if (axis == null)
            throw new ArgumentNullException("axis");

        this.SerializeBodyPr(writer, axis.ParentXlsChart.ParentWorkbook, axis.Font,
            axis.IsAutoTextRotation, axis.TextRotationAngle, axis.Vert);
    }

    /// <summary>
    /// Writes the txPr element. When rotation is manual, the angle in degrees is scaled to
    /// 60000ths, so 90 becomes 5400000, and the wrap attribute is added only when vert is non-null.
    /// The font is then written as the paragraph run properties with a default size of 10.
    /// </summary>
    private void SerializeBodyPr(XmlWriter writer, IWorkbook book, IFont font,
        bool autoTextRotation, int textRotationAngle, string vert)
    {
        int angle;
        const string point = "p";
        const string PARAGRAPH = "c";

        if (writer == null)
            throw new ArgumentNullException(point);

        writer.WriteStartElement(PARAGRAPH, "txPr");
        writer.WriteStartElement(point, "bodyPr");
        if (!autoTextRotation)
        {
            angle = textRotationAngle * AngleUnitsPerDegree;
            writer.WriteAttributeString("rot", angle.ToString());
            if (vert != null)
                writer.WriteAttributeString("wrap", vert.ToString());
        }
        writer.WriteEndElement();
        writer.WriteStartElement(PARAGRAPH, "txPr");
        writer.WriteStartElement(point, "p");
        ChartTextAreaWriter.WriteFontElement(writer, font, PARAGRAPH, book, 10);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// The same as the full overload, but with no vert value, so no wrap attribute is ever written.
    /// </summary>
    private void SerializeBodyPr(XmlWriter writer, IWorkbook book, IFont font,
      bool autoTextRotation, int textRotationAngle)
    {
        this.SerializeBodyPr(writer, book, font, autoTextRotation, textRotationAngle, null);
    }
    #endregion
}
