// Written from its callers (for PointGeometry.DrawRotatedShape, which turns a rotated shape about the
// middle of the exporter's surface when the object being exported is itself a shape); the out twin
// ElementRenderer2.PaintBorderedFrame reads the same three values as height, width and currentItem.
internal partial class EmfExporter
{
    // The height of the metafile in pixels, after Prepare has turned it for a rotated shape.
    internal int auge
    {
        get
        {
            return m_height;
        }
    }

    // The width of the metafile in pixels, after Prepare has turned it for a rotated shape.
    internal int augd
    {
        get
        {
            return m_width;
        }
    }

    // The object the exporter renders (Prepare reads it as a ShapeStyle5 for the same test).
    internal IObjectReference augh
    {
        get
        {
            return m_converstionBook;
        }
    }
}

internal partial class EmfImageExporter
{
    // The object the exporter renders.
    internal IObjectReference aofm
    {
        get
        {
            return m_objectReference;
        }
    }
}
