/// <summary>
/// Handles registration events by passing their items to BarcodeValidator.ProcessItems, and
/// Register dispatches a fresh instance to the given node.
/// </summary>
internal class SecondaryRegistrar : HandlerBase, IHandler
{
    public override void Handle(object sender, RegistrationEventArgs args)
    {
        BarcodeValidator.ProcessItems(args.GetItems());
    }

    public void Register(ElementNode node)
    {
        node.Dispatch(new SecondaryRegistrar());
    }
}
