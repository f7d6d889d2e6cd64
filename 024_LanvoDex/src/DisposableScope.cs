/// <summary>
/// Holds a parent, cursor and origin element and returns them through accessors. Target also calls
/// ᜁ() on the parent. Dispose only sets the three fields to null, so every accessor returns null
/// after it.
/// </summary>
internal sealed class DisposableScope : System.IDisposable
{
	private sprỚ parent;

	private CssParent cursor;

	private DomElement origin;

	public DisposableScope(DomElement origin, sprỚ parent, CssParent cursor)
	{
		this.parent = parent;
		this.cursor = cursor;
		this.origin = origin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprẳ Target()
	{
		return Parent().ᜁ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprỚ Parent()
	{
		return parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CssParent Cursor()
	{
		return cursor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DomElement Origin()
	{
		return origin;
	}

	public DisposableScope WithOrigin(DomElement origin)
	{
		// The new scope shares the same parent and cursor references, and this instance is left
		// unchanged. Disposing either scope clears only its own fields.
		return new DisposableScope(origin, parent, cursor);
	}

	public void Dispose()
	{
		parent = null;
		cursor = null;
		origin = null;
	}
}
