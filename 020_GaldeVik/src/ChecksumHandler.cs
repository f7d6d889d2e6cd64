/// <summary>
/// Forwards each event's argument to BarCodeHtmlEncoder.RenderAll, and Register dispatches a fresh
/// instance to the node.
/// </summary>
internal class ChecksumHandler : HandlerBase, IHandler
{
  public override void Handle(object sender, spr៎ args)
  {
    BarCodeHtmlEncoder.RenderAll(args.ᜀ());
  }

  public void Register(ElementNode node)
  {
    node.Dispatch(new ChecksumHandler());
  }
}
