/// <summary>
/// No-op brush: Apply leaves the row unchanged, ResolveValue gives ColorValue2.None, and Clone
/// returns a new instance.
/// </summary>
class DefaultEffect : BaseBrush, IApplicable
{
public override void Apply(CellRow row)
{
}
void IApplicable.Apply(CellRow row)
{
((BaseBrush)this).Apply(row);
}
public override BaseBrush Clone()
{
return new DefaultEffect();
}
public override ColorValue2 ResolveValue(Context context)
{
return ColorValue2.None;
}
public DefaultEffect()
{
}
}
