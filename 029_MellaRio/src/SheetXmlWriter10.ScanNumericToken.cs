/*
 * Produces the strings and small XML parts that SheetXmlWriter10 writes, and scales stored integer
 * sizes to fractional values. The string methods each set a fixed key and call
 * RecordTableEnumerator.b with it, some after branching on currentChar, on a cell element's
 * visibility and border side, or on an alignment. The symbol text comes from
 * SpreadsheetHelpers.GetCategoryLabel instead. The two part writers create an entry named from
 * fileStem inside the shared archive, write a fixed element tree through an XmlTextWriter and
 * flush it. The conversions scale by bottomLimit or heightFactor over 4000.
 */
#region Namespaces

using System;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

#endregion

internal partial class SheetXmlWriter10
{
    #region Strings

    /// <summary>
    /// Reads the kind once from currentChar. Kind45 and Kind48 are handled first, then Kind71 and
    /// Kind72 in a switch, and any other kind falls through to the final return. Every path calls
    /// RecordTableEnumerator.b with key 0.
    /// </summary>
    private string ScanNumericToken()
    {
        int key = 0;
        FunctionId kind = currentChar;

        if (kind == FunctionId.Kind45 || kind == FunctionId.Kind48)
        {
            return RecordTableEnumerator.b("", key);
        }

        switch (kind)
        {
            case FunctionId.Kind71:
            case FunctionId.Kind72:
                return RecordTableEnumerator.b("", key);
        }

        return RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Takes no input, so the result depends only on the fixed key 14. GetNameText and
    /// GetCaptionText have the same shape with keys 3 and 9.
    /// </summary>
    private string GetTitleText()
    {
        int key = 14;
        return RecordTableEnumerator.b("", key);
    }

    private string GetNameText()
    {
        int key = 3;
        return RecordTableEnumerator.b("", key);
    }

    private string GetCaptionText()
    {
        int key = 9;
        return RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Delegates wholly to SpreadsheetHelpers.GetCategoryLabel, so any kind that helper does not
    /// handle behaves as it does there.
    /// </summary>
    private string FormatSymbol(FunctionId kind)
    {
        return SpreadsheetHelpers.GetCategoryLabel(kind);
    }

    /// <summary>
    /// force lets a hidden element take the same switch as a visible one. When neither holds, the
    /// switch is skipped and the last return is used.
    /// </summary>
    private string GetCellValueText(ElementRecord element, bool force)
    {
        int key = 8;

        if (element.IsVisible() || force)
        {
            // Thin is handled alone, the seven other named sides share one return, and any other
            // BorderSide2 value goes to default.
            switch (element.aoli())
            {
                case BorderSide2.Thin:
                    return RecordTableEnumerator.b("", key);

                case BorderSide2.None:
                case BorderSide2.Medium:
                case BorderSide2.Dashed:
                case BorderSide2.Dotted:
                case BorderSide2.Double:
                case BorderSide2.Hair:
                case BorderSide2.MediumDashed:
                    return RecordTableEnumerator.b("", key);

                default:
                    return RecordTableEnumerator.b("", key);
            }
        }

        return RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Only the five listed alignments reach a lookup. Any other AlignmentKind value yields an
    /// empty string rather than an exception.
    /// </summary>
    private string GetUnitName(AlignmentKind alignment)
    {
        int key = 19;

        switch (alignment)
        {
            case AlignmentKind.Left:        return RecordTableEnumerator.b("", key);
            case AlignmentKind.Center:      return RecordTableEnumerator.b("", key);
            case AlignmentKind.Right:       return RecordTableEnumerator.b("", key);
            case AlignmentKind.Justify:     return RecordTableEnumerator.b("", key);
            case AlignmentKind.Distributed: return RecordTableEnumerator.b("", key);
            default:                        return "";
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a part in archive whose name is fileStem between two looked-up pieces. It then
    /// writes the XML declaration and a root element with sixteen attributes and one empty child,
    /// and flushes.
    /// </summary>
    private void WriteEmptyPart()
    {
        int key = 18;

        XmlTextWriter writer = SpreadsheetWriter.CreateXmlPart(
            RecordTableEnumerator.b("", key) + fileStem + RecordTableEnumerator.b("", key), archive);

        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        // Each attribute uses the prefix, local name, namespace and value overload with null as
        // the namespace, leaving the namespace to be resolved from the prefix.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        // The child is opened and closed with nothing in between, so XmlTextWriter writes it as an
        // empty element. The two WriteEndElement calls close the child and then the root.
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flush pushes buffered output through to the part before the method returns.
        writer.Flush();
    }

    /// <summary>
    /// Follows the pattern of WriteEmptyPart with key 7: five root attributes, then a child holding
    /// a grandchild whose only content is one text node.
    /// </summary>
    private void WriteTextPart()
    {
        int key = 7;

        XmlTextWriter writer = SpreadsheetWriter.CreateXmlPart(
            RecordTableEnumerator.b("", key) + fileStem + RecordTableEnumerator.b("", key), archive);

        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(RecordTableEnumerator.b("", key));
        // The three end calls close the grandchild, the child and the root, in that order.
        // WriteEndDocument would also close any element still open.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    #endregion

    #region Conversions

    /// <summary>
    /// Scales by bottomLimit over 4000. For bottomLimit 3 and value 2000 the result is 3 * 2000 /
    /// 4000 = 1.5, because the 4000d literal keeps the division in floating point and the fraction
    /// is kept.
    /// </summary>
    private double ConvertWidthToPoints(int value)
    {
        return bottomLimit * value / 4000d;
    }

    /// <summary>
    /// Uses the same formula with heightFactor, so heightFactor 2 and value 1000 give 0.5.
    /// </summary>
    private double ConvertHeightToPoints(int value)
    {
        return heightFactor * value / 4000d;
    }

    /// <summary>
    /// Uses the same expression as ConvertWidthToPoints, so both give equal results for the same
    /// value.
    /// </summary>
    private double ConvertWidthToUnits(int value)
    {
        return bottomLimit * value / 4000d;
    }

    /// <summary>
    /// Uses the same expression as ConvertHeightToPoints, so both give equal results for the same
    /// value.
    /// </summary>
    private double ConvertHeightToUnits(int value)
    {
        return heightFactor * value / 4000d;
    }

    #endregion
}
