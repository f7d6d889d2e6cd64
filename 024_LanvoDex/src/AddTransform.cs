/// <summary>
/// Shifts the hue of the state's color by the operand's value and returns a new GraphicsState that
/// keeps the original alpha.
/// </summary>
internal class AddTransform : TransformBase
{
    public override GraphicsState Apply(GraphicsState state)
    {
        ColorComponents components = new ColorComponents(state);
        components.SetHue(components.GetHue() + this.GetOperand().GetValue());
        return new GraphicsState(state.GetAlpha(), components.ToColor());
    }

    protected override TransformBase Clone() => new AddTransform();
}
