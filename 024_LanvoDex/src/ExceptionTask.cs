/*
 * A task whose failure override logs the message from __nef2d127de37b942baad06145, calls iap on
 * the context's ppp and then throws an Exception carrying that message, while Succeed only logs
 * the same message through a different logging call.
 */
using System;

internal class ExceptionTask : TaskBase
{
	private DecoderContext context;

	public ExceptionTask(DecoderContext context)
	{
		this.context = context;
	}

	public override void __n4e07408562bedb8b60ce05c1()
	{
		int key = 3;
		string message = __nef2d127de37b942baad06145();
		LogWriter.hxs(context.pqq(), context.pqq().hwm, LanvoDex.Actions.PdfNamedAction.b("\u001f\u001c6?3", key), LanvoDex.Actions.PdfNamedAction.b("\u007f>4\"5;,3", key), message);
		// This call runs before the throw, so it happens even though control leaves right after.
		context.ppp.iap();
		throw new Exception(message);
	}

	public override void Succeed()
	{
		int key = 16;
		string message = __nef2d127de37b942baad06145();
		LogWriter.hxo(context.pqq(), context.pqq().hwm, LanvoDex.Actions.PdfNamedAction.b("5.)\u0012", key), LanvoDex.Actions.PdfNamedAction.b("p\u0006>;.$-8<", key), message);
	}
}
