/// <summary>
/// Handle passes the export content to BarcodeEncoder8.AppendValidSymbols, and Register dispatches
/// a new instance to the node.
/// </summary>
internal class ReportExporter : HandlerBase, IHandler
{
	public override void Handle(object sender, ExportArgs args)
	{
		BarcodeEncoder8.AppendValidSymbols(args.GetContent());
	}

	public void Register(ElementNode node)
	{
		node.Dispatch(new ReportExporter());
	}
}
