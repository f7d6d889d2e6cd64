internal partial class RotateTransform : ColorTransformBase, IColorTransform
{
    public ColorValueNode Rotation()
    {
        return this.rotation;
    }

    public void SetRotation(ColorValueNode value)
    {
        this.rotation = value;
    }

    public override Color2 RotatePoint(Color2 color)
    {
        // Adds a full turn fraction to the offset, so a rotation of 90 adds 0.25. The color's kind
        // is kept.
        OffsetCalculator calculator = new OffsetCalculator(color);
        calculator.SetOffset(calculator.GetOffset() + this.Rotation().GetValue() / 360d);
        return new Color2(color.GetKind(), calculator.ToColor());
    }

    public override IColorTransform Clone()
    {
        RotateTransform copy = new RotateTransform();
        copy.SetRotation(this.Rotation());
        return copy;
    }

    /// <summary>
    /// Starts with a new value node, so Rotation() returns a node before SetRotation is ever
    /// called.
    /// </summary>
    public RotateTransform()
    {
        this.rotation = new ColorValueNode();
    }
}
