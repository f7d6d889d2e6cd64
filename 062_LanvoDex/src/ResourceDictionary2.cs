using System.Collections.Generic;

// The resources of a page or form while it is drawn: resource name -> object
// (fonts as TextOperandParser, XObjects/patterns as ContentHelper or PdfDictionary, other entries as read).
// Filled by ContentHelper.BuildResources and GraphicsRenderer; a form and its page share entries through AttachResources/Merge.
internal class ResourceDictionary2
{
    private Dictionary<string, object> items = new Dictionary<string, object>();

    internal Dictionary<string, object> GetItems()
    {
        return items;
    }

    internal Dictionary<string, object> GetEntries()
    {
        return items;
    }

    internal Dictionary<string, object> ᜀ()
    {
        return items;
    }

    internal void Add(string name, object value)
    {
        items[name] = value;
    }

    internal void SetItem(string name, object value)
    {
        items[name] = value;
    }

    internal object GetItem(string name)
    {
        object value;
        return name != null && items.TryGetValue(name, out value) ? value : null;
    }

    internal object Get(string name)
    {
        return GetItem(name);
    }

    internal object GetValue(string name)
    {
        return GetItem(name);
    }

    internal bool Contains(string name)
    {
        return name != null && items.ContainsKey(name);
    }

    internal bool ContainsKey(string name)
    {
        return Contains(name);
    }

    internal void Remove(string name)
    {
        items.Remove(name);
    }

    // Takes the other dictionary's entries this one lacks (own entries win); callers attach both ways to share them.
    internal void AttachResources(ResourceDictionary2 other)
    {
        if (other == null || other == this)
        {
            return;
        }
        foreach (KeyValuePair<string, object> entry in other.items)
        {
            if (!items.ContainsKey(entry.Key))
            {
                items.Add(entry.Key, entry.Value);
            }
        }
    }

    internal void Merge(ResourceDictionary2 other)
    {
        AttachResources(other);
    }
}
