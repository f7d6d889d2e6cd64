/*
 * Holds a start–end span, a name and an array of child items, and returns the stored references
 * through plain getters.
 */
using System.Runtime.CompilerServices;

internal class NodeGroup : CollectionItem
{
    private string name;
    private CollectionItem[] children;

    /// <summary>
    /// The children array is stored as passed, not copied, so later changes by the caller show
    /// through GetChildren.
    /// </summary>
    public NodeGroup (int start, int end, string name, CollectionItem[] children) :
      base (start, end)
    {
        this.name = name;
        this.children = children;
    }

    [SpecialName]
    public CollectionItem[] GetChildren ()
    {
        return children;
    }

    [SpecialName]
    public string GetName ()
    {
        return name;
    }
}
