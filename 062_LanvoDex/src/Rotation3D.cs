/// <summary>
/// Holds one float rotation value for each of the three axes, all zero when the parameterless
/// constructor is used. Accept dispatches to the visitor's Visit overload for this type. The
/// inherited Clone gives a memberwise copy, and since the state is only floats, the copy shares
/// nothing with the original.
/// </summary>
internal class Rotation3D : VisitableStyle
{
    private float rotationX;
    private float rotationY;
    private float rotationZ;

    public Rotation3D()
    {
        this.RotationX = 0f;
        this.RotationY = 0f;
        this.RotationZ = 0f;
    }

    public Rotation3D(float x, float y, float z)
    {
        this.RotationX = x;
        this.RotationY = y;
        this.RotationZ = z;
    }

    public float RotationX
    {
        get
        {
            return this.rotationX;
        }

        set
        {
            this.rotationX = value;
        }
    }

    public float RotationY
    {
        get
        {
            return this.rotationY;
        }

        set
        {
            this.rotationY = value;
        }
    }

    public float RotationZ
    {
        get
        {
            return this.rotationZ;
        }

        set
        {
            this.rotationZ = value;
        }
    }

    public override void Accept(Visitor visitor)
    {
        visitor.Visit(this);
    }
}
