/*
 * Tree node that stores child groups and a ColumnLayout, and that is its own enumerator over those
 * children. GetEnumerator must run before Reset, MoveNext or Current, because it creates the
 * single shared cursor. Calling it again replaces that cursor.
 */
using System.Collections;

internal abstract class ElementGroup : IEnumerable, IEnumerator
{
	internal abstract void Accept(IDocumentVisitor visitor);

	internal ElementGroup(ColumnLayout layout)
	{
		this.layout = layout;
	}

	/// <summary>
	/// Without a layout argument, each group gets its own new ColumnLayout.
	/// </summary>
	internal ElementGroup()
	{
		this.layout = new ColumnLayout();
	}

	internal virtual void Add(ElementGroup element)
	{
		this.children.Add(element);
	}

	internal int GetChildCount()
	{
		return this.children.Count;
	}

	public void Reset()
	{
		this.enumerator.Reset();
	}

	public bool MoveNext()
	{
		return this.enumerator.MoveNext();
	}

	/// <summary>
	/// Nested loops over the same group share one cursor and move it for each other.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		this.enumerator = this.children.GetEnumerator();
		this.Reset();
		return this.enumerator;
	}

	internal virtual ElementGroup this[int index]
	{
		get
		{
			return (ElementGroup)this.children[index];
		}
	}

	internal ColumnLayout GetStyleSheet()
	{
		return this.layout;
	}

	object IEnumerator.Current => this.enumerator.Current;

	private readonly ArrayList children = new ArrayList();

	private IEnumerator enumerator;

	private ColumnLayout layout;
}
