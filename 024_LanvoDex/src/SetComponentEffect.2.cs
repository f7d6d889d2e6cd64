/// <summary>
/// Hands Transformation.PropertyTransparency to ColorComponents.SetComponent, then rebuilds the
/// color from the changed components in its original color space.
/// </summary>
internal class SetComponentEffect : ColorEffect2
{
    public SetComponentEffect()
    {
    }

    public override Color Apply(Color value)
    {
        ColorComponents components = new ColorComponents(value);
        components.SetComponent(Transformation.PropertyTransparency);
        return new Color(value.ColorSpace, components.ToValue());
    }

    protected override ColorEffect2 Create()
    {
        return new SetComponentEffect();
    }
}
