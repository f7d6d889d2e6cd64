/// <summary>
/// Wraps another ICloneableDisposable, which the constructor requires to be non-null, and forwards
/// validity, disposal and cloning to it; subclasses notify Invalidated subscribers through
/// RaiseStateChanged.
/// </summary>
internal abstract class DecoratorBase : ICloneableDisposable
{
	private ICloneableDisposable inner;

	public event Handler2 Invalidated;

	public abstract object Clone();

	internal ICloneableDisposable Inner
	{
		get
		{
			return inner;
		}
	}

	public DecoratorBase(ICloneableDisposable inner)
	{
		if (inner == null)
		{
			throw new global::System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		this.inner = inner;
	}

	public bool IsValid
	{
		get
		{
			if (inner != null)
			{
				return inner.IsValid;
			}
			return false;
		}
	}

	public bool IsDisposed
	{
		get
		{
			if (inner != null)
			{
				return inner.IsDisposed();
			}
			return false;
		}
	}

	public ICloneableDisposable CloneShallow()
	{
		// Swaps the wrapped object for its shallow clone and hands back this same decorator, not a
		// new one.
		inner = inner.CloneShallow();
		return this;
	}

	public ICloneableDisposable CloneDeep()
	{
		if (!inner.IsDisposed)
		{
			return null;
		}
		inner = inner.CloneDeep();
		return this;
	}

	protected void RaiseStateChanged(string message)
	{
		// Without subscribers nothing is raised.
		if (Invalidated != null)
		{
			Invalidated(message);
		}
	}

	public void Dispose()
	{
		if (Inner != null)
		{
			Inner.Dispose();
		}
	}
}
