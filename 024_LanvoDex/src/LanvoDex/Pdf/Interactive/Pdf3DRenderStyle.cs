/*
 * Names the render styles for 3D content, covering solid, transparent, wireframe, bounding-box,
 * vertex and illustration renderings, some of them shaded or outlined variants.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DRenderStyle
    {
        Solid,
        SolidWireframe,
        Transparent,
        TransparentWireframe,
        BoundingBox,
        TransparentBoundingBox,
        TransparentBoundingBoxOutline,
        Wireframe,
        ShadedWireframe,
        HiddenWireframe,
        Vertices,
        ShadedVertices,
        Illustration,
        SolidOutline,
        ShadedIllustration
    }
}
