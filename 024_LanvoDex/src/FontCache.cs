/*
 * Sorts spr᷻ objects into groups, where a candidate joins the first group whose first stored value
 * it matches through its own ᜀ method. Intern puts an object into its group, or into a new group
 * when none matches, and returns that group's earlier representative. Remove takes an object out
 * and drops its group once the group is empty. Two font dictionaries sit beside the groups and are
 * emptied only by ClearAll(true).
 */
using System.Collections.Generic;
using System.Drawing;

internal class FontCache
{
    /// <summary>
    /// Each inner dictionary maps an object to itself, and its first enumerated value acts as the
    /// group's representative in lookups.
    /// </summary>
    private List<Dictionary<object, object>> groups;

    private Dictionary<Font, int> fontIds;

    private Dictionary<Font, byte[]> fontBytes;

    private Dictionary<object, object> this[int index]
    {
        get
        {
            Dictionary<object, object> result = groups[index];
            return result;
        }
    }

    internal Dictionary<Font, int> FontIds
    {
        get
        {
            // Created lazily on first read, unlike fontBytes, which the constructor creates.
            if (fontIds == null)
            {
                fontIds = new Dictionary<Font, int>();
            }
            return fontIds;
        }
    }

    internal Dictionary<Font, byte[]> FontBytes
    {
        get
        {
            return fontBytes;
        }
    }

    internal FontCache()
    {
        groups = new List<Dictionary<object, object>>();
        fontBytes = new Dictionary<Font, byte[]>();
    }

    /// <summary>
    /// Returns null when the object starts a new group, otherwise the group's first value before
    /// the add. Re-interning an instance already stored adds nothing and may return that same
    /// instance.
    /// </summary>
    public spr᷻ Intern(spr᷻ A_0)
    {
        spr᷻ result = null;
        Dictionary<object, object> dictionary = FindGroup(A_0);
        if (dictionary == null)
        {
            dictionary = AddGroup();
        }
        else if (dictionary.Count > 0)
        {
            result = First(dictionary);
        }
        // Dictionary.Add throws on a key already present, so this guard makes repeat calls
        // harmless.
        if (!dictionary.ContainsKey(A_0))
        {
            dictionary.Add(A_0, A_0);
        }
        return result;
    }

    public bool Contains(spr᷻ A_0)
    {
        bool result = false;
        if (A_0 == null)
        {
            return result;
        }
        result = FindGroup(A_0) != null;
        return result;
    }

    public int CountIn(spr᷻ A_0)
    {
        int result = 0;
        if (A_0 == null)
        {
            return result;
        }
        Dictionary<object, object> dictionary = FindGroup(A_0);
        if (dictionary == null)
        {
            return result;
        }
        result = dictionary.Count;
        return result;
    }

    public void Remove(spr᷻ A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        Dictionary<object, object> dictionary = FindGroup(A_0);
        if (dictionary == null)
        {
            return;
        }
        dictionary.Remove(A_0);
        // Dropping the emptied group keeps FindGroup from meeting a group with no representative
        // to compare against.
        if (dictionary.Count == 0)
        {
            RemoveGroup(dictionary);
        }
    }

    public void Clear()
    {
        this.ClearAll(false);
    }

    public void ClearAll(bool A_0)
    {
        if (groups != null)
        {
            int count = groups.Count;
            for (int i = 0; i < count; i++)
            {
                Dictionary<object, object> dictionary = groups[i];
                dictionary.Clear();
            }
            groups.Clear();
        }
        // Clear passes false here, so plain clears keep the font IDs and bytes.
        if (!A_0)
        {
            return;
        }
        if (fontIds != null)
        {
            fontIds.Clear();
        }
        if (fontBytes != null)
        {
            fontBytes.Clear();
        }
    }

    private Dictionary<object, object> AddGroup()
    {
        Dictionary<object, object> dictionary = new Dictionary<object, object>();
        groups.Add(dictionary);
        return dictionary;
    }

    private Dictionary<object, object> FindGroup(spr᷻ A_0)
    {
        Dictionary<object, object> result = null;
        if (A_0 == null)
        {
            return result;
        }
        // groups.Count is read on every pass because RemoveGroup can shrink the list during the
        // scan.
        for (int i = 0; i < groups.Count; i++)
        {
            Dictionary<object, object> dictionary = groups[i];
            if (dictionary.Count <= 0)
            {
                RemoveGroup(dictionary);
                continue;
            }
            spr᷻ key = First(dictionary);
            // The candidate's ᜀ is called with the representative as its argument, and the first
            // matching group in list order wins.
            if (key != null && A_0.ᜀ(key))
            {
                result = dictionary;
                break;
            }
        }
        return result;
    }

    private void RemoveGroup(Dictionary<object, object> A_0)
    {
        if (A_0 != null)
        {
            groups.Remove(A_0);
        }
    }

    /// <summary>
    /// Returns null for an empty dictionary, else the value the enumerator yields first.
    /// </summary>
    private spr᷻ First(Dictionary<object, object> A_0)
    {
        spr᷻ result = null;
        using (Dictionary<object, object>.ValueCollection.Enumerator enumerator = A_0.Values.GetEnumerator())
        {
            if (enumerator.MoveNext())
            {
                result = (spr᷻)enumerator.Current;
            }
        }
        return result;
    }
}
