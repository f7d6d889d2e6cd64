/// <summary>
/// Holds an ordered list of child nodes and becomes the parent of each node that Insert, Add3 or
/// AddRange adds. Accept passes the visitor to each child in list order, and Clone copies the whole
/// subtree.
/// </summary>
internal abstract class ContentGroup : ContentNode
{
    public ContentNode GetAt(int index)
    {
        return (ContentNode)items[index];
    }

    public int GetCount()
    {
        return items.Count;
    }

    public override void Accept(sprẸ visitor)
    {
        for (int index = 0; index < items.Count; ++index)
        {
            ContentNode node = (ContentNode)items[index];
            node.Accept(visitor);
        }
    }

    public void Insert(int index, ContentNode node)
    {
        node.SetParent(this);
        items.Insert(index, node);
    }

    public int Add3(ContentNode node)
    {
        node.SetParent(this);
        return items.Add(node);
    }

    public void AddRange(ContentNode[] nodes)
    {
        for (int index = 0; index < nodes.Length; ++index)
            Add3(nodes[index]);
    }

    public void RemoveAt(int index)
    {
        // An index outside 0 to Count minus 1 throws before the list is touched.
        if (0 > index || index >= items.Count)
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        items.RemoveAt(index);
    }

    public void Clear()
    {
        items.Clear();
    }

    public int IndexOf(ContentNode node)
    {
        return items.IndexOf(node);
    }

    public System.Collections.ArrayList GetItems()
    {
        // Returns the live list rather than a copy, so changes made through it skip the parent
        // assignment done by Add3 and Insert.
        return items;
    }

    public override ContentNode Clone()
    {
        // MemberwiseClone would share the items list, so a new list of cloned children replaces it
        // and the copy's children are separate from the original's.
        ContentGroup clone = (ContentGroup)MemberwiseClone();

        System.Collections.ArrayList copies = new System.Collections.ArrayList();
        for (int index = 0; index < items.Count; ++index)
        {
            ContentNode node = (ContentNode)items[index];
            copies.Insert(index, node.Clone());
        }
        clone.items = copies;
        return clone;
    }

    private System.Collections.ArrayList items = new System.Collections.ArrayList();
}
