/*
 * Clears the current style name, reads a vertical offset from the context's property reader, then
 * writes the shape's style and its attributes, and returns the offset.
 */
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec;

internal class ShapeLayout
{
    /// <summary>
    /// The private constructor leaves only the static members for callers to use.
    /// </summary>
    private ShapeLayout()
    {
    }

    internal static double ComputeShapeExtent(DocumentContext context, DocumentObject parent, ShapeObject shape)
    {
        context.SetStyleName((string)null);
        double verticalOffset = ShapeLayout.GetVerticalOffset(context, shape);
        ShapeLayout.ApplyShapeProperties(context, shape);
        context.WriteShapeAttributes(parent, shape);
        return verticalOffset;
    }

    private static double GetVerticalOffset(DocumentContext context, ShapeObject shape)
    {
        PropertyReader reader = context.GetPropertyReader();
        // NaN is returned when no property matches; if the name appears more than once, the last
        // value wins.
        double result = double.NaN;
        // The loop reads every property to the end, so the reader is used up before the style is
        // written.
        while (reader.Read())
        {
            string propertyName = reader.GetName();
            if (propertyName == new string('䏓', 8))
                result = UnitConverter.ParseLength(reader.GetValue());
        }
        return result;
    }

    internal static void ApplyShapeProperties(DocumentContext context, ShapeObject shape)
    {
        ShapeStyleWriter.WriteStyle(context, "引", (DocumentObject)shape);
    }
}
