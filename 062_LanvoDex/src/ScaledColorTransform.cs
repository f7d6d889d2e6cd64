/// <summary>
/// Color transform with a scaled amount that starts at zero. Clone asks the subclass for a new
/// instance and copies the amount onto it.
/// </summary>
internal abstract class ScaledColorTransform : PathTransformBase
{
    private ScaledValue amount = new ScaledValue(0.0);

    protected abstract ScaledColorTransform CreateInstance();

    [System.Runtime.CompilerServices.SpecialName]
    public ScaledValue Amount()
    {
        return amount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Amount(ScaledValue A_0)
    {
        amount = A_0;
    }

    public override IColorTransform Clone()
    {
        ScaledColorTransform copy = CreateInstance();
        // Only the amount is copied. Any other subclass state comes from CreateInstance.
        copy.Amount(Amount());
        return copy;
    }
}
