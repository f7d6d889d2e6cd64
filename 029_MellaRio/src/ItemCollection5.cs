/*
 * Keeps the embedded objects of one shape collection in a CollectionBase list. New objects are
 * created through the shape collection, while the check methods scan every stored item.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal partial class ItemCollection5 : CollectionBase
{
    private ShapeCollection shapes;

    internal ItemCollection5(ShapeCollection A_0)
    {
        this.shapes = A_0;
    }

    /// <summary>
    /// True as soon as one item reports IsModified; an empty list gives false.
    /// </summary>
    internal bool AnyItemMissing()
    {
        foreach (EmbeddedObject item in this)
        {
            if (item.IsModified())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only if every item reports IsModified, so an empty list gives true.
    /// </summary>
    internal bool AllItemsValid()
    {
        foreach (EmbeddedObject item in this)
        {
            if (!item.IsModified())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns Count - 1, the index of the last item after the shape collection adds the object.
    /// </summary>
    public int WriteRange(int A_0, int A_1, int A_2, int A_3, byte[] A_4)
    {
        this.shapes.AddOleObject(A_0, 0, A_1, 0, A_2, A_3, A_4);
        return (base.Count - 1);
    }

    public EmbeddedObject GetItem(int A_0)
    {
        return (EmbeddedObject) base.InnerList[A_0];
    }

    /// <summary>
    /// Uses InnerList directly, so CollectionBase's On* validation hooks are not called.
    /// </summary>
    internal void AddItem(EmbeddedObject A_0)
    {
        base.InnerList.Add(A_0);
    }

    internal void RemoveItem(EmbeddedObject A_0)
    {
        base.InnerList.Remove(A_0);
    }
}
