/*
 * Measures a shape during import by scanning the tokenizer's attributes for one length attribute,
 * then copies the shape's content and appends it to the parent, returning the length.
 */
using WelriTec;
using WelriTec.Fields;

internal class ShapeLayoutHelper
{
  private ShapeLayoutHelper()
  {
  }

  internal static double MeasureShape(DocumentImporter importer, DocumentObject parent, ShapeObject shape)
  {
    importer.CurrentNameSetter((string) null);
    double num = ShapeLayoutHelper.ReadShapeLength(importer, shape);
    ShapeLayoutHelper.AppendShape(importer, shape);
    importer.AppendShapeContent(parent, shape);
    return num;
  }

  private static double ReadShapeLength(DocumentImporter importer, ShapeObject shape)
  {
    AttributeReader reader = importer.Tokenizer();
    // NaN is returned when no matching attribute appears; if it appears more than once, the last
    // parsed value wins.
    double num = double.NaN;
    while (reader.ReadNext())
    {
      string str = reader.GetName();
      if (str == "34763e7b-9784-44cb-a39f-d20c4da03e36")
        num = DocumentFormatHelper.ParseLengthToPoints(reader.GetValue());
    }
    return num;
  }

  internal static void AppendShape(DocumentImporter importer, ShapeObject shape)
  {
    ContentCopyHelper.CopyContent(importer, "", shape);
  }
}
