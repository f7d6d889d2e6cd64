/*
 * Writes a gradient stop collection as nested XML through an XmlWriter, with element and attribute
 * names taken from Path.b lookups. WriteGradientStops opens an outer element and hands off to
 * WriteGradientStopList. That method writes a list element with one child per stop, each produced
 * by WriteGrapientStop, and then a sibling element that describes the gradient. A linear gradient
 * gets an angle attribute; any other type gets its type name and an optional fill-to rectangle.
 * The workbook argument is passed down unchanged so each stop's color can be resolved to a drawing
 * color.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

using Path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
using System.Drawing;

/// <summary>
/// Provide gradient serialization.
/// </summary>
internal class GradientStopsSerializer
{
    #region Public

    public void WriteGradientStops(XmlWriter writer, GradientStops stops, IWorkbook workbook)
    {
        // Both null checks run before anything is written, so a null argument never leaves a
        // half-open element in the output.
        if (writer == null)
            throw new ArgumentNullException(Path.b(@"311C616B46405567|7.12.737", 0));
        if (stops == null)
            throw new ArgumentNullException(Path.b(@"311C616B46405567|7.12.737", 0));

        // The element opened here wraps everything WriteGradientStopList writes and is closed
        // right after that call returns.
        writer.WriteStartElement(Path.b(@"311C616B46405567|7.12.737", 0), Path.b(@"311C616B46405567|7.12.737", 0));
        WriteGradientStopList(writer, stops, workbook);
        writer.WriteEndElement();
    }

    #endregion Public

    private void WriteGradientStopList(XmlWriter writer, GradientStops stops, IWorkbook workbook)
    {
        int i = 0;

        if (writer == null)
            throw new ArgumentNullException(Path.b(@"311C616B46405567|7.12.737", 2));
        if (stops == null)
            throw new ArgumentNullException(Path.b(@"311C616B46405567|7.12.737", 2));

        writer.WriteStartElement(Path.b(@"311C616B46405567|7.12.737", 2), Path.b(@"311C616B46405567|7.12.737", 2));

        // Count is read once, and stops are indexed from 0 to Count-1; an empty collection still
        // produces an empty list element.
        for (int count = stops.Count; i < count; i++)
            WriteGrapientStop(writer, stops[i], workbook);

        writer.WriteEndElement();

        // Gradient type
        if (stops.GradientType == GradientType.Liniar)
        {
            // The linear branch writes the angle and a literal "0" attribute, then returns, so the
            // type name and rectangle output below are skipped.
            writer.WriteStartElement(Path.b(@"311C616B46405567|7.12.737", 2), Path.b(@"311C616B46405567|7.12.737", 2));

            int angle = stops.Angle;
            writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 2), angle.ToString());
            writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 2), "0");

            writer.WriteEndElement();
            return;
        }

        writer.WriteStartElement(Path.b(@"311C616B46405567|7.12.737", 2), Path.b(@"311C616B46405567|7.12.737", 2));

        // The attribute value is the enum member name lower-cased with the current culture.
        string typeString = stops.GradientType.ToString().ToLower();
        writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 2), typeString);

        Rectangle rect = stops.FillToRect;

        // The rectangle child is written only when at least one edge is nonzero; an all-zero
        // FillToRect writes nothing here.
        if (rect.Left != 0
            || rect.Top != 0
            || rect.Right != 0
            || rect.Bottom != 0)
        {
            writer.WriteStartElement(Path.b(@"311C616B46405567|7.12.737", 2), Path.b(@"311C616B46405567|7.12.737", 2));

            int left = rect.Left;
            // Left and top are omitted when zero, but right and bottom are always written once the
            // child exists. For example, X=0, Y=10, Width=0, Height=5 writes top "10", right "0"
            // and bottom "15", because Right and Bottom are X+Width and Y+Height.
            if (left != 0)
                writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 2), left.ToString());
            int top = rect.Top;
            if (top != 0)
                writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 2), top.ToString());
            int right = rect.Right;
            writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 2), right.ToString());
            int bottom = rect.Bottom;
            writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 2), bottom.ToString());

            writer.WriteEndElement();
        }

        // Closes the element opened for the non-linear gradient type, after any rectangle child.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one stop as an element holding its integer position, followed by its color output
    /// from ChartTextAreaWriter.WriteColorAndSizes.
    /// </summary>
    private void WriteGrapientStop(XmlWriter writer, XlsGradientStop stop, IWorkbook workbook)
    {
        if (writer == null)
            throw new ArgumentNullException(Path.b(@"311C616B46405567|7.12.737", 13));
        if (stop == null)
            throw new ArgumentNullException(Path.b(@"311C616B46405567|7.12.737", 13));

        writer.WriteStartElement(Path.b(@"311C616B46405567|7.12.737", 13), Path.b(@"311C616B46405567|7.12.737", 13));

        // pos
        int position = stop.Position;
        // The position is formatted with the current culture's integer ToString.
        writer.WriteAttributeString(Path.b(@"311C616B46405567|7.12.737", 13), position.ToString());

        // Color
        ChartTextAreaWriter.WriteColorAndSizes(writer, stop.OColor.ToDrawingColor(workbook), stop.Transparency, stop.Tint, stop.Shade);

        writer.WriteEndElement();
    }
}
