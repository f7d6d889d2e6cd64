// The polygon paths (PolygonPath, PolygonWrapper, ShapeWrapper) name their vertex PathVertex; the vertex class is WrapVertex.
global using PathVertex = WrapVertex;

using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

// The names the polygon paths read and set a vertex's point and kind by.
internal partial class WrapVertex
{
    internal PointF Point
    {
        get
        {
            return this.Position;
        }
        set
        {
            this.Position = value;
        }
    }

    internal VertexType Kind
    {
        get
        {
            return this.VertexKind;
        }
        set
        {
            this.VertexKind = value;
        }
    }

    internal VertexType VertexType
    {
        get
        {
            return this.VertexKind;
        }
        set
        {
            this.VertexKind = value;
        }
    }

    internal VertexType vku()
    {
        return this.VertexKind;
    }

    internal void vku(VertexType A_0)
    {
        this.VertexKind = A_0;
    }

    internal PointF vkv()
    {
        return this.Position;
    }
}
