/// <summary>
/// Color filter whose Clone returns a fresh ValuePrototype instance.
/// </summary>
internal class ValuePrototype : ColorFilterBase, IColorFilter 
{
    public override IColorFilter Clone()
    {
        return new ValuePrototype();
    }
}
