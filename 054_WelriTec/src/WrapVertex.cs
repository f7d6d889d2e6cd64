/*
 * Pairs a PointF position with a VertexType kind and gives the pair value equality, so two
 * vertices with the same kind and position compare equal and hash alike. Both properties can be
 * set, so a vertex changed after it is added to a hash-based collection is no longer found under
 * its old hash.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal partial class WrapVertex
{
    private VertexType vertexKind;
    private PointF position;

    /// <summary>
    /// The kind defaults to VertexType.Simple.
    /// </summary>
    internal WrapVertex(PointF A_0)
        : this(A_0, VertexType.Simple)
    {
    }

    internal WrapVertex(PointF A_0, VertexType A_1)
    {
        this.Position = A_0;
        this.VertexKind = A_1;
    }

    internal VertexType VertexKind
    {
        get
        {
            return this.vertexKind;
        }
        set
        {
            this.vertexKind = value;
        }
    }

    internal PointF Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    public override bool Equals(object A_0)
    {
        if (object.ReferenceEquals(this, A_0))
        {
            return true;
        }

        if (object.ReferenceEquals(null, A_0))
        {
            return false;
        }

        // Requiring the exact type means an instance of a derived type never equals a WrapVertex.
        if (A_0.GetType() != typeof(WrapVertex))
        {
            return false;
        }

        return this.Equals((WrapVertex)A_0);
    }

    public bool Equals(WrapVertex A_0)
    {
        if (object.ReferenceEquals(null, A_0))
        {
            return false;
        }

        if (object.ReferenceEquals(this, A_0))
        {
            return true;
        }

        return object.Equals(A_0.vertexKind, this.vertexKind) && A_0.position.Equals(this.position);
    }

    public override int GetHashCode()
    {
        // The kind is multiplied by 397 before the XOR, so kind and position affect the hash in
        // different ways.
        return ((int)this.vertexKind * 397) ^ this.position.GetHashCode();
    }

    public override string ToString()
    {
        return this.vertexKind + BookmarkStart.b("昤昅", 4) + this.position;
    }
}
