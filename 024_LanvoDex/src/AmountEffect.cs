/// <summary>
/// Effect processor that holds one ScaleValue amount, zero by default, read through Amount and
/// replaced through SetAmount.
/// </summary>
class AmountEffect : EffectProcessorBase
{
private ScaleValue amount = new ScaleValue(0);
public AmountEffect(ParentContext context) : base(context)
{
}
[System.Runtime.CompilerServices.SpecialName]
public ScaleValue Amount()
{
return this.amount;
}
[System.Runtime.CompilerServices.SpecialName]
public void SetAmount(ScaleValue value)
{
this.amount = value;
}
}
