using System.Collections;

/// <summary>
/// The element group of the 015 element tree (the base of shapes, path geometries, figures and series
/// elements that hold child elements). The 015 files call it ChartElement, a name this build gives to
/// another class (alias of 015 ChartElementLayout, the shape-rendering context); 062 names the same group ContentGroup (alias).
/// Written from its callers: children are added (hvi/Add/AddElement/AddChild), read (hvg/hvh/hvk/Items/GetCount/ChildCount/GetChild/ChildAt),
/// visited in order by a dispatcher (hvg/VisitChildren/AcceptChildren) and deep-copied (DeepCopy/Clone).
/// </summary>
internal abstract class PathElementGroup : PathElement2
{
    private ArrayList items = new ArrayList();

    public int hvi(PathElement2 element)
    {
        return items.Add(element);
    }

    public int Add(PathElement2 element)
    {
        return hvi(element);
    }

    public int Add3(PathElement2 element)
    {
        element.SetParent(this);
        return hvi(element);
    }

    // The 062 names of the same group (ContentGroup): PageRenderer4/5, PathBuilder, ExtentCalculator, HtmlWriter.2.
    public PathElement2 GetAt(int index)
    {
        return hvg(index);
    }

    public void Insert(int index, PathElement2 element)
    {
        element.SetParent(this);
        items.Insert(index, element);
    }

    public void AddRange(PathElement2[] elements)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            Add3(elements[i]);
        }
    }

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    public void Clear()
    {
        items.Clear();
    }

    public int IndexOf(PathElement2 element)
    {
        return items.IndexOf(element);
    }

    public ArrayList GetItems()
    {
        return items;
    }

    public PathElement2 GetItem(int index)
    {
        return hvg(index);
    }

    public int AddElement(PathElement2 element)
    {
        return hvi(element);
    }

    public PathElement2 hvg(int index)
    {
        return (PathElement2)items[index];
    }

    // 015 LegendLayout.AddBackground (hvg(0, background)): the element put in at an index.
    public void hvg(int index, PathElement2 element)
    {
        Insert(index, element);
    }

    public int hvh()
    {
        return items.Count;
    }

    public int GetCount()
    {
        return items.Count;
    }

    public int ChildCount()
    {
        return items.Count;
    }

    public int AddChild(PathElement2 element)
    {
        return hvi(element);
    }

    public PathElement2 GetChild(int index)
    {
        return hvg(index);
    }

    public PathElement2 ChildAt(int index)
    {
        return hvg(index);
    }

    public ArrayList hvk()
    {
        return items;
    }

    public ArrayList Items()
    {
        return items;
    }

    public void hvg(Dispatcher dispatcher)
    {
        for (int i = 0; i < items.Count; i++)
        {
            ((PathElement2)items[i]).Accept(dispatcher);
        }
    }

    public void VisitChildren(Dispatcher dispatcher)
    {
        hvg(dispatcher);
    }

    public void AcceptChildren(Dispatcher dispatcher)
    {
        hvg(dispatcher);
    }

    public virtual PathElement2 DeepCopy()
    {
        PathElementGroup copy = (PathElementGroup)MemberwiseClone();
        copy.items = new ArrayList(items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            copy.items.Add(((PathElement2)items[i]).Clone());
        }
        return copy;
    }

    public override PathElement2 Clone()
    {
        return DeepCopy();
    }
}
