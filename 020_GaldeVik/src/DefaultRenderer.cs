/// <summary>
/// Handler that collects codes from the render source.
/// </summary>
internal class DefaultRenderer : HandlerBase, IHandler
{
  public void Render(object sender, RenderArgs args)
  {
    QuariRiaput.CollectCodes(args.Source());
  }

  public void RegisterWith(ElementNode node)
  {
    node.Dispatch(new DefaultRenderer());
  }

  public DefaultRenderer()
  {
  }
}
