/// <summary>
/// Declares a single abstract factory method that subclasses implement to produce a RendererBase.
/// </summary>
internal abstract class GdiObjectBase
{
    public abstract RendererBase CreateGdiObject();
}
