/// <summary>
/// Base for disposable resources. Dispose calls the virtual overload with true and then suppresses
/// finalization, so subclasses release their resources in that overload.
/// </summary>
internal abstract class ResourceBase : System.IDisposable
{
	protected bool isOpen;

	protected string host;

	protected ToggleMode options;

	protected string userName;

	protected bool isDisposing;

	internal abstract void __n5feceb66ffc86f38d952786c(TextEncodingWriter writer);

	// Writes the leading (true) or trailing (false) text through the HTML element writer (UrlRequestWriter, WordMarkupConverter).
	internal abstract void WriteTo(bool value, ElementWriter writer);

	internal abstract void __n5feceb66ffc86f38d952786c(bool first, bool second);

	internal abstract void __n5feceb66ffc86f38d952786c(int value);

	internal abstract void SetLength(int length);

	protected virtual void __n5feceb66ffc86f38d952786c(bool disposing)
	{
	}

	/// <summary>
	/// Clears only the open and lock flags. host, userName and options keep their values.
	/// </summary>
	internal virtual void Reset()
	{
		isOpen = false;
		isDisposing = false;
	}

	void System.IDisposable.Dispose()
	{
		__n5feceb66ffc86f38d952786c(disposing: true);
		System.GC.SuppressFinalize(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasHost()
	{
		// Null means no host text is set. An empty string still counts as having one.
		return host != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasUserName()
	{
		return userName != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsOpen()
	{
		return isOpen;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ToggleMode Options()
	{
		return options;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsDisposing()
	{
		return isDisposing;
	}
}
