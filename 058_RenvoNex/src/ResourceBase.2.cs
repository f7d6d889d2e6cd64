/// <summary>
/// Base for disposable resources. Dispose calls the virtual overload with true and then suppresses
/// finalization, so subclasses release their resources in that overload.
/// </summary>
internal abstract class ResourceBase : System.IDisposable
{
	protected bool OpenFlag;

	protected string Description;

	protected BooleanToggle Context;

	protected string Message;

	protected bool LockFlag;

	internal abstract void __n5feceb66ffc86f38d952786c(TextEncodingWriter writer);

	internal abstract void __n5feceb66ffc86f38d952786c(bool value, ElementWriter writer);

	internal abstract void __n5feceb66ffc86f38d952786c(bool first, bool second);

	internal abstract void __n5feceb66ffc86f38d952786c(int value);

	internal abstract void SetLength(int length);

	protected virtual void __n5feceb66ffc86f38d952786c(bool disposing)
	{
	}

	/// <summary>
	/// Clears only the open and lock flags. Description, Message and Context keep their values.
	/// </summary>
	internal virtual void Reset()
	{
		OpenFlag = false;
		LockFlag = false;
	}

	void System.IDisposable.Dispose()
	{
		__n5feceb66ffc86f38d952786c(disposing: true);
		System.GC.SuppressFinalize(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasDescription()
	{
		// Null means no description is set. An empty string still counts as having one.
		return Description != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasMessage()
	{
		return Message != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOpen()
	{
		return OpenFlag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BooleanToggle CurrentContext()
	{
		return Context;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLocked()
	{
		return LockFlag;
	}
}
