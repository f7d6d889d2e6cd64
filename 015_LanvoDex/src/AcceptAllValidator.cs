/// <summary>
/// Filter whose Validate accepts every ElementNode2 by always returning true.
/// </summary>
internal class AcceptAllValidator : FilterBase, IFilter<ElementNode2>
{
    public override bool Validate(ElementNode2 node)
    {
        return true;
    }

    public AcceptAllValidator()
    {
    }
}
