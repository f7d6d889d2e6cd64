/// <summary>
/// Handles registration events by passing their items to PrimaryValidator.ProcessItems, and
/// Register dispatches a fresh instance to the given node.
/// </summary>
internal class ComponentRegistrar : HandlerBase, IHandler
{
    public override void Handle(object sender, RegistrationEventArgs args)
    {
        PrimaryValidator.ProcessItems(args.GetItems());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new ComponentRegistrar());
    }
}
