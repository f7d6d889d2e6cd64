/*
 * Abstract base for a tree of formatting elements: each node holds a FormatAttributes set and an
 * ordered list of child elements, and subclasses write themselves to an IPageWriter. The node also
 * serves as its own enumerator over the children.
 */
using System.Resources;
using System.Collections;

abstract class ElementList2 : IEnumerable, IEnumerator
{
	internal abstract void WriteTo(IPageWriter writer);

	private readonly ArrayList children = new ArrayList();

	/// <summary>
	/// Set by GetEnumerator; MoveNext, Reset and Current act on the enumerator most recently
	/// created there, so GetEnumerator must run before them.
	/// </summary>
	private IEnumerator enumerator;

	private FormatAttributes attributes;

	internal ElementList2(FormatAttributes attributes)
	{
		this.attributes = attributes;
	}

	internal ElementList2()
	{
		attributes = new FormatAttributes();
	}

	internal virtual void Add(ElementList2 element)
	{
		children.Add(element);
	}

	internal int ChildCount
	{
		get
		{
			return children.Count;
		}
	}

	public void Reset()
	{
		enumerator.Reset();
	}

	public bool MoveNext()
	{
		return enumerator.MoveNext();
	}

	public IEnumerator GetEnumerator()
	{
		enumerator = children.GetEnumerator();
		Reset();
		return enumerator;
	}

	internal virtual ElementList2 this[int index]
	{
		get
		{
			return (ElementList2)children[index];
		}
	}

	internal FormatAttributes AttributeSet
	{
		get
		{
			return attributes;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return enumerator.Current;
		}
	}
}
