/*
 * An ordered list of CssItem that only grows through Add. It exposes a count, an emptiness test,
 * indexed read access and enumeration in insertion order. ToString joins the items with single
 * spaces.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

internal class CssItemCollection : IEnumerable<CssItem>
{
  private List<CssItem> items = new List<CssItem>();

  internal void Add(CssItem item)
  {
    this.items.Add(item);
  }

  [SpecialName]
  public int Count()
  {
    return this.items.Count;
  }

  [SpecialName]
  public bool IsEmpty()
  {
    return this.items.Count == 0;
  }

  /// <summary>
  /// An index outside 0..Count-1 throws, as List&lt;T&gt; does.
  /// </summary>
  public CssItem this[int index]
  {
    get
    {
      return this.items[index];
    }
  }

  public IEnumerator<CssItem> GetEnumerator()
  {
    return this.items.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return this.GetEnumerator();
  }

  public override string ToString()
  {
    if (this.items.Count == 0)
      return "";
    StringBuilder stringBuilder = new StringBuilder();
    for (int index = 0; index < this.items.Count; index++)
    {
      stringBuilder.Append(this.items[index]);
      // The separator is added after every item except the last. Three items therefore print as "a
      // b c", with no trailing space.
      if (this.items.Count - 1 != index)
        stringBuilder.Append(' ');
    }
    return stringBuilder.ToString();
  }

  public CssItemCollection()
  {
  }
}
