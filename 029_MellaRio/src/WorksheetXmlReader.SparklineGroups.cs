/*
 * Reads sparkline settings from worksheet XML into SparklineGroup objects and adds them to the
 * worksheet's SparklineGroups collection. ReadSparklines is entered on a "sparklineGroup" element
 * and passes any "groups" child to ReadSparklineGroups. ReadSparklineGroups calls
 * ReadSparklineGroup for each "sparklineGroup" child. ReadSparklineGroup turns the element's
 * attributes into group properties, then walks its child elements to read colours and a cell-range
 * formula. Each method expects the reader to sit on the start tag it checks, so callers must not
 * advance the reader before calling.
 */
using MellaRio.Core.Spreadsheet;
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core;

partial class WorksheetXmlReader
{
    /// <summary>
    /// Rejects null arguments with ArgumentNullException and rejects any element not named
    /// "sparklineGroup" with XmlException, before it reads anything.
    /// </summary>
    void ReadSparklines(XlsWorksheet worksheet, System.Xml.XmlReader reader)

    {
        string _n_LocalName;

        if (worksheet == null)

            throw new ArgumentNullException("");

        if (reader == null)

            throw new ArgumentNullException("");

        if (reader.LocalName != "sparklineGroup")

            throw new XmlException();

        // An empty element has no children and no end tag, so only the final Read below is needed
        // to move past it.
        if (!reader.IsEmptyElement)

        {
            reader.Read();

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)

            {
                // Whitespace, comments and other non-element nodes are stepped over so that only
                // child elements reach the name check.
                if (reader.NodeType != System.Xml.XmlNodeType.Element)

                {
                    reader.Skip();

                    continue;
                }

                _n_LocalName = reader.LocalName;

                if (_n_LocalName == "groups")

                {
                    ReadSparklineGroups(worksheet, reader);
                }
                else

                {
                    reader.Skip();
                }
            }
        }

