/// <summary>
/// Adds a read-write ScaleValue, created from 0, to the inherited effect processing.
/// </summary>
internal class EffectProcessor : EffectProcessorBase
{
    private ScaleValue scale = new ScaleValue(0d);

    public ScaleValue Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public EffectProcessor(ParentContext context) : base(context)
    {
    }
}
