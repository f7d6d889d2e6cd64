internal class ChecksumHandler : HandlerBase, IHandler
{
  /// <summary>
  /// Renders all items of the element carried by the event arguments.
  /// </summary>
  public void Apply(object sender, spr៎ args)
  {
    BarCodeHtmlEncoder.RenderAll(args.ᜀ());
  }

  public void Attach(ElementNode node)
  {
    node.Dispatch((HandlerBase) new ChecksumHandler());
  }
}
