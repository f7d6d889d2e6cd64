/*
 * A growable list of ContentNode2 items with append, indexed read and enumeration, all handed to
 * an inner List.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class NodeList : IEnumerable<ContentNode2>
{
  private List<ContentNode2> items;

public NodeList()
  {
    this.items = new List<ContentNode2>();
  }

   /// <summary>
   /// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the inner list.
   /// </summary>
   public ContentNode2 GetItem(int index)
    {
        return this.items[index];
    }

        public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

     public IEnumerator<ContentNode2> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return (IEnumerator)this.GetEnumerator();
    }

    internal void Add(ContentNode2 item)
    {
        this.items.Add(item);
    }
}
