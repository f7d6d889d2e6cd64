/// <summary>
/// Scales one HSL component of a color by the parameter value, keeping its original alpha.
/// </summary>
internal class ScaleTransform : ColorEffect
{
public override EffectColor Apply(EffectColor color)
{
HslColor hsl = new HslColor(color);
hsl.SetComponent(hsl.GetComponent() * GetParameter().GetValue());
return new EffectColor(color.GetAlpha(), hsl.ToRgb());
}
protected override ColorEffect Create()
{
return new ScaleTransform();
}
}
