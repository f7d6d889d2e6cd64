/// <summary>
/// Handler whose Register passes a fresh instance of itself to the node's Dispatch.
/// </summary>
internal class DefaultHandler : HandlerBase, IHandler {
    public override void Handle(object sender, spr៎ args)
    {
        sprុ.ᜀ(args.ᜀ());
    }

	public void Register(ElementNode node)
    {
        node.Dispatch(new DefaultHandler());
    }
}
