internal class PassthroughHandler : HandlerBase, IHandler {
    public void Process(object sender, spr៎ args)
    {
        sprᤫ.ᜀ(args.ᜀ());
    }

    public void Dispatch(ElementNode node)
    {
        node.Dispatch(new PassthroughHandler());
    }
}
