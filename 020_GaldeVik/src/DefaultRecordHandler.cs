/// <summary>
/// Handles a record event by formatting the barcodes of its document; registering dispatches a new
/// instance to the node.
/// </summary>
internal class DefaultRecordHandler : HandlerBase, IHandler
{
	public override void Handle(object sender, RecordEventArgs args)
	{
		BarcodeFormatter.FormatBarcodes(args.Document);
	}

	public void Register(ElementNode node)
	{
		node.Dispatch(new DefaultRecordHandler());
	}
}
