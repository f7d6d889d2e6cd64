/*
 * Keeps ContentItem values in a private list in insertion order. Add and ClearItems change the
 * list, foreach walks it through the list's own enumerator, and JoinContent concatenates each
 * item's IsSet result in that order.
 */
using System.Text;
using System.Collections.Generic;
using System.Collections;

internal class ItemCollection : IEnumerable{
    internal ItemCollection(){}
private List<ContentItem> items = new List<ContentItem>(); 
public void Add(ContentItem value)
{
    items.Add(value);
}
    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
}
public void ClearItems()
{
    items.Clear();
}
public int CountItems()
{
    return (items == null) ? 0 : items.Count;
}
internal string JoinContent()
{
    StringBuilder builder = new StringBuilder();
    foreach (ContentItem item in this)
    {
        builder.Append(item.IsSet());
    }
    return builder.ToString();
}
}
