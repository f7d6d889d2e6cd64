/// <summary>
/// Scales the saturation of the state's color by the operand's value and returns a new
/// GraphicsState that keeps the original alpha; Clone returns a new MultiplyTransform.
/// </summary>
internal class MultiplyTransform : TransformBase
{
    public override GraphicsState Apply(GraphicsState state)
    {
        ColorComponents components = new ColorComponents(state);
        components.SetSaturation(components.GetSaturation() * this.GetOperand().GetValue());
        return new GraphicsState(state.GetAlpha(), components.ToColor());
    }

    protected override TransformBase Clone()
    {
        return new MultiplyTransform();
    }
}
