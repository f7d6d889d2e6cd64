/*
 * Holds an ordered list of child containers and an attribute collection, and subclasses emit
 * themselves through Write. The object is its own enumerator: GetEnumerator builds a cursor over
 * the children, stores it and returns it. MoveNext, Current and Reset then all work on that stored
 * cursor, so GetEnumerator must be called before any of them.
 */
using System.Collections;
using System.Reflection;

[System.Reflection.DefaultMember("Item")]
internal abstract class FormatContainer : System.Collections.IEnumerable, System.Collections.IEnumerator
{
    /// <summary>
    /// Set only by GetEnumerator, and each call replaces it, so every user of this container shares
    /// one position.
    /// </summary>
    private System.Collections.IEnumerator enumerator;
    private readonly System.Collections.ArrayList children;
    private AttributeCollection attributes;

    internal abstract void Write(IDocumentWriter writer);

    internal FormatContainer(AttributeCollection attributes)
    {
      children = new System.Collections.ArrayList();
      // Stores the caller's collection itself, so later changes to it show through GetAttributes.
      this.attributes = attributes;
    }

    internal FormatContainer()
    {
      children = new ArrayList();
      attributes = new AttributeCollection();
    }

    internal virtual void Add(FormatContainer child)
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

    public System.Collections.IEnumerator GetEnumerator()
    {
      enumerator = children.GetEnumerator();
      Reset();
      return enumerator;
    }

    object System.Collections.IEnumerator.Current
    {
        get
        {
          return enumerator.Current;
        }
    }

    internal virtual FormatContainer GetChild(int index)
    {
      return (FormatContainer) children[index];
    }

    internal AttributeCollection GetAttributes()
    {
      return attributes;
    }
}
