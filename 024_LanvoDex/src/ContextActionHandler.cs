/*
 * Wraps a document context as an action handler: both Handle overloads with arguments report
 * through the context's helper, and TryFlush takes a buffer and length from the context and passes
 * them to the base flush overload.
 */
using LanvoDex.Actions;

internal class ContextActionHandler : ActionHandlerBase
{
	protected DocumentContext3 Context;

	public ContextActionHandler(DocumentContext3 A_0)
		: base((byte[])null, 0)
	{
		Context = A_0;
	}

	public override void Handle()
	{
	}

	public override bool TryFlush()
	{
		HexHelper helper = Context.afqy();
		byte[] array = null;
		uint length = 0u;
		// When afrp returns false, the flush below still runs with whatever afrp set in array and
		// length, and true is returned.
		if (!Context.afrp(out array, out length))
		{
			HexHelper.hgt(helper, helper.hfn, PdfNamedAction.b("", 12), PdfNamedAction.b("", 12), new object[0]);
		}
		TryFlush(array, (int)length);
		return true;
	}

	public override void Handle(int A_0)
	{
		HexHelper a = Context.afqy();
		HexHelper.hgt(a, a.hfn, PdfNamedAction.b("", 10), PdfNamedAction.b("", 10), new object[0]);
	}

	public override bool Handle(ActionArgs A_0, int A_1)
	{
		HexHelper a = Context.afqy();
		HexHelper.hgt(a, a.hfn, PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), new object[0]);
		return false;
	}

	public override void Close()
	{
	}
}
