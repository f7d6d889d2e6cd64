/*
 * Defines a disposable command base, whose Execute stores a size and flag and then asks a subclass
 * for its result, and a filter that decides whether an action is skipped.
 */
using System;
using System.Drawing;
internal abstract class CanvasCommand : System.IDisposable
{
	private readonly sprᦻ context;
	private readonly bkq resource;
	private System.Drawing.SizeF targetSize;
	private bool flag;
	public virtual void Dispose()
	{
		// The resource is disposed before the context.
		resource.Dispose();
		context.Dispose();
	}
	protected abstract bkl CreateResult();
	protected CanvasCommand(bkq resource, sprᦻ context)
	{
		this.context = context;
		this.resource = resource;
	}
	public System.Drawing.SizeF TargetSize
	{
		get { return targetSize; }
	}
	public bool Flag
	{
		get { return flag; }
	}
	public sprᦻ Context
	{
		get { return context; }
	}
	internal bkq Resource
	{
		get { return resource; }
	}
	protected sprⅡ Settings
	{
		get { return Context.ᜁ(); }
	}
	internal bkl Execute(System.Drawing.SizeF size, bool flag)
	{
		bkl result;
		try
		{
			// Both values are stored before CreateResult runs, so subclasses can read TargetSize
			// and Flag while building the result.
			targetSize = size;
			this.flag = flag;
			result = CreateResult();
		}
		catch (System.Exception)
		{
			// Any exception is swallowed here, so callers must handle a null result.
			Context.ᜂ(true);
			result = null;
		}
		return result;
	}
}
internal class NamedActionFilter : sprỊ
{
	public NamedActionFilter(TokenReader reader) : base(reader)
	{
	}
	internal override bool ShouldSkipAction(ActionInfo action)
	{
		int stringKey = 12;
		// Actions whose key differs from the decoded name are never skipped; matching ones are
		// skipped only when the helper check fails.
		if (!action.ᜁ().ᜄ().Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
		{
			return false;
		}
		return !NamedActionHelper.ᜃ(action.ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
	}
}
