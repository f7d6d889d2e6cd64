/// <summary>
/// Runs a subclass's work inside a context: Execute activates it, sets fill mode Value1, calls
/// ExecuteCore, then reports the Value1 fill result to a callback from the owner's settings.
/// </summary>
internal abstract class ContextBoundOperation
{
	private readonly OperationContext context;

	private readonly bool notifyCallback;

	protected abstract void ExecuteCore();

	/// <summary>
	/// Notification defaults to on.
	/// </summary>
	protected ContextBoundOperation(OperationContext context)
		: this(context, true)
	{
	}

	protected ContextBoundOperation(OperationContext context, bool notifyCallback)
	{
		this.context = context;
		this.notifyCallback = notifyCallback;
	}

	internal void Execute()
	{
		// The callback is only created when notification is enabled; otherwise it stays null and
		// no result is reported.
		IResultCallback callback = (notifyCallback ? GetContext().GetOwner().GetSettings().CreateResultCallback() : null);
		context.SetActive(value: true);
		context.SetFillMode(FillMode.Value1);
		ExecuteCore();
		if (callback != null)
		{
			callback.OnCompleted(context.GetFillResult(FillMode.Value1));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected OperationContext GetContext()
	{
		return context;
	}
}
