/*
 * ContextBase subclass that only stores an IFlagSource, set and read through a plain getter and
 * setter.
 */
using Spire.License;

internal class RenderContextHolder : ContextBase
{
    private IFlagSource flagSource;

    public IFlagSource GetFlagSource()
    {
        return flagSource;
    }

    public void SetFlagSource(IFlagSource source)
    {
        flagSource = source;
    }
}
