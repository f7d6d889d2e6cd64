/*
 * Shows an owner's children as an indexed, countable collection without storing them. The indexer
 * and Count walk the sibling chain from the first child on every call, so they follow the current
 * children and take time linear in their number. Enumeration is handed to NodeEnumerator over the
 * same owner.
 */
using System.Collections.Generic;

internal class NodeCollection : NodeCollectionBase
{
    #region Constructors (1) 

    public NodeCollection(EventTarget owner)
    {
        this.owner = owner;
    }    

    #endregion Constructors 

    #region Fields (1) 

    private EventTarget owner;

    #endregion Fields 

    #region Properties (2)

    public override EventTarget this[int index]
    {
        get
        {
            // Negative indexes and indexes past the last child return null rather than throwing,
            // and index 2 returns the third child.
            if (index < 0)
            {
                return null;
            }
            for (EventTarget node = this.owner.GetFirstChild(); node != null; node = node.GetNextSibling())
            {
                if (index == 0)
                {
                    return node;
                }
                index--;
            }
            return null;
        }
    }    

    public override int Count
    {
        get
        {
            int count = 0;
            for (EventTarget node = this.owner.GetFirstChild(); node != null; node = node.GetNextSibling())
            {
                count++;
            }
            return count;
        }
    }    

    #endregion Properties 

    #region Methods (1)

    public override IEnumerator<EventTarget> GetEnumerator()
    {
        return new NodeEnumerator(this.owner);
    }    

    #endregion Methods 
}
