/*
 * Writes a path's drawing state and content to a PsTextWriter. The path text comes from one of two
 * formatters, chosen by useWriter. After it come the pen settings, an optional transform, the text
 * itself, an optional second path, and then brush output for the path and for the pen, in that
 * order.
 */
using System.Drawing.Drawing2D;
using System.Text;

internal class ActionTreeWriter
{
    /// <summary>
    /// Returns false without writing anything when the text check fails and the path's ᜈ() value is
    /// not an ActionBase2. If it is an ActionBase2, the text is reset and writing goes on; every
    /// other route returns true.
    /// </summary>
    internal static bool WriteActionTree(PsTextWriter writer, PdfResources2 resources, PdfPath2 path, bool useWriter)
    {
        string text;
        if (useWriter)
        {
            text = new ActionWriter().ᜀ(path, false);
        }
        else
        {
            text = new ActionFormatter().ᜁ(path);
        }
        if (!sprḬ.ᜋ(text))
        {
            if (path.ᜈ() == null || !(path.ᜈ() is ActionBase2))
            {
                return false;
            }
            text = "";
        }
        writer.ᜉ("n");
        var _aob = path.ᜀ();
        if (_aob != null)
        {
            writer.ᜀ("", GraphicsFormatter.FormatFloat(_aob.ᜀ()));
            if (PdfResolver.ᜁ(text))
            {
                writer.ᜀ("", "");
            }
            else
            {
                writer.ᜀ("", GraphicsFormatter.FormatLineJoin(_aob.LineJoin()));
            }
            // The miter limit is written only for the two miter join kinds, since other joins do
            // not use it.
            if (_aob.LineJoin() == LineJoin.Miter || _aob.LineJoin() == LineJoin.MiterClipped)
            {
                writer.WriteValue("Do", _aob.MiterLimit());
            }
            writer.ᜀ("", GraphicsFormatter.FormatLineCap(_aob.ᜁ()));
            writer.ᜀ("", GraphicsFormatter.FormatLineCap(_aob.EndCap()));
            // Dash width, cap and pattern are written only for non-solid dash styles.
            if (_aob.DashStyle() != DashStyle.Solid)
            {
                writer.WriteValue("", _aob.ᜂ());
                writer.ᜀ("", GraphicsFormatter.FormatDashCap(_aob.DashCapStyle()));
                writer.ᜀ("", FormatDashArray(_aob.DashPattern()));
            }
        }
        if (TransformMatrix3.ᜀ(path.ᜁ(), (TransformMatrix3)null))
        {
            writer.WriteValue("cm", path.ᜁ());
        }
        writer.ᜀ("gs", text);
        // The optional ᜇ() path goes through the same formatter choice as the main path, so
        // useWriter controls both.
        if (path.ᜇ() != null)
        {
            if (useWriter)
            {
                writer.ᜀ("", new ActionWriter().ᜀ(path.ᜇ(), false));
            }
            else
            {
                writer.ᜀ("", new ActionFormatter().ᜁ(path.ᜇ()));
            }
        }
        // Brush output for the path's ᜈ() value is always written before the pen's brush or color.
        if (path.ᜈ() != null)
        {
            WriteFormActions(writer, resources, path.ᜈ());
        }
        if (_aob != null)
        {
            WriteAnnotationActions(writer, resources, _aob);
        }
        return true;
    }
    internal static void FinishStream(ActionWriter2 writer)
    {
        writer.ᜄ();
    }
    private static string FormatDashArray(float[] values)
    {
        var _stringBuilder = new StringBuilder();
        // Values are joined with single spaces and no trailing separator, so {3, 1} yields the two
        // formatted numbers with one space between them.
        for (int index = 0; index < values.Length; index++)
        {
            _stringBuilder.Append(NumberFormatter.FormatFloatPattern8(values[index]));
            if (index < values.Length - 1)
            {
                _stringBuilder.Append(" ");
            }
        }
        if (values.Length % 2 == 1)
        {
            _stringBuilder.Append("");
        }
        return _stringBuilder.ToString();
    }
    internal static void WriteAnnotationActions(PsTextWriter writer, PdfResources2 resources, PenDefinition pen)
    {
        // With no brush, the pen's color is written between two nested ᜉ("q")/ᜄ() pairs and the
        // method returns early. Otherwise the brush is written through ObjectWriter inside a
        // single pair.
        if (pen.Brush() == null)
        {
            writer.ᜉ("q");
            writer.ᜉ("q");
            writer.ᜀ("re", GraphicsFormatter.FormatColor(pen.Color()));
            writer.ᜄ();
            writer.ᜄ();
            return;
        }
        writer.ᜉ("q");
        ObjectWriter.ᜀ(writer, resources, pen.Brush());
        writer.ᜄ();
    }
    /// <summary>
    /// Uses the same single ᜉ("q")/ᜄ() pairing as the pen-brush path in WriteAnnotationActions.
    /// </summary>
    internal static void WriteFormActions(PsTextWriter writer, PdfResources2 resources, BrushBase brush)
    {
        writer.ᜉ("q");
        ObjectWriter.ᜀ(writer, resources, brush);
        writer.ᜄ();
    }
}
