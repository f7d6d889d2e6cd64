/// <summary>
/// Builds a new color from the input, passing one scaled component product through AngleHelper.ᜂ
/// before construction.
/// </summary>
internal class ComponentScaleProcessor : ColorProcessor
{
    public override ArgbColor Scale(ArgbColor A_0)
    {
        return new ArgbColor(A_0.ᜁ(), AngleHelper.ᜂ(A_0.ᜃ() * ᜂ().ᜀ()), A_0.ᜇ(), A_0.ᜄ());
    }

    protected override ColorProcessor Clone()
    {
        return new ComponentScaleProcessor();
    }
}
