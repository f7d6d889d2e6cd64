/// <summary>
/// Color filter that shifts a color by a rotation angle.
/// </summary>
internal partial class RotationTransform : ColorFilter
{
    #region Properties
    /// <summary>
    /// Gets the rotation angle.
    /// </summary>
    public Angle Rotation()
    {
        return rotation;
    }

    /// <summary>
    /// Sets the rotation angle.
    /// </summary>
    public void SetRotation(Angle value)
    {
        rotation = value;
    }

    #endregion
    #region Methods

    /// <summary>
    /// Applies the rotation to a color.
    /// </summary>
    /// <param name="color">The color to transform.</param>
    /// <returns>The transformed color.</returns>
    public override ColorValue Transform(ColorValue color)
    {
        CoordinateBuffer buffer = new CoordinateBuffer(color);
        // The angle is divided by 360, so it is added as a fraction of a full turn: 90 degrees
        // adds 0.25 to the coordinate.
        buffer.afug(buffer.afug() + Rotation().akau() / 360d);
        // The first component is taken from the input color unchanged, and only the buffer's
        // coordinates are replaced.
        return new ColorValue(color.ycd(), buffer.afui());
    }

    /// <summary>
    /// Clones the current instance.
    /// </summary>
    /// <returns>A cloned filter.</returns>
    public override ColorTransformResult Clone()
    {
        RotationTransform result = new RotationTransform();
        // The copy receives the same angle, so it transforms colors the same way as this filter.
        result.SetRotation(Rotation());
        return result;
    }

    #endregion
    #region ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="RotationTransform"/> class.
    /// </summary>
    public RotationTransform()
        : base()
    {
        // Starts with a default angle so the getter has a value before any call to the setter.
        rotation = new Angle();
    }
    #endregion
}
