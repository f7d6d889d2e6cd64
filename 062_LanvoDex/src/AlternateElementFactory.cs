/*
 * Each CreateElement call returns a new instance of this same factory type.
 */
#pragma warning disable 109, 1591

internal class AlternateElementFactory : ElementFactoryBase
{
    public override ElementPrototype CreateElement()
    {
        return new AlternateElementFactory();
    }
}
