/// <summary>
/// Clone returns a new PlainElement from its parameterless constructor and copies nothing from this
/// instance.
/// </summary>
internal class PlainElement : ElementBase
{
    public override IElement Clone()
    {
        return new PlainElement();
    }
}
