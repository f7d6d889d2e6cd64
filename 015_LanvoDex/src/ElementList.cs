/*
 * Append-only wrapper around a list of token handles: items are added internally and read back by
 * count, index or enumeration, in the order they were added.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections;
using System.Collections.Generic;


internal class ElementList : IEnumerable<TokenHandle>
{
  private List<TokenHandle> items = new List<TokenHandle>();

  internal void Add(TokenHandle item)
  {
    this.items.Add(item);
  }

  public bool HasItems()
  {
    return this.items.Count != 0;
  }

  public int Count()
  {
    return this.items.Count;
  }

  /// <summary>
  /// An index outside 0 to Count()-1 throws the underlying list's ArgumentOutOfRangeException.
  /// </summary>
  public TokenHandle this[int index]
  {
    get
    {
      return this.items[index];
    }
  }
      
  public IEnumerator<TokenHandle> GetEnumerator()
  {
    return this.items.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return this.GetEnumerator();
  }
}
