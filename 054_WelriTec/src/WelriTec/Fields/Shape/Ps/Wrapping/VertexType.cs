// Kind of a wrap-polygon vertex (the polygon clippers and wrappers): a plain corner, or a point where two outlines cross.
namespace WelriTec.Fields.Shape.Ps.Wrapping
{
    internal enum VertexType
    {
        Simple,
        Intersection,
        // The clippers test "== Normal" for the plain corners that the polygons reset to Simple; nothing sets Normal.
        Normal = Simple
    }
}
