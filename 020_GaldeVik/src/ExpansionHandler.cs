internal class ExpansionHandler : HandlerBase, IHandler
{
  /// <summary>
  /// Counts entries in the element carried by the event arguments.
  /// </summary>
  public override void Handle(object sender, spr៎ args)
  {
    PatternHelper.CountEntries(args.ᜀ());
  }

  public void Register(ElementNode node)
  {
    node.Dispatch(new ExpansionHandler());
  }
}
