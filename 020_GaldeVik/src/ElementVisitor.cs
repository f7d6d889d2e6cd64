/*
 * Forwards each handled event's document to TableDecoder.CountEntries; Register dispatches a fresh
 * visitor.
 */
using GaldeVik;

internal class ElementVisitor : HandlerBase, IHandler
{
	public override void Handle(object sender, ElementEventArgs args)
	{
		TableDecoder.CountEntries(args.GetDocument());
	}

	public void Register(ElementNode node)
	{
		node.Dispatch(new ElementVisitor());
	}
}
