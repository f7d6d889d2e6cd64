/// <summary>
/// A filter and color modifier whose Clone returns a new PropertyCloner.
/// </summary>
class PropertyCloner : FilterBase, ColorModifier
{
    public override ColorModifier Clone()
    {
        return new PropertyCloner();
    }

    public PropertyCloner() { }
}
