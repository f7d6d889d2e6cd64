/*
 * Maps attribute strings read from chart XML onto bevel, material and shadow enumerations, and
 * copies custom shadow settings onto a ChartShadow. Each lookup compares its inputs with the rows
 * of a ChartTextAreaWriter.LinePatternLabels table and turns the position of the matching row into
 * an enum value. ParseShadowElement walks the children of a shadow container, gathers each child's
 * attributes and passes them to ParseOuterShadowType, FindPerspectiveType or ReadInnerShadowType.
 * When no single preset row fits, ParseOuterShadowType falls back to ParseOuterShadowDetails,
 * which writes blur, size, distance, angle, color and transparency onto the shadow and reads the
 * rest of the element.
 */
using System;

using System.Globalization;

using System.Xml;

internal partial class ShapeXmlReader {
    /// <summary>
    /// Returns None when neither the Circle check nor any table row matches; the reader is advanced
    /// only on the Circle path.
    /// </summary>
    internal static MellaRio.XLSXChartBevelType ParseBevelType(string firstValue, string secondValue, string thirdValue, System.Xml.XmlReader reader) {
        int key = 3;
        MellaRio.XLSXChartBevelType bevelType = MellaRio.XLSXChartBevelType.None;

        // All three values must equal the strings from RecordTableEnumerator.b before the Circle
        // result applies; the current element is then skipped so the caller resumes after it.
        if(firstValue.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            && secondValue.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            && thirdValue.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
            bevelType = MellaRio.XLSXChartBevelType.Circle;
            reader.Skip();
            return bevelType;
        }

        // GetLength(0) on this jagged array is its row count. Columns 0 to 2 of each row line up
        // with the three parameters in order, and the first row that matches all three wins.
        for(int index = 0; index < ChartTextAreaWriter.LinePatternLabelsE.GetLength(0); index++) {
            if(firstValue.Equals(ChartTextAreaWriter.LinePatternLabelsE[index][0])
                && secondValue.Equals(ChartTextAreaWriter.LinePatternLabelsE[index][1])
                && thirdValue.Equals(ChartTextAreaWriter.LinePatternLabelsE[index][2])) {
                // The row index is cast unchanged, so row 0 becomes enum value 0 and reordering
                // the rows changes which bevel each triple yields.
                bevelType = (MellaRio.XLSXChartBevelType)index;
                break;
            }
        }

        return bevelType;
    }

    /// <summary>
    /// Matches materialName against column 0 of each LinePatternLabelsF row; with no match the
    /// result stays None.
    /// </summary>
    internal static MellaRio.XLSXChartMaterialType ParseMaterialType(string materialName, System.Xml.XmlReader reader) {
        MellaRio.XLSXChartMaterialType materialType = MellaRio.XLSXChartMaterialType.None;

        for(int index = 0; index < ChartTextAreaWriter.LinePatternLabelsF.GetLength(0); index++) {
            if(materialName.Equals(ChartTextAreaWriter.LinePatternLabelsF[index][0])) {
                // Offset by one: row 0 maps to enum value 1 and row 2 maps to 3.
                materialType = (MellaRio.XLSXChartMaterialType)(index + 1);
                break;
            }
        }

        return materialType;
    }

