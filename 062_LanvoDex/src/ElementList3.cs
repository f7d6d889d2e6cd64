/*
 * Base for elements that hold an ordered list of child elements and a format and write themselves
 * to a writer; the class enumerates its children through one shared enumerator field.
 */
using System.Collections;

internal abstract class ElementList3 : IEnumerable, IEnumerator
{
	private IEnumerator enumerator;

	private FormatAttributes format;

	internal abstract void WriteTo(sprḦ writer);

	private readonly ArrayList children = new ArrayList();

	internal ElementList3(FormatAttributes format)
	{
		this.format = format;
	}

	internal ElementList3()
	{
		format = new FormatAttributes();
	}

	internal virtual void AddChild(ElementList3 child)
	{
		children.Add(child);
	}

	internal int ChildCount()
	{
		return children.Count;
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
		// Each call replaces the shared enumerator, so Reset, MoveNext and Current on this object
		// need GetEnumerator first and follow the latest call; AddChild after that invalidates the
		// enumerator.
		enumerator = children.GetEnumerator();
		Reset();
		return enumerator;
	}

	internal virtual ElementList3 this[int index]
	{
		get
		{
			return (ElementList3)children[index];
		}
	}

	internal FormatAttributes Format()
	{
		return format;
	}

	object IEnumerator.Current
	{
		get
		{
			return enumerator.Current;
		}
	}
}
