/// <summary>
/// A stateless value whose copy is a fresh CssDefaultValue instance.
/// </summary>
internal class CssDefaultValue: CssValueBase, ICssValueCopy
{
    public override ICssValueCopy __n4e07408562bedb8b60ce05c1()
    {
        return new CssDefaultValue();
    }
}
