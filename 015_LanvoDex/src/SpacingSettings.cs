/// <summary>
/// Container node holding a single spacing measurement that starts at zero. Callers read and
/// replace it through a getter and setter method pair.
/// </summary>
internal class SpacingSettings : ContainerBase
{
    private Measurement spacing = new Measurement(0d);

    public SpacingSettings(ParentContext2 parent) : base(parent)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Measurement Spacing()
    {
        return this.spacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Spacing(Measurement value)
    {
        this.spacing = value;
    }
}