        // Moves past the closing tag, or past the element itself if it was empty, so the caller
        // continues at the next node.
        reader.Read();
    }

    /// <summary>
    /// Adds one parsed group per "sparklineGroup" child and skips other child elements together
    /// with their subtrees.
    /// </summary>
    void ReadSparklineGroups(XlsWorksheet worksheet, System.Xml.XmlReader reader)

    {
        string _n_LocalName;

        if (worksheet == null)

            throw new ArgumentNullException("");

        if (reader == null)

            throw new ArgumentNullException("");

        if (reader.LocalName != "")

            throw new XmlException();

        // Returns with the reader still on the empty element, so no groups are added.
        if (reader.IsEmptyElement)

            return;

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)

        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)

            {
                reader.Skip();

                continue;
            }

            _n_LocalName = reader.LocalName;

            if (_n_LocalName == "sparklineGroup")

            {
                // ReadSparklineGroup already moves the reader past the group element, and this
                // extra Read then advances one more node before the loop checks again.
                worksheet.SparklineGroups.Add(ReadSparklineGroup(reader, worksheet));

                reader.Read();
            }
            else

            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds one group from the attributes of the current element and then from its child
    /// elements, and leaves the reader past the element's end.
    /// </summary>
    SparklineGroup ReadSparklineGroup(System.Xml.XmlReader reader, XlsWorksheet worksheet)

    {
        bool _Bln_EmptyElement;
        string _n_SparklineType_Value;
        string _n_EmptyCells_Value;
        string _n_AxisType_Value;
        string _n_SparklineEmptyCells = "emptyCells";
        string _n_SparklineGroupType_Index = "line";

        if (reader == null)

            throw new ArgumentNullException("");

        if (worksheet == null)

            throw new ArgumentNullException("");

        if (reader.LocalName != "")

            throw new XmlException();

        // The group is created with the worksheet's parent workbook, so any attribute missing
        // below keeps the value the constructor gives it.
        var _n_SparklineGroup = new SparklineGroup(worksheet.ParentWorkbook);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.LineWeight = XmlConvert.ToDouble(reader.Value);

        if (reader.MoveToAttribute(""))

        {
            _n_SparklineType_Value = reader.Value;

            // The comparisons are exact and case-sensitive, so an unmatched value leaves
            // SparklineType as the constructor set it.
            if (_n_SparklineType_Value == _n_SparklineGroupType_Index)

                _n_SparklineGroup.SparklineType = SparklineType.Line;

            else if (_n_SparklineType_Value == "")

                _n_SparklineGroup.SparklineType = SparklineType.Column;

            else if (_n_SparklineType_Value == "")

                _n_SparklineGroup.SparklineType = SparklineType.Stacked;
        }

        // Only the attribute's presence is tested; its value is never read, so any value sets the
        // flag to true.
        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.IsHorizontalDateAxis = true;

        if (reader.MoveToAttribute(_n_SparklineEmptyCells))

        {
            _n_EmptyCells_Value = reader.Value;

            if (_n_EmptyCells_Value == "")

                _n_SparklineGroup.EmptyCellsType = SparklineEmptyCells.Line;

            else if (_n_EmptyCells_Value == "")

                _n_SparklineGroup.EmptyCellsType = SparklineEmptyCells.Gaps;

            else if (_n_EmptyCells_Value == "")

                _n_SparklineGroup.EmptyCellsType = SparklineEmptyCells.Zero;
        }

        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException on
        // anything else, such as "True".
        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.ShowMarkers = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);

        // The same three-way mapping is applied to the maximum axis here and to the minimum axis
        // below, and an unmatched value leaves that axis type unchanged.
        if (reader.MoveToAttribute(""))

        {
            _n_AxisType_Value = reader.Value;

            if (_n_AxisType_Value == "")

                _n_SparklineGroup.VerticalAxisMaximum.SetAxisType(SpartlineVerticalAxisType.Automatic);

            else if (_n_AxisType_Value == "")

                _n_SparklineGroup.VerticalAxisMaximum.SetAxisType(SpartlineVerticalAxisType.Same);

            else if (_n_AxisType_Value == "")

                _n_SparklineGroup.VerticalAxisMaximum.SetAxisType(SpartlineVerticalAxisType.Custom);
        }

        if (reader.MoveToAttribute(""))

        {
            _n_AxisType_Value = reader.Value;

            if (_n_AxisType_Value == "")

                _n_SparklineGroup.VerticalAxisMinimum.SetAxisType(SpartlineVerticalAxisType.Automatic);

            else if (_n_AxisType_Value == "")

                _n_SparklineGroup.VerticalAxisMinimum.SetAxisType(SpartlineVerticalAxisType.Same);

            else if (_n_AxisType_Value == "")

                _n_SparklineGroup.VerticalAxisMinimum.SetAxisType(SpartlineVerticalAxisType.Custom);
        }

        // The numeric bounds are stored apart from the axis types above and are not checked
        // against them.
        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.VerticalAxisMaximum.SetValue(XmlConvert.ToDouble(reader.Value));

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.VerticalAxisMinimum.SetValue(XmlConvert.ToDouble(reader.Value));

        if (reader.MoveToAttribute(""))

            _n_SparklineGroup.PlotRightToLeft = true;

        // With no child elements, a single Read moves past the element and the group is returned
        // with only its attribute data.
        if (reader.IsEmptyElement)

        {
            reader.Read();

            return _n_SparklineGroup;
        }

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)

        {
            // Text and whitespace nodes are passed one at a time with Read.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)

            {
                reader.Read();

                continue;
            }

            switch (reader.LocalName)

            {
                case "sparklineColor":

                    // Each colour case needs ReadColor to move the reader off the element, or the
                    // loop would meet the same element again.
                    _n_SparklineGroup.SparklineColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "colorNegative":

                    _n_SparklineGroup.NegativePointColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "colorAxis":

                    _n_SparklineGroup.HorizontalAxisColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "colorMarkers":

                    _n_SparklineGroup.MarkersColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "colorHigh":

                    _n_SparklineGroup.FirstPointColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "colorMid":

                    _n_SparklineGroup.LastPointColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "":

                    _n_SparklineGroup.HighPointColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "colorLow":

                    _n_SparklineGroup.LowPointColor = ReadColor(reader).ToDrawingColor(aprt);
                    break;
                case "f":

                    // Captured before the Read because, once the reader moves onto the content,
                    // the flag no longer describes the "f" element.
                    _Bln_EmptyElement = reader.IsEmptyElement;

                    if (!_Bln_EmptyElement)

                        reader.Read();

                    // For a non-empty element the reader now sits on its text, so the formula text
                    // becomes the key into worksheet.Range, and the result is cast to CellRange.
                    _n_SparklineGroup.HorizontalDateAxisRange = (MellaRio.CellRange)worksheet.Range[reader.Value];

                    if (!_Bln_EmptyElement)

                        reader.Skip();

                    // For a non-empty element the Skip above has left the reader on the end tag,
                    // so this Skip moves past it; for an empty element it moves past the element
                    // itself.
                    reader.Skip();
                    break;
                case "sparklineGroup":

                    _n_SparklineGroup.Add(ReadSparklines(reader, worksheet));
                    break;
                default:

                    reader.Read();
                    break;
            }
        }

        // Consumes the group's closing tag, so the caller resumes after this group.
        reader.Read();

        return _n_SparklineGroup;
    }
}
