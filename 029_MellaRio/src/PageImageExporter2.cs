/// <summary>
/// Turns a drawing into a ShapeGroup. RenderPageImage first builds a formatted object for the
/// drawing. RenderImage then hands that object to an EMF page converter made in the alternate
/// export mode with BMP as the image format, and returns the converter's transform.
/// </summary>
internal class PageImageExporter2
{
    internal static ShapeGroup RenderImage(IObjectReference reference)
    {
        int mode = EmfExportFactory.AltExportModeFlag;
        EmfPageConverter converter = (EmfPageConverter)EmfExportFactory.CreateExport(mode, 1, 1, System.Drawing.Imaging.ImageFormat.Bmp, null, null, reference);
        return converter.GetTransform();
    }

    internal static ShapeGroup RenderPageImage(DrawingObject drawing)
    {
        IObjectReference reference = PageImageExporter2.CreateObject(drawing);
        return PageImageExporter2.RenderImage(reference);
    }

    private static IObjectReference CreateObject(DrawingObject drawing)
    {
        // When this flag is pending, a ShapeStyle5 filled by ImageRecordFactory is used; otherwise
        // a Shape formatted by ShapeConverter is used.
        if (drawing.GetColumnInfo().rgl().IsPending)
        {
            ShapeStyle5 style = new ShapeStyle5(ImageRecordFactory.Map(drawing.Mode()));
            ImageRecordFactory.FillStyle(drawing, style);
            return style;
        }
        Shape shape = new Shape(ShapeConverter.MapShapeKind(drawing.Mode()));
        ShapeConverter.ApplyShapeFormatting(drawing, shape);
        return shape;
    }
}
