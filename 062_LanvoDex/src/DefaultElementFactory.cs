/*
 * CreateElement answers every request with a new DefaultElementFactory instance.
 */
#pragma warning disable 109, 1591

internal class DefaultElementFactory : ElementFactoryBase
{
    public override ElementPrototype CreateElement()
    {
        return new DefaultElementFactory();
    }
}
