/*
 * Reads the axis elements of a chart's XML into the workbook's axis objects: category, date, value
 * and series axes. Each public Read method checks that the reader sits on the expected axis
 * element, sets a few defaults and then calls ReadAxisProperties with an element handler for that
 * axis kind. ReadAxisProperties handles the elements all axes share and passes any other element
 * to that handler. Values are read through ShapeXmlReader, which the constructor first gives the
 * workbook. Each reading step leaves the reader on the next sibling node, so the enclosing loops
 * can go on until they reach the parent's end tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Keeps the workbook it was built with; the axis and chart objects it fills come from the callers.
/// </summary>
internal class ChartAxisReader
{
    #region const

    /// <summary>
    /// Applied to every axis font before its elements are read, so an axis without text properties
    /// keeps this face.
    /// </summary>
    public const string DefaultFont = "Calibri";
    /// <summary>
    /// Set on the axis font before reading and again at the start of the text properties, so a size
    /// missing from the XML falls back to 10.
    /// </summary>
    public const float DefaultFontSize = 10;

    #endregion

    #region Dictionaries

    /// <summary>
    /// Maps tick-label-position strings from the XML to TickLabelPositionType; filled once in the
    /// static constructor and only read afterwards.
    /// </summary>
    private static Dictionary<string, TickLabelPositionType> s_dicLabelPos;
    /// <summary>
    /// Maps tick-mark strings to TickMarkType; ReadTickMark looks values up here, and a string with
    /// no entry makes the indexer throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<string, TickMarkType> s_dicMarkType;

    #endregion Dictionaries

    #region Fields

    private XlsWorkbook m_book;
    /// <summary>
    /// Signature of the handlers for the elements of one axis kind, called by ReadAxisProperties
    /// for any element it does not handle itself.
    /// </summary>
    private delegate void AxisReadHandler(XmlReader reader, XlsChartAxis axis, RelationsCollection relations);

    #endregion

    #region Static

    /// <summary>
    /// Builds both lookup tables with four entries each, before any instance or static member of
    /// the class is first used.
    /// </summary>
    static ChartAxisReader()
    {
        if (s_dicLabelPos == null)
        {
            s_dicLabelPos = new Dictionary<string, TickLabelPositionType>(4);

            s_dicLabelPos.Add(Excel97To2007Mapping.ChartValues.LabelPositionLow, TickLabelPositionType.TickLabelPositionHigh);
            s_dicLabelPos.Add(Excel97To2007Mapping.ChartValues.LabelPositionHigh, TickLabelPositionType.TickLabelPositionLow);
            s_dicLabelPos.Add(Excel97To2007Mapping.ChartValues.LabelPositionNextToAxis, TickLabelPositionType.TickLabelPositionNextToAxis);
            s_dicLabelPos.Add(Excel97To2007Mapping.ChartValues.LabelPositionNone, TickLabelPositionType.TickLabelPositionNone);
        }

        if (s_dicMarkType == null)
        {
            s_dicMarkType = new Dictionary<string, TickMarkType>(4);

            s_dicMarkType.Add(Excel97To2007Mapping.ChartValues.MarkTypeNone, TickMarkType.TickMarkNone);
            s_dicMarkType.Add(Excel97To2007Mapping.ChartValues.MarkTypeInside, TickMarkType.TickMarkInside);
            s_dicMarkType.Add(Excel97To2007Mapping.ChartValues.MarkTypeOutside, TickMarkType.TickMarkOutside);
            s_dicMarkType.Add(Excel97To2007Mapping.ChartValues.MarkTypeCross, TickMarkType.TickMarkCross);
        }
    }

    #endregion

    /// <summary>
    /// Hands the workbook to ShapeXmlReader with a static call, so the ShapeXmlReader helpers used
    /// below read against the workbook given most recently.
    /// </summary>
    internal ChartAxisReader(XlsWorkbook book)
    {
        this.m_book = book;
        ShapeXmlReader.SetWorkbook(book);
    }

    #region Public methods

    /// <summary>
    /// The reader must be on an element named CategoryAxisNode; the first Read moves to its first
    /// child and the last Read consumes the end tag. The axis starts as a Time category axis, and
    /// its unshared elements go to ReadDateAxisElement.
    /// </summary>
    public void ReadCategoryAxis(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations,
        ExcelChartType chartType, WorksheetXmlReader parser)
    {
        if (reader == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.CategoryAxisNode);

        if (axis == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.CategoryAxisNode);

        if (reader.LocalName != Excel97To2007Mapping.Nodes.CategoryAxisNode)
            throw new XmlException(Excel97To2007Mapping.Nodes.CategoryAxisNode);

        reader.Read();

        axis.CategoryType = CategoryType.Time;
        ReadAxisProperties(reader, axis, relations, chartType, parser, ReadDateAxisElement);

        reader.Read();
    }

    /// <summary>
    /// Same checks and reader movement as ReadCategoryAxis, but the axis starts as a plain Category
    /// axis with automatic major and minor spacing. Its unshared elements go to
    /// ReadCategoryAxisElement, where a tick-label spacing element can turn automatic major spacing
    /// off.
    /// </summary>
    public void ReadCategoryAxisBody(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations,
        ExcelChartType chartType, WorksheetXmlReader parser)
    {
        if (reader == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.CategoryAxisNode);

        if (axis == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.CategoryAxisNode);

        if (reader.LocalName != Excel97To2007Mapping.Nodes.CategoryAxisNode)
            throw new XmlException(Excel97To2007Mapping.Nodes.CategoryAxisNode);

        reader.Read();

        axis.IsAutoMajor = true;
        axis.IsAutoMinor = true;
        axis.CategoryType = CategoryType.Category;
        ReadAxisProperties(reader, axis, relations, chartType, parser, ReadCategoryAxisElement);

        reader.Read();
    }

    /// <summary>
    /// Passes an empty ChartTypeInfo to ReadValueAxisBody.
    /// </summary>
    public void ReadValueAxis(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations,
        ExcelChartType chartType, WorksheetXmlReader parser)
    {
        ReadValueAxisBody(reader, axis, relations, chartType, parser, new ChartTypeInfo());
    }

    /// <summary>
    /// The reader must be on an element named ValueAxisNode. Children are read by
    /// ReadAxisProperties with ReadValueAxisElement as the handler, and the extends info is passed
    /// through to it; the last Read consumes the end tag.
    /// </summary>
    public void ReadValueAxisBody(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations,
        ExcelChartType chartType, WorksheetXmlReader parser, ChartTypeInfo extends)
    {
        if (reader == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.ValueAxisNode);

        if (axis == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.ValueAxisNode);

        if (reader.LocalName != Excel97To2007Mapping.Nodes.ValueAxisNode)
            throw new XmlException(Excel97To2007Mapping.Nodes.ValueAxisNode);

        reader.Read();
        ReadAxisProperties(reader, axis, relations, chartType, parser, ReadValueAxisElement, extends);

        reader.Read();
    }

    /// <summary>
    /// Automatic tick label and tick mark spacing are set before reading, and ReadSeriesAxisElement
    /// turns each off only when its spacing element is present.
    /// </summary>
    public void ReadSeriesAxis(XmlReader reader, XlsChartSeriesAxis axis, RelationsCollection relations,
        ExcelChartType chartType, WorksheetXmlReader parser)
    {
        if (reader == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.SeriesAxisNode);

        if (axis == null)
            throw new ArgumentNullException(Excel97To2007Mapping.Nodes.SeriesAxisNode);

        if (reader.LocalName != Excel97To2007Mapping.Nodes.SeriesAxisNode)
            throw new XmlException(Excel97To2007Mapping.Nodes.SeriesAxisNode);

        reader.Read();
        axis.AutoTickLabelSpacing = true;
        axis.AutoTickMarkSpacing = true;
        ReadAxisProperties(reader, axis, relations, chartType, parser, ReadSeriesAxisElement);

        reader.Read();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns true when id is one of the series indexes in extends, or when extends has no indexes
    /// at all. For example, indexes {0, 2} give true for 2 and false for 1, and an empty list gives
    /// true for any id.
    /// </summary>
    private bool IsReadInTick(int id, ChartTypeInfo extends)
    {
        for (int i = 0; i < extends.GetSeriesIndexes().Count; i++)
        {
            if (id == extends.GetSeriesIndexes()[i])
            {
                return true;
            }
        }

        if (extends.GetSeriesIndexes().Count == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// axis properties
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="axis"></param>
    /// <param name="relations"></param>
    /// <param name="chartType"></param>
    /// <param name="delegateMethod"></param>
    private void ReadAxisProperties(XmlReader reader, XlsChartAxis axis, RelationsCollection relations,
        ExcelChartType chartType, WorksheetXmlReader parser, AxisReadHandler delegateMethod)
    {
        // Uses an empty ChartTypeInfo for axes that have no series info.
        ReadAxisProperties(reader, axis, relations, chartType, parser, delegateMethod, new ChartTypeInfo());
    }

    /// <summary>
    /// Loops over the children of the axis element until the parent's end tag, handling the shared
    /// elements here and sending any other element to delegateMethod. Values that can only be
    /// applied once all children are read (id, delete flag, scaling) are held in locals and applied
    /// after the loop.
    /// </summary>
    private void ReadAxisProperties(XmlReader reader, XlsChartAxis axis, RelationsCollection relations,
        ExcelChartType chartType, WorksheetXmlReader parser, AxisReadHandler delegateMethod, ChartTypeInfo extends)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        // The holder from the chart's part writer is used for shape properties and titles. Titles
        // and the handler get the chart's own relations, while gridlines and shape properties get
        // the relations passed in.
        XlsChart chart = axis.ParentXlsChart;
        WorksheetPartWriter partWriter = chart.DataHolder;
        WorkbookDataHolder holder = partWriter.GetContext();
        RelationsCollection rlts = chart.Relations;

        AxisScaling scaling = null;
        axis.Visible = true;
        int id = -1;
        bool? bNotDeleted = null;
        // Visibility and the default font are set before reading, so these values remain when the
        // XML has no matching elements.
        axis.Visible = true;

        axis.Font.FontName = DefaultFont;
        axis.Font.Size = DefaultFontSize;

        // Each case must move the reader past the element it handles, or the loop would see the
        // same element again.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case Excel97To2007Mapping.Element.AxisId:
                        // Only held here; it is applied after the loop, and only when the current
                        // AxisId matches the check there.
                        id = ShapeXmlReader.ReadIntValue(reader);
                        break;
                    case Excel97To2007Mapping.Element.ScalingSubNode:
                        scaling = ReadScaling(reader);
                        break;
                    case Excel97To2007Mapping.Element.Delete:
                        // Stored inverted and nullable, so an axis with no delete element keeps
                        // its current Deleted value.
                        bNotDeleted = !ShapeXmlReader.ReadBooleanValue(reader);
                        break;
                    case Excel97To2007Mapping.Element.AxisPosition:
                        string axisPosition = GetValueAxis(reader, axis);
                        // Enum.Parse is case-sensitive here, so a position string that is not a
                        // ChartAxisPos name throws ArgumentException.
                        axis.AxisPosition = (ChartAxisPos)Enum.Parse(typeof(ChartAxisPos), axisPosition, false);
                        // For scatter and bubble charts, a bottom or top position sends every
                        // element read after this one to the matching primary or secondary
                        // category axis of the chart, cast to a value axis. The checks after the
                        // loop then apply to that axis too.
                        if ((chartType == ExcelChartType.ScatterMarkers || chartType == ExcelChartType.Bubble)
                            && (axisPosition == Excel97To2007Mapping.ChartValues.AxisPositionBottom
                                || axisPosition == Excel97To2007Mapping.ChartValues.AxisPositionTop))
                        {
                            IChartCategoryAxis categoryAxis = axis.IsPrimary
                                ? axis.ParentXlsChart.PrimaryCategoryAxis
                                : axis.ParentXlsChart.SecondaryCategoryAxis;
                            axis = categoryAxis as XlsChartValueAxis;
                            axis.Visible = true;
                        }
                        break;
                    case Excel97To2007Mapping.Element.MajorGridLines:
                        // Turning on HasMajorGridLines before reading makes the axis show
                        // gridlines even when the element is empty and carries no formatting.
                        axis.HasMajorGridLines = true;
                        ReadGridLine(reader, axis.MajorGridLines, holder, relations);
                        break;
                    case Excel97To2007Mapping.Element.MinorGridLines:
                        axis.HasMinorGridLines = true;
                        ReadGridLine(reader, axis.MinorGridLines, holder, relations);
                        break;
                    case Excel97To2007Mapping.Element.Title:
                        // The title's text area gets the chart relations, not the relations passed
                        // to this method.
                        IChartTextAreaExtended titleArea = axis.TitleArea as IChartTextAreaExtended;
                        ShapeXmlReader.ReadArea(reader, titleArea, holder, rlts);
                        break;
                    case Excel97To2007Mapping.Element.NumberFormat:
                        ReadNumberFormat(reader, axis);
                        break;
                    case Excel97To2007Mapping.Element.MajorTickMark:
                        axis.MajorTickMark = ReadTickMark(reader);
                        break;
                    case Excel97To2007Mapping.Element.MinorTickMark:
                        axis.MinorTickMark = ReadTickMark(reader);
                        break;
                    case Excel97To2007Mapping.Element.TickLabelPosition:
                        ReadTickLabelPosition(reader, axis);
                        break;
                    case Excel97To2007Mapping.Element.CrossAxis:
                        ReadCrossAxis(reader, axis);
                        break;
                    case "crosses":
                        ReadCrosses(reader, axis);
                        break;
                    case Excel97To2007Mapping.Element.CrossesAt:
                        XlsChartValueAxis linkedAxis = ChartAxisWriter.ResolveAxis(axis) as XlsChartValueAxis;
                        // If the axis that ChartAxisWriter.ResolveAxis returns is not a value
                        // axis, the value is read as an integer into this axis as a series axis;
                        // otherwise it is read as a double into the resolved value axis.
                        if (linkedAxis == null)
                            (axis as XlsChartSeriesAxis).CrossesAt = ShapeXmlReader.ReadIntValue(reader);
                        else
                            linkedAxis.CrossesAt = ShapeXmlReader.ReadDoubleValue(reader);
                        break;
                    case Excel97To2007Mapping.Element.ShapeProperty:
                        // The interior stops using the default format before the content is read,
                        // so even an empty shape-properties element marks the fill as explicit.
                        XlsChartInterior interior = axis.FrameFormat.Interior as XlsChartInterior;
                        interior.UseDefaultFormat = false;
                        FillFormat4 fill = axis.FrameFormat.Fill as FillFormat4;
                        // The snapshot wraps the frame's border, interior, fill, shadow and 3-D
                        // format, so ReadRelatedContent writes into the axis's own objects.
                        IChartFormat2 format = new ChartFormatSnapshot(axis.FrameFormat.Border as XlsChartBorder, interior, fill,
                            axis.ShadowProperties as ChartShadow, axis.FrameFormat.Format3D);
                        ShapeXmlReader.ReadRelatedContent(reader, format, holder, relations);
                        break;
                    case Excel97To2007Mapping.Element.TextProperties:
                        // The paragraph type is reset before the text properties are read.
                        axis.ParagraphType = ChartParagraphType.Default;
                        ReadTextProperties(reader, axis, parser);
                        break;
                    case Excel97To2007Mapping.Element.Extension:
                        axis.ExtensionValue = ShapeXmlReader.ReadStringValue(reader);
                        break;
                    default:
                        // Unhandled elements go to the handler for this axis kind, which must
                        // either read or skip them to keep the loop moving.
                        delegateMethod(reader, axis, rlts);
                        break;
                }
            }
            else
            {
                reader.Skip();
            }
        }

        // The id read from the XML replaces AxisId only when the current AxisId equals one of
        // these four fixed values; otherwise the XML id is dropped.
        if (axis.AxisId == 57253888 || axis.AxisId == 61870848 || axis.AxisId == 59983360 || axis.AxisId == 62908672)
            axis.AxisId = id;

        if (bNotDeleted != null)
            axis.Deleted = !bNotDeleted.Value;

        // Scaling is applied last, through the axis's IAxisScale view, once all other elements are
        // read.
        if (scaling != null)
            scaling.ApplyTo(axis as IAxisScale);
    }

    /// <summary>
    /// The reader must be on the text properties element. Body properties and paragraphs are read,
    /// other children are skipped, and the last Read consumes the end tag.
    /// </summary>
    private void ReadTextProperties(XmlReader reader, XlsChartAxis axis, WorksheetXmlReader parser)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        if (reader.LocalName != Excel97To2007Mapping.Element.TextProperties)
            throw new XmlException();

        // Resetting the size here means a paragraph with no size gives 10, not a size set earlier.
        axis.Font.Size = DefaultFontSize;

        // An empty element has no end tag, so one Read moves past it.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case Excel97To2007Mapping.Element.BodyProperties:
                    ReadBodyProperties(reader, axis);
                    break;
                case Excel97To2007Mapping.Element.Paragraph:
                    ReadParagraph(reader, axis, parser);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Walks node by node until the paragraph's end tag, so nested elements are visited too. Each
    /// default paragraph properties element found is read as font settings and applied to the axis
    /// font, so a later one overrides an earlier one.
    /// </summary>
    private void ReadParagraph(XmlReader reader, XlsChartAxis axis, WorksheetXmlReader parser)
    {
        while (!(reader.LocalName == Excel97To2007Mapping.Element.Paragraph && reader.NodeType == XmlNodeType.EndElement))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == Excel97To2007Mapping.Element.DefaultParagraphProperties)
            {
                // The font read has DefaultFontSize as its fallback size.
                TextSettings settings = ShapeXmlReader.ReadFontProperties(reader, parser, DefaultFontSize);
                ShapeXmlReader.ApplyFontSettings(axis.Font as IInternalFont, settings);
            }
            else
            {
                reader.Read();
            }
        }
        // Consumes the paragraph's end tag.
        reader.Read();
    }

    /// <summary>
    /// Reads only the rotation and vertical attributes, then skips the whole element with its
    /// children.
    /// </summary>
    private void ReadBodyProperties(XmlReader reader, XlsChartAxis axis)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        if (reader.LocalName != Excel97To2007Mapping.Element.BodyProperties)
            throw new XmlException();

        // Rotation is in 60000ths of a degree, and only values from -90 to 90 degrees are kept.
        // For example, 2700000 gives 45, while -1500000 gives -25 because integer division
        // truncates. Out-of-range values leave TextRotationAngle unchanged.
        if (reader.MoveToAttribute(Excel97To2007Mapping.Attribute.Rotation))
        {
            int rotation = XmlConvert.ToInt32(reader.Value);
            if (rotation >= -5400000 && rotation <= 5400000)
                axis.TextRotationAngle = rotation / 60000;
        }

        if (reader.MoveToAttribute(Excel97To2007Mapping.Attribute.Vertical))
            axis.Vert = reader.Value;

        // MoveToElement returns from the attribute to the element, so Skip passes the whole
        // element and not just the attribute.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Only the CrossesMax value does anything: it sets IsMaxCross on the axis
    /// ChartAxisWriter.ResolveAxis returns. Other values are read and dropped.
    /// </summary>
    private void ReadCrosses(XmlReader reader, XlsChartAxis axis)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        if (reader.LocalName != "crosses")
            throw new XmlException("crosses");

        string crosses = ShapeXmlReader.ReadStringValue(reader);
        if (crosses == Excel97To2007Mapping.ChartValues.CrossesMax)
        {
            XlsChartValueAxis valueAxis = ChartAxisWriter.ResolveAxis(axis) as XlsChartValueAxis;
            valueAxis.IsMaxCross = true;
        }
    }

    /// <summary>
    /// The cross-axis element is checked and then skipped, so its value is not stored on the axis.
    /// </summary>
    private void ReadCrossAxis(XmlReader reader, XlsChartAxis axis)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        if (reader.LocalName != Excel97To2007Mapping.Element.CrossAxis)
            throw new XmlException(Excel97To2007Mapping.Element.CrossAxis);

        reader.Skip();
    }

    /// <summary>
    /// Reads the tick-mark string and looks it up in s_dicMarkType.
    /// </summary>
    private TickMarkType ReadTickMark(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        string strValue = ShapeXmlReader.ReadStringValue(reader);
        return s_dicMarkType[strValue];
    }

    /// <summary>
    /// Looks the string up in s_dicLabelPos; a value missing from that table throws
    /// KeyNotFoundException.
    /// </summary>
    private void ReadTickLabelPosition(XmlReader reader, XlsChartAxis axis)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        if (reader.LocalName != Excel97To2007Mapping.Element.TickLabelPosition)
            throw new XmlException(Excel97To2007Mapping.Element.TickLabelPosition);

        string strValue = ShapeXmlReader.ReadStringValue(reader);
        axis.TickLabelPosition = s_dicLabelPos[strValue];
    }

    /// <summary>
    /// The format code is copied only when its attribute is present. A missing source-linked
    /// attribute sets IsSourceLinked to false, not the previous value.
    /// </summary>
    private void ReadNumberFormat(XmlReader reader, XlsChartAxis axis)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        if (reader.LocalName != Excel97To2007Mapping.Element.NumberFormat)
            throw new XmlException(Excel97To2007Mapping.Element.NumberFormat);

        if (reader.MoveToAttribute(Excel97To2007Mapping.Attribute.FormatCode))
        {
            axis.NumberFormat = reader.Value;
        }

        if (reader.MoveToAttribute(Excel97To2007Mapping.Attribute.SourceLinked))
        {
            axis.IsSourceLinked = XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            axis.IsSourceLinked = false;
        }

        // Called while the reader may still be on an attribute; Read then moves to the node after
        // the element's start tag.
        reader.Read();
    }

    /// <summary>
    /// An empty gridline element leaves the gridline formatting unchanged. Otherwise only
    /// shape-properties children are read, and they are applied to the border, shadow and 3-D
    /// format.
    /// </summary>
    private void ReadGridLine(XmlReader reader, IChartGridLine gridLine, WorkbookDataHolder holder, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (gridLine == null)
            throw new ArgumentNullException("gridLine");

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == Excel97To2007Mapping.Element.ShapeProperty)
            {
                // The interior and fill are null because a gridline has only line formatting.
                ChartFormatSnapshot borderComposite = new ChartFormatSnapshot(gridLine.Border, null, null, gridLine.Shadow, gridLine.Format3D);
                ShapeXmlReader.ReadRelatedContent(reader, borderComposite, holder, relations);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the gridline element's end tag.
        reader.Read();
    }

    /// <summary>
    /// Returns the element's string value; the axis is only null-checked.
    /// </summary>
    private string GetValueAxis(XmlReader reader, XlsChartAxis axis)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        string str = ShapeXmlReader.ReadStringValue(reader);

        return str;
    }

    /// <summary>
    /// Collects log base, orientation, max and min into an AxisScaling, which ReadAxisProperties
    /// applies after the rest of the axis is read. An empty scaling element gives an AxisScaling
    /// with nothing set.
    /// </summary>
    private AxisScaling ReadScaling(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != Excel97To2007Mapping.Element.ScalingSubNode)
            throw new XmlException(Excel97To2007Mapping.Element.ScalingSubNode);

        AxisScaling scaling = new AxisScaling();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return scaling;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            switch (name)
            {
                case "logBase":
                    if (reader.MoveToAttribute("val"))
                    {
                        // Parsed with the invariant culture, so "2" gives 2.0 whatever the current
                        // culture is.
                        scaling.LogBase = double.Parse(reader.Value, CultureInfo.InvariantCulture);
                    }
                    // Log scale is turned on whenever the element is present, with or without a
                    // val attribute.
                    scaling.IsLogScale = true;
                    break;
                case "orientation":
                    string orientation = ShapeXmlReader.ReadStringValue(reader);
                    // Only the max-to-min orientation reverses the axis; any other value leaves
                    // IsReversed unset.
                    if (orientation == Excel97To2007Mapping.ChartValues.OrientationMaxMin)
                    {
                        scaling.IsReversed = true;
                    }
                    break;
                case "max":
                    scaling.Max = ShapeXmlReader.ReadDoubleValue(reader);
                    break;
                case "min":
                    scaling.Min = ShapeXmlReader.ReadDoubleValue(reader);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.Read();
        return scaling;
    }

    /// <summary>
    /// Reads the display-units element of a value axis: a built-in unit sets DisplayUnit, and a
    /// unit label turns on and fills the display-unit label. An empty element changes nothing.
    /// </summary>
    private void ReadDisplayUnits(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        if (reader.LocalName != Excel97To2007Mapping.Element.DisplayUnit)
            throw new XmlException();

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case Excel97To2007Mapping.Element.BuiltInUnit:
                    ReadDisplayUnit(reader, axis);
                    break;
                case Excel97To2007Mapping.Element.AxisUnitLabel:
                    axis.HasDisplayUnitLabel = true;
                    IChartTextAreaExtended layout = axis.DisplayUnitLabel as IChartTextAreaExtended;
                    // The label area is read with the workbook's data holder, not the part-writer
                    // context used for the other axis areas.
                    WorkbookDataHolder dataHolder = axis.ParentXlsChart.ParentWorkbook.DataHolder;
                    ShapeXmlReader.ReadArea(reader, layout, dataHolder, relations);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Parses the unit string as a case-sensitive Excel2007ChartDisplayUnit name, then casts it by
    /// number to ChartDisplayUnitType, so the two enums must share their numeric values.
    /// </summary>
    private void ReadDisplayUnit(XmlReader reader, XlsChartValueAxis axis)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (axis == null)
            throw new ArgumentNullException("axis");

        string unit = ShapeXmlReader.ReadStringValue(reader);
        Excel2007ChartDisplayUnit dicUnit = (Excel2007ChartDisplayUnit)Enum.Parse(typeof(Excel2007ChartDisplayUnit), unit, false);
        axis.DisplayUnit = (ChartDisplayUnitType)dicUnit;
    }

    /// <summary>
    /// Handler for plain category axes. Nodes that are not elements and unknown elements are
    /// skipped, so the shared loop always moves forward.
    /// </summary>
    private void ReadCategoryAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
    {
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }

        XlsChartCategoryAxis categoryAxis = axis as XlsChartCategoryAxis;
        switch (reader.LocalName)
        {
            case "labelOffset":
                categoryAxis.Offset = ShapeXmlReader.ReadIntValue(reader);
                break;
            case Excel97To2007Mapping.Element.TickLabelSpacing:
                // An explicit label spacing turns off the automatic major spacing set in
                // ReadCategoryAxisBody.
                categoryAxis.IsAutoMajor = false;
                categoryAxis.TickLabelSpacing = ShapeXmlReader.ReadIntValue(reader);
                break;
            case Excel97To2007Mapping.Element.TickMarkSpace:
                categoryAxis.TickMarkSpacing = ShapeXmlReader.ReadIntValue(reader);
                break;
            case Excel97To2007Mapping.Element.Auto:
                // A true auto flag makes the category type Automatic; false sets it back to
                // Category.
                categoryAxis.CategoryType = ShapeXmlReader.ReadBooleanValue(reader) ? CategoryType.Automatic : CategoryType.Category;
                break;
            case "majorUnit":
                categoryAxis.MajorUnit = ShapeXmlReader.ReadDoubleValue(reader);
                break;
            case "minorUnit":
                categoryAxis.MinorUnit = ShapeXmlReader.ReadDoubleValue(reader);
                break;
            case "noMultiLvlLbl":
                // Stored inverted: the element states that there are no multi-level labels.
                categoryAxis.MultiLevelLable = !ShapeXmlReader.ReadBooleanValue(reader);
                break;
            default:
                reader.Skip();
                break;
        }
    }

    /// <summary>
    /// Handler for axes read by ReadCategoryAxis. Time-unit strings are turned into
    /// ChartBaseUnitType values by GetBaseUnitType.
    /// </summary>
    private void ReadDateAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
    {
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }

        XlsChartCategoryAxis categoryAxis = axis as XlsChartCategoryAxis;
        string unit = "";
        switch (reader.LocalName)
        {
            case "labelOffset":
                categoryAxis.Offset = ShapeXmlReader.ReadIntValue(reader);
                break;
            case "majorUnit":
                categoryAxis.MajorUnit = ShapeXmlReader.ReadDoubleValue(reader);
                break;
            case "minorUnit":
                categoryAxis.MinorUnit = ShapeXmlReader.ReadDoubleValue(reader);
                break;
            case "minorTimeUnit":
                unit = ShapeXmlReader.ReadStringValue(reader);
                ((XlsChartCategoryAxis)axis).MinorUnitScale = GetBaseUnitType(unit);
                break;
            case "majorTimeUnit":
                unit = ShapeXmlReader.ReadStringValue(reader);
                ((XlsChartCategoryAxis)axis).MajorUnitScale = GetBaseUnitType(unit);
                break;
            case Excel97To2007Mapping.Element.BaseTimeUnit:
                unit = ShapeXmlReader.ReadStringValue(reader);
                ((XlsChartCategoryAxis)axis).BaseUnit = GetBaseUnitType(unit);
                break;
            default:
                reader.Skip();
                break;
        }
    }

    /// <summary>
    /// Handler for value axes; a cross-between element writes to the category axis of the same
    /// primary or secondary group, not to this axis.
    /// </summary>
    private void ReadValueAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
    {
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }

        XlsChartValueAxis valueAxis = axis as XlsChartValueAxis;
        switch (reader.LocalName)
        {
            case Excel97To2007Mapping.Element.CrossBetween:
                string strBetween = ShapeXmlReader.ReadStringValue(reader);
                XlsChart chart = valueAxis.ParentXlsChart;
                IChartCategoryAxis categoryAxis = valueAxis.IsPrimary ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis;
                // True only when the string equals the between-categories value; any other string
                // sets false.
                categoryAxis.AxisBetweenCategories = strBetween == Excel97To2007Mapping.ChartValues.AxisBetweenCategories;
                break;
            case "majorUnit":
                valueAxis.SetMajorUnit(ShapeXmlReader.ReadDoubleValue(reader));
                break;
            case "minorUnit":
                valueAxis.SetMinorUnit(ShapeXmlReader.ReadDoubleValue(reader));
                break;
            case Excel97To2007Mapping.Element.DisplayUnit:
                ReadDisplayUnits(reader, valueAxis, relations);
                break;
            default:
                reader.Skip();
                break;
        }
    }

    /// <summary>
    /// Handler for series axes; each spacing element turns off automatic spacing for that value
    /// before storing the number.
    /// </summary>
    private void ReadSeriesAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
    {
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }

        XlsChartSeriesAxis seriesAxis = axis as XlsChartSeriesAxis;
        switch (reader.LocalName)
        {
            case Excel97To2007Mapping.Element.TickLabelSpacing:
                seriesAxis.AutoTickLabelSpacing = false;
                seriesAxis.TickLabelSpacing = ShapeXmlReader.ReadIntValue(reader);
                break;
            case Excel97To2007Mapping.Element.TickMarkSpace:
                seriesAxis.AutoTickMarkSpacing = false;
                seriesAxis.TickMarkSpacing = ShapeXmlReader.ReadIntValue(reader);
                break;
            default:
                reader.Skip();
                break;
        }
    }

    /// <summary>
    /// Gets the base unit type.
    /// </summary>
    /// <param name="strBaseUnit">The base unit.</param>
    /// <returns></returns>
    private ChartBaseUnitType GetBaseUnitType(string strBaseUnit)
    {
        // Strips the last letter and capitalizes the first, then parses the result as a
        // case-sensitive ChartBaseUnitType name; for example "days" becomes "Day".
        strBaseUnit = GetUnits(strBaseUnit);
        return (ChartBaseUnitType)Enum.Parse(typeof(ChartBaseUnitType), strBaseUnit, false);
    }
    /// <summary>
    /// Gets the units.
    /// </summary>
    /// <param name="strUnit">The STR unit.</param>
    /// <returns></returns>
    private string GetUnits(string strUnit)
    {
        // Capitalizes the first character of the trimmed string. A one-character input trims to an
        // empty string, which throws IndexOutOfRangeException at the indexer.
        strUnit = GetUnit(strUnit);
        return char.ToUpper(strUnit[0]) + strUnit.Substring(1);
    }
    /// <summary>
    /// Gets the unit.
    /// </summary>
    /// <param name="unit">The unit.</param>
    /// <returns></returns>
    private string GetUnit(string unit)
    {
        // Drops the last character, so "months" gives "month"; an empty string throws
        // ArgumentOutOfRangeException because the length would be -1.
        return unit.Substring(0, unit.Length - 1);
    }

    #endregion Methods
}
