/*
 * Keeps resource descriptors indexed two ways, by name and by url, so a url added twice yields one
 * entry. The three-argument Add normalizes the url and returns the name already stored for it.
 * Otherwise it makes the next name from a counter and hands off to the four-argument Add, which
 * fills both indexes.
 */
using System;
using System.Collections;

internal class NamedDestinationCollection : IEnumerable
{
    public string BaseName { get { return baseName; } }

    readonly string baseName;

    public int Count { get { return itemsByName.Count; } }

    readonly SortedListWithDefaults itemsByName;

    readonly SortedListWithDefaults itemsByUrl;
    /// <summary>
    /// Counter for generated names; starting at 1 makes the first generated name U0001.
    /// </summary>
    int nextIndex = 1;

    public NamedDestinationCollection(string baseName)
    {
        this.baseName = baseName;
        itemsByName = new SortedListWithDefaults(true);
        itemsByUrl = new SortedListWithDefaults(false);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return itemsByName.GetValueList().GetEnumerator();
    }

    public string Add(string id, string url, bool encode)
    {
        if (!encode)
        {
            url = ResourceContainerBase.MakeRelativePath(baseName, url);
        }
        else if (UriResolver.IsRooted(url))
        {
            url = UriResolver.EscapeIfNeeded("#" + url);
        }
        
        // The lookup uses the normalized url, so two spellings that normalize alike share one
        // descriptor and one name.
        ResourceDescriptor item = (ResourceDescriptor)itemsByUrl[url];
        if (item != null)
        {
            return item.Name;
        }

        // d4 pads to four digits, so nextIndex 12 gives U0012; past 9999 the name just grows, as
        // in U10000.
        string oName = String.Format("U{0:d4}", nextIndex);
        nextIndex++;

        Add(oName, id, url, encode);

        return oName;
    }

    public void Add(string oName, string id, string url, bool encode)
    {
        ResourceDescriptor item = new ResourceDescriptor(oName, id, url, encode);
        itemsByName[oName] = item;
        itemsByUrl[url] = item;
    }

    public ResourceDescriptor FindByName(string oName)
    {
        return (ResourceDescriptor)itemsByName[oName];
    }

    public ResourceDescriptor FindByTarget(string id)
    {
        // Linear scan by Namespace, returning the first match, or null when none matches.
        foreach (ResourceDescriptor item in itemsByName.GetValueList())
        {
            if (item.Namespace == id)
            {
                return item;
            }
        }

        return null;
    }
}
