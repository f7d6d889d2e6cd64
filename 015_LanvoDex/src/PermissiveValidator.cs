/// <summary>
/// Accepts every element.
/// </summary>
internal class PermissiveValidator : DomElementListBase
{
    public override bool Accepts(DomElement element)
    {
        return true;
    }
}
