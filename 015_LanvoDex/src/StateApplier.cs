/*
 * Writes a path geometry as a nested element through a FormattedWriter. WriteAction gets the path
 * data either rendered inline by PathContentWriter or serialized by Serializer. It then opens a
 * /BindingParameters element and writes pen attributes from the geometry's Matrix settings, an
 * optional transform, the path data and the clip. Last it nests the brush body and the pen body.
 * WriteAction returns with its element still open, and WriteCloseStream ends an element on the
 * writer it is given.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

internal class StateApplier
{
    internal static bool WriteAction (FormattedWriter writer, XpsWriterBase xpsWriter, PathGeometry2 geometry, bool renderInline)
    {
        string format = null;
        PathContentWriter transform;
        Serializer base64;
        PathContentWriter aXml;
        Serializer xml;

        if (renderInline)
        {
            transform = new PathContentWriter ();
            format = transform.Render (geometry, false);
        }
        else
        {
            base64 = new Serializer ();
            format = base64.Serialize (geometry);
        }

        // Empty path data is accepted only when the style is a PsLinearGradientBrush, in which
        // case /ScreenUIName is written as the data. Otherwise false is returned before anything
        // is written.
        if (!DataUtilities.IsNonEmpty (format))
        {
            if (geometry.Style () == null || !(geometry.Style () is PsLinearGradientBrush))
                return false;

            format = @"/ScreenUIName";
        }

        // Once this element is opened, the method always returns true.
        writer.StartElement (@"/BindingParameters");

        if (geometry.Matrix () != null)
        {
            writer.WriteAttribute (@"/DataPort", PdfValueConverter.NumberToPdf (geometry.Matrix ().Width ()));

            // When MatrixHelper.IsSimplePath accepts the path data, the default open mode is
            // written in place of the pen's line join.
            if (MatrixHelper.IsSimplePath (format))
                writer.WriteAttribute (@"/OpenMode", @"/OpenInDefaultMode");
            else
                writer.WriteAttribute (@"/OpenMode", PdfValueConverter.LineJoinToPdf (geometry.Matrix ().LineJoin ()));

            // The miter limit is written only for the two miter joins.
            if (geometry.Matrix ().LineJoin () == LineJoin.Miter || geometry.Matrix ().LineJoin () == LineJoin.MiterClipped)
                writer.WriteEntry (@"/DirectObject", geometry.Matrix ().MiterLimit ());

            writer.WriteAttribute (@"/NumberOfIterations", PdfValueConverter.LineCapToPdf (geometry.Matrix ().StartCap ()));
            writer.WriteAttribute (@"/NumberOfIterations", PdfValueConverter.LineCapToPdf (geometry.Matrix ().EndCap ()));

            // Dash offset, dash cap and dash pattern are written only for dashes that are not
            // solid.
            if (geometry.Matrix ().DashStyle () != DashStyle.Solid)
            {
                writer.WriteEntry (@"/DirectObject", geometry.Matrix ().DashOffset ());
                writer.WriteAttribute (@"/XMLData", PdfValueConverter.DashCapToPdf (geometry.Matrix ().DashCapStyle ()));
                writer.WriteAttribute (@"/XMLData", FormatDashArray (geometry.Matrix ().DashPattern ()));
            }
        }

        // The transform is written only when TransformMatrix.IsDifferent reports that it differs
        // from null.
        if (TransformMatrix.IsDifferent (geometry.Effect (), null))
            writer.WriteEntry (@"/DirectObject", geometry.Effect ());

        writer.WriteAttribute (@"/BindingProperty", format);

        // The clip uses the same inline or serialized choice as the main path data, but each
        // branch writes it under a different attribute key.
        if (geometry.Clip () != null)
        {
            if (renderInline)
            {
                aXml = new PathContentWriter ();
                writer.WriteAttribute (@"/XMLData", aXml.Render (geometry.Clip (), false));
            }
            else
            {
                xml = new Serializer ();
                writer.WriteAttribute (@"/BindingProperty", xml.Serialize (geometry.Clip ()));
            }
        }

        // The brush body comes before the pen body, and both are nested inside the open element.
        if (geometry.Style () != null)
            WriteActionBody (writer, xpsWriter, geometry.Style ());

        if (geometry.Matrix () != null)
            WriteLinkTarget (writer, xpsWriter, geometry.Matrix ());

        return true;
    }

    internal static void WriteCloseStream (XmlContentWriter writer)
    {
        writer.EndElement ();
    }

    /// <summary>
    /// Joins the values with single spaces using InvariantConvert formatting. An odd count adds one
    /// trailing space, so three values come out space-separated with an extra space at the end,
    /// while an empty array gives an empty string.
    /// </summary>
    static string FormatDashArray (float [] values)
    {
        StringBuilder builder;
        int n;

        builder = new StringBuilder ();
        for (n = 0; n < values.Length; n++)
        {
            builder.Append (InvariantConvert.FormatFloatPatternC (values [n]));

            if (Convert.ToInt32 (values.Length - 1) != n)
            {
                builder.Append (@" ");
            }
        }

        if (values.Length % 2 == 1)
            builder.Append (" ");

        return builder.ToString ();
    }

    /// <summary>
    /// A pen with a brush has BrushRenderer write that brush inside /Thread. Otherwise /Thread
    /// wraps an /I element that carries the stroke color under /D.
    /// </summary>
    internal static void WriteLinkTarget (FormattedWriter writer, XpsWriterBase xpsWriter, PenSettings pen)
    {
        if (pen.Brush () != null)
        {
            writer.StartElement (@"/Thread");
            BrushRenderer.WriteBrush (writer, xpsWriter, pen.Brush ());
            writer.EndElement ();
        }
        else
        {
            writer.StartElement (@"/Thread");
            writer.StartElement (@"/I");
            writer.WriteAttribute (@"/D", PdfValueConverter.ColorToPdf (pen.StrokeColor ()));
            writer.EndElement ();
            writer.EndElement ();
        }
    }

    /// <summary>
    /// Wraps the output of BrushRenderer for the brush in a /JavaScript element.
    /// </summary>
    internal static void WriteActionBody (FormattedWriter writer, XpsWriterBase xpsWriter, PsBrush brush)
    {
        writer.StartElement (@"/JavaScript");
        BrushRenderer.WriteBrush (writer, xpsWriter, brush);
        writer.EndElement ();
    }
}
