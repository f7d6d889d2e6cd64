/// <summary>
/// Lazily fetches and caches element nodes from an element source resolved through ni(), stores the
/// parent Session through the base node methods, and forwards selection to that session or commits
/// the source when there is none. SetSelected and SetIsAnimating both clear the cache.
/// </summary>
internal class EntryLoader : LoaderBase, IAnimatedTreeNode
{
	private static readonly IElementNode[] EmptyElements;

	private IElementNode[] animatedElements;

	public Context Context()
	{
		return (Context)(object)k();
	}

	public Session CurrentSession()
	{
		return GetParentNode() as Session;
	}

	public void SetCurrentSession(Session session)
	{
		SetParentNode(session);
	}

	public override ITreeNodeContainer CreateSession(TreeTableContext context)
	{
		return new Session(context);
	}

	public bool GetIsAnimating()
	{
		// True only after GetAnimatedElements has filled the cache, until either setter clears it.
		return !(animatedElements == null);
	}

	public IElementNode[] GetAnimatedElements(IElementListSource source)
	{
		if (animatedElements == null)
		{
			animatedElements = SetCurrentSession(source);
			if (animatedElements == null)
			{
				// A null result is replaced by the shared empty array so later calls reuse the
				// cache instead of querying again.
				animatedElements = EmptyElements;
			}
		}
		return animatedElements;
	}

	public virtual IElementNode[] SetCurrentSession(IElementListSource source)
	{
		IElementNode[] result = null;
		IElementSource elementSource = CreateTransaction();
		if (elementSource != null)
		{
			// The out value is discarded.
			result = elementSource.GetElements(source, out var _);
		}
		return result;
	}

	public virtual IElementSource CreateTransaction()
	{
		return ni() as IElementSource;
	}

	public override void SetSelected(bool selected)
	{
		// Clearing the cache first makes the next GetAnimatedElements query the source again.
		animatedElements = null;
		if (ni() is IElementSource && k() != null)
		{
			((IElementSource)k().k()).Release();
		}
		if (CurrentSession() != null)
		{
			// A session takes the selection; Commit runs only with no session and selected true.
			CurrentSession().SetSelected(selected);
		}
		else if (selected && k() != null && k().k() is IElementSource)
		{
			((IElementSource)k().k()).Commit();
		}
	}

	public void SetIsAnimating(bool isAnimating)
	{
		animatedElements = null;
		if (isAnimating)
		{
			IElementSource elementSource = CreateTransaction();
			if (elementSource != null)
			{
				// Begin runs only when turning animation on, and the cache stays null either way.
				elementSource.Begin();
			}
			animatedElements = null;
		}
	}

	static EntryLoader()
	{
		EmptyElements = new IElementNode[0];
	}
}
