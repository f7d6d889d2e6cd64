/// <summary>
/// Handle forwards args.ᜀ() to sprᤫ.ᜀ, and Register dispatches a new PassthroughHandler instance to
/// the node.
/// </summary>
internal class PassthroughHandler : HandlerBase, IHandler {
    public override void Handle(object sender, spr៎ args)
    {
        sprᤫ.ᜀ(args.ᜀ());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new PassthroughHandler());
    }
}
