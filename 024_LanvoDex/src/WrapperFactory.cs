/*
 * Create wraps the context in ImageWrapper if it implements IExtendedSurface, otherwise in
 * DefaultWrapper, including when the context is null.
 */
using System.Runtime;


internal class WrapperFactory : WrapperFactoryBase
{

    public IDrawApplier Create(DocumentContext4 context)
    {
        if (context is IExtendedSurface)
        {
            return new ImageWrapper(context);
        }
        return new DefaultWrapper(context);
    }
}
