/// <summary>
/// Rotation about the X, Y and Z axes.
/// </summary>
internal class Rotation : StyleComponent
{
    private float rotationX;

    private float rotationY;

    private float rotationZ;

    /// <summary>
    /// All three angles start at zero, meaning no rotation.
    /// </summary>
    public Rotation()
    {
        SetRotationX(0f);
        SetRotationY(0f);
        SetRotationZ(0f);
    }

    /// <summary>
    /// Values are stored as given; no range or unit is enforced.
    /// </summary>
    public Rotation(float x, float y, float z)
    {
        SetRotationX(x);
        SetRotationY(y);
        SetRotationZ(z);
    }

    /// <summary>
    /// Gets the rotation about the X-axis.
    /// </summary>
    public float GetRotationX()
    {
        return rotationX;
    }

    /// <summary>
    /// Sets the rotation about the X-axis.
    /// </summary>
    public void SetRotationX(float value)
    {
        rotationX = value;
    }

    /// <summary>
    /// Gets the rotation about the Y-axis.
    /// </summary>
    public float GetRotationY()
    {
        return rotationY;
    }

    /// <summary>
    /// Sets the rotation about the Y-axis.
    /// </summary>
    public void SetRotationY(float value)
    {
        rotationY = value;
    }

    /// <summary>
    /// Gets the rotation about the Z-axis.
    /// </summary>
    public float GetRotationZ()
    {
        return rotationZ;
    }

    /// <summary>
    /// Sets the rotation about the Z-axis.
    /// </summary>
    public void SetRotationZ(float value)
    {
        rotationZ = value;
    }

    /// <summary>
    /// Double dispatch: the visitor receives this Rotation through its own overload.
    /// </summary>
    public override void Accept(StyleVisitor visitor)
    {
        visitor.Visit(this);
    }
}