    private static void ParseShadowElement(System.Xml.XmlReader reader, MellaRio.ChartShadow shadow, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, WorkbookDataHolder dataHolder, WorksheetXmlReader worksheetReader) {
        int key = 10;

        if(reader == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        // The reader must already be on the container's start tag, or an XmlException is thrown
        // before anything is read.
        if(reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        // An empty container has no children and no end tag, so a single Read moves past it.
        if(reader.IsEmptyElement) {
            reader.Read();
            return;
        }

        // Steps from the start tag into the content; the loop runs until the container's end tag,
        // which the final Read consumes.
        reader.Read();

        while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // Text, whitespace and comments between children are skipped.
            if(reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            // The eight attribute strings are reset for every child, so an attribute that a child
            // lacks keeps its default instead of inheriting a sibling's value.
            string blurRadius = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string scaleX = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string scaleY = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string distance = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string direction = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string skewX = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string skewY = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            string alignment = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);

            string localName = reader.LocalName;

            if(localName == null) {
                reader.Skip();
            }
            else if(localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                // MoveToAttribute leaves the reader on the attribute when it exists and returns
                // false otherwise, leaving the default in place.
                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    blurRadius = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    scaleX = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    scaleY = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    alignment = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    distance = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    direction = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    skewX = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    skewY = reader.Value;
                }

                // The first three branches all go to ParseOuterShadowType, each under its own mix
                // of alignment, blur and scaleX tests; any other combination is treated as a
                // perspective shadow and stored in ShadowPrespectiveType.
                if(alignment == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                    && blurRadius.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    shadow.ShadowOuterType = ParseOuterShadowType(blurRadius, scaleX, scaleY, distance, direction, skewX, skewY, shadow, reader, worksheetReader);
                }
                else if(alignment == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                    && blurRadius.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    && !scaleX.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    shadow.ShadowOuterType = ParseOuterShadowType(blurRadius, scaleX, scaleY, distance, direction, skewX, skewY, shadow, reader, worksheetReader);
                }
                else if(alignment.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    && (!scaleX.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                        || !alignment.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))) {
                    shadow.ShadowOuterType = ParseOuterShadowType(blurRadius, scaleX, scaleY, distance, direction, skewX, skewY, shadow, reader, worksheetReader);
                }
                else {
                    shadow.ShadowPrespectiveType = FindPerspectiveType(blurRadius, scaleX, scaleY, alignment, distance, direction, skewX, skewY);
                }
            }
            else if(localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                // This child supplies only blur, distance and direction; the other five strings
                // keep their defaults and are not passed on.
                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    blurRadius = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    distance = reader.Value;
                }

                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    direction = reader.Value;
                }

