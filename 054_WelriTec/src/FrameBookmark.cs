/// <summary>
/// Holds a bookmark's parent page-size object, its start, position and end values, two extents and
/// a hidden flag. Each pair of same-named methods is a getter and a setter over one private field,
/// with no checks, so callers share the stored objects. The constructor fills start, position and
/// end with fresh instances and clears the hidden flag. Parent and both extents stay null until
/// they are set, so code reading them must handle null.
/// </summary>
internal class FrameBookmark : Bookmark
{
	internal FrameBookmark()
	{
		this.start = new spr⁀();
		this.position = new BorderEdges();
		this.end = new BorderSizes();
		this.isHidden = false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PageSizeInfo Parent()
	{
		return this.parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Parent(PageSizeInfo value)
	{
		this.parent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal spr⁀ Start()
	{
		return this.start;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Start(spr⁀ value)
	{
		this.start = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderEdges Position()
	{
		return this.position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Position(BorderEdges value)
	{
		this.position = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderSizes End()
	{
		return this.end;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void End(BorderSizes value)
	{
		this.end = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Extent Extent()
	{
		return this.extent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Extent(Extent value)
	{
		this.extent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Extent SecondExtent()
	{
		return this.secondExtent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SecondExtent(Extent value)
	{
		this.secondExtent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsHidden()
	{
		return this.isHidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsHidden(bool value)
	{
		this.isHidden = value;
	}

	private PageSizeInfo parent;

	private spr⁀ start;

	private BorderSizes end;

	private BorderEdges position;

	private Extent extent;

	private Extent secondExtent;

	private bool isHidden;
}
