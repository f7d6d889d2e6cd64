/// <summary>
/// Forwards each event's argument to EscapeDecoder.CountDecodedChars, and Register dispatches a
/// fresh instance to the node.
/// </summary>
internal class DiagnosticHandler : HandlerBase, IHandler
{
  public override void Handle(object sender, spr៎ args)
  {
    EscapeDecoder.CountDecodedChars(args.ᜀ());
  }

  public void Register(ElementNode node)
  {
    node.Dispatch(new DiagnosticHandler());
  }
}
