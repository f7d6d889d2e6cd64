/// <summary>
/// Visit receives a RenderElement and returns nothing, so it acts only through side effects.
/// </summary>
internal interface IPathExtension
{
    void Visit (RenderElement source);
}
