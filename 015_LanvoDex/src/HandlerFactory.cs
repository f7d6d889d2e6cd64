internal class HandlerFactory : IFactory
{
    public HandlerFactory() : base()
    {
    }

    public IPainter __n5feceb66ffc86f38d952786c(RenderContext2 context)
    {
        if ((object)context is ClipSource)
        {
            return new FrameBuilderTask(context);
        }

        return new ChildrenWalker(context);
    }
}
