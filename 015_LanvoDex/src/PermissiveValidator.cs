/// <summary>
/// Accepts every element.
/// </summary>
internal class PermissiveValidator : DomElementListBase
{
    public override bool Matches(DomElement element)
    {
        return true;
    }
}
