internal partial class Vector3Node : Node
{
    /// <summary>
    /// Starts all three coordinates at zero through the setters rather than by writing the fields
    /// directly.
    /// </summary>
    public Vector3Node()
    {
        this.set_X(0f);
        this.set_Y(0f);
        this.set_Z(0f);
    }

    /// <summary>
    /// Stores the given coordinates in X, Y, Z order through the setters, with no range check, so
    /// NaN or infinity stay as passed.
    /// </summary>
    public Vector3Node(float x, float y, float z)
    {
        this.set_X(x);
        this.set_Y(y);
        this.set_Z(z);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float get_X()
    {
        return x;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_X(float value)
    {
        x = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float get_Y()
    {
        return y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Y(float value)
    {
        y = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Z()
    {
        return z;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Z(float value)
    {
        z = value;
    }

    /// <summary>
    /// Passes this node to the visitor's vector-specific method, so the visitor chooses its
    /// handling by node type without casting.
    /// </summary>
    public override void Accept(NodeVisitor visitor)
    {
        visitor.VisitVector3(this);
    }
}
