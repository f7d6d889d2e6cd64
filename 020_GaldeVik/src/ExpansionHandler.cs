internal class ExpansionHandler : HandlerBase, IHandler
{
  /// <summary>
  /// Counts entries in the element carried by the event arguments.
  /// </summary>
  public void Apply(object sender, spr៎ args)
  {
    PatternHelper.CountEntries(args.ᜀ());
  }

  public void Attach(ElementNode node)
  {
    node.Dispatch((HandlerBase) new ExpansionHandler());
  }
}
