// Written from its callers: Polygon.cs names the vertex `we` and reads/sets its point and kind by
// ᜁ()/ᜀ(PointF) and ᜃ()/ᜀ(VertexType) (as the 055 Polygon rendering does on its Vertex), 055 LineLayout reads the point
// by GetPoint(); the vertex class is WrapVertex.
global using we = WrapVertex;

using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal partial class WrapVertex
{
	internal PointF ᜁ()
	{
		return this.Position;
	}

	internal PointF GetPoint()
	{
		return this.Position;
	}

	internal void ᜀ(PointF A_0)
	{
		this.Position = A_0;
	}

	internal VertexType ᜃ()
	{
		return this.VertexKind;
	}

	internal void ᜀ(VertexType A_0)
	{
		this.VertexKind = A_0;
	}
}
