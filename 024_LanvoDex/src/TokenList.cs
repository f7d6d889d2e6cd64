/*
 * Keeps CssFunctionBase items in insertion order and offers count, emptiness, index access and
 * enumeration. ToString joins the items into one string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class TokenList : IEnumerable<CssFunctionBase>
{
  private List<CssFunctionBase> items = new List<CssFunctionBase>();

  internal void Add(CssFunctionBase item)
  {
    items.Add(item);
  }

  public int Count
  {
    get
    {
      return items.Count;
    }
  }

  public bool IsEmpty
  {
    get
    {
      return items.Count == 0;
    }
  }

  public CssFunctionBase this[int index]
  {
    get
    {
      return items[index];
    }
  }

  public IEnumerator<CssFunctionBase> GetEnumerator()
  {
    return (IEnumerator<CssFunctionBase>) items.GetEnumerator();
  }

  IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
    return (IEnumerator) GetEnumerator();
  }

  public override string ToString()
  {
    // An empty list returns the same fetched string that otherwise separates items.
    if (items.Count == 0)
      return LanvoDex.Actions.PdfNamedAction.b("", 14);
    StringBuilder stringBuilder = new StringBuilder();
    for (int index = 0; index < items.Count; ++index)
    {
      stringBuilder.Append((object) items[index]);
      // The separator goes only between items, so three items a, b and c give a, separator, b,
      // separator, c.
      if (items.Count - 1 != index)
        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }
    return stringBuilder.ToString();
  }
}
