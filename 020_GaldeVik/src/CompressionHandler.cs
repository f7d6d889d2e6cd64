/// <summary>
/// Forwards each event's argument to ItemCounter.CountSegments, and Register dispatches a fresh
/// instance to the node.
/// </summary>
internal class CompressionHandler : HandlerBase, IHandler
{
  public override void Handle(object sender, spr៎ args)
  {
    ItemCounter.CountSegments(args.ᜀ());
  }

  public void Register(ElementNode node)
  {
    node.Dispatch(new CompressionHandler());
  }
}
