/// <summary>
/// Passes each render event's source to QuariRiaput.CollectCodes, and Register dispatches a fresh
/// instance to a node.
/// </summary>
internal class DefaultRenderer : HandlerBase, IHandler
{
  public override void Handle(object sender, RenderArgs args)
  {
    QuariRiaput.CollectCodes(args.Source());
  }

  public void Register(ElementNode node)
  {
    node.Dispatch(new DefaultRenderer());
  }

  public DefaultRenderer()
  {
  }
}