                shadow.ShadowInnerType = ReadInnerShadowType(blurRadius, distance, direction, reader, shadow, worksheetReader);
            }
            else {
                // Unrecognised children are skipped whole, including their descendants.
                reader.Skip();
            }
        }

        // Consumes the container's end tag so the caller continues with the next sibling.
        reader.Read();
    }

    internal static MellaRio.XLSXChartShadowOuterType ParseOuterShadowType(string blurRadius, string scaleX, string scaleY, string distance, string direction, string skewX, string skewY, MellaRio.ChartShadow shadow, System.Xml.XmlReader reader, WorksheetXmlReader worksheetReader) {
        int key = 7;
        int checkedRows = 0;
        MellaRio.XLSXChartShadowOuterType outerType = MellaRio.XLSXChartShadowOuterType.None;

        // When these six values all equal the strings from RecordTableEnumerator.b, None is
        // returned at once and the reader is left untouched; skewY takes no part in this test.
        if(blurRadius.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            && scaleX.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            && scaleY.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            && distance.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            && direction.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            && skewX.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
            outerType = MellaRio.XLSXChartShadowOuterType.None;
            return outerType;
        }

        // A preset needs all seven values to match one row of LinePatternLabelsB, and the result
        // is that row's index plus one.
        for(int index = 0; index < ChartTextAreaWriter.LinePatternLabelsB.GetLength(0); index++) {
            // The count rises before the match test, so it reaches the row count both when no row
            // matches and when only the last row matches. With 5 rows, a match on row 2 leaves it
            // at 3 and the preset is kept, while a match on row 4 leaves it at 5.
            checkedRows++;

            if(blurRadius.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][0])
                && scaleX.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][1])
                && scaleY.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][2])
                && distance.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][3])
                && direction.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][4])
                && skewX.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][5])
                && skewY.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][6])) {
                outerType = (MellaRio.XLSXChartShadowOuterType)(index + 1);
                break;
            }
        }

        // In those two cases the values are handled as a custom shadow, and the lookup result is
        // replaced by what ParseOuterShadowDetails returns.
        if(checkedRows == ChartTextAreaWriter.LinePatternLabelsB.GetLength(0)) {
            outerType = ParseOuterShadowDetails(blurRadius, scaleX, distance, direction, skewX, skewY, shadow, reader, worksheetReader);
        }

        return outerType;
    }

    /// <summary>
    /// Chooses the preset whose skew column equals skewX, ignoring the other columns, then stores
    /// numeric settings on the shadow and reads its child elements.
    /// </summary>
    internal static MellaRio.XLSXChartShadowOuterType ParseOuterShadowDetails(string blurRadius, string scaleX, string distance, string direction, string skewX, string skewY, MellaRio.ChartShadow shadow, System.Xml.XmlReader reader, WorksheetXmlReader worksheetReader) {
        int key = 17;
        MellaRio.XLSXChartShadowOuterType outerType = MellaRio.XLSXChartShadowOuterType.None;

        for(int index = 0; index < ChartTextAreaWriter.LinePatternLabelsB.GetLength(0); index++) {
            if(skewX.Equals(ChartTextAreaWriter.LinePatternLabelsB[index][5])) {
                outerType = (MellaRio.XLSXChartShadowOuterType)(index + 1);
                break;
            }
        }

        shadow.HasCustomStyle = true;
        // Blur and Distance go from EMUs to points by integer division by 12700, so 38100 gives 3
        // and 20000 truncates to 1. A value equal to the string from RecordTableEnumerator.b gives
        // 0, and non-numeric text makes Convert.ToInt32 throw.
        shadow.Blur = blurRadius != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ? System.Convert.ToInt32(blurRadius) / 12700 : 0;
        // Scale is read in thousandths of a percent, so 100000 becomes a Size of 100; the fallback
        // is also 100.
        shadow.Size = scaleX != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ? System.Convert.ToInt32(scaleX) / 1000 : 100;
        shadow.Distance = distance != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ? System.Convert.ToInt32(distance) / 12700 : 0;
        // Direction is in 60000ths of a degree, so 2700000 becomes an Angle of 45.
        shadow.Angle = direction != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ? System.Convert.ToInt32(direction) / 60000 : 0;
        // Moves into the element's content; the loop below runs until the matching end tag.
        reader.Read();

        while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if(reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;

            // The first two color branches differ only in the element name they accept. Both look
            // the value up through worksheetReader.GetNamedColor and then hand the element to
            // ReadShadowElement.
            if(localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    string colorName = reader.Value;
                    shadow.Color = worksheetReader.GetNamedColor(colorName);
                }

                // Returns from the attribute to the element node, so ReadShadowElement starts on
                // the element itself.
                reader.MoveToElement();
                ReadShadowElement(reader, shadow);
            }
            else if(localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    string colorName = reader.Value;
                    shadow.Color = worksheetReader.GetNamedColor(colorName);
                }

                reader.MoveToElement();
                ReadShadowElement(reader, shadow);
            }
            else if(localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    string hexValue = reader.Value;
                    // Parsed as hexadecimal with no culture, so "FF0000" gives 16711680.
                    // Eight-digit values from 80000000 upward come out negative, and text that is
                    // not hex throws a FormatException.
                    int argb = int.Parse(hexValue, System.Globalization.NumberStyles.HexNumber, null);
                    shadow.Color = PresetColors.ColorFromArgb(argb);
                }

                // Back on the element so that IsEmptyElement and the child reads refer to it and
                // not to the attribute.
                reader.MoveToElement();

                // An empty color element has no children, and the Read below then steps past it
                // directly.
                if(!reader.IsEmptyElement) {
                    reader.Read();

                    while(reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                        if(reader.NodeType != System.Xml.XmlNodeType.Element) {
                            reader.Skip();
                            continue;
                        }

                        string childName = reader.LocalName;

                        if(childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                            if(reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                                // Converts the attribute from thousandths to a percentage and
                                // inverts it, so 40000 gives 100 - 40 = 60.
                                shadow.Transparency = 100 - System.Convert.ToInt32(reader.Value) / 1000;
                            }
                            else {
                                shadow.Transparency = 100000;
                                reader.Skip();
                            }
                        }
                        else {
                            reader.Skip();
                        }
                    }
                }

                // Consumes the color element's end tag, or the empty element itself.
                reader.Read();
            }
            else {
                reader.Skip();
            }
        }

        // Consumes the end tag of the element being read and returns the preset chosen from the
        // skew lookup, or None if no row matched.
        reader.Read();
        return outerType;
    }
}
