using GaldeVik;

internal class ElementVisitor : HandlerBase, IHandler
{
	public void LogElement(object sender, ElementEventArgs args)
	{
		TableDecoder.CountEntries(args.GetDocument());
	}

	public void Accept(ElementNode node)
	{
		node.Dispatch(new ElementVisitor());
	}
}
