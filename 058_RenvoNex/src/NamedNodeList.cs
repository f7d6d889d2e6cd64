/*
 * Keeps an ordered list of TextProperty2 items, duplicates allowed, and finds them by the string
 * each returns from __n4b227777d4dd1fc61c6f884f, compared ignoring case. Single lookups return the
 * first match. FilterByName collects every match into a new list, which AddTree and ClearChildren
 * walk so they can remove entries without changing the list they are iterating. Parse builds a
 * list from name=value strings through a NodeFactory, and ToString joins the items with
 * semicolons.
 */
using System;

internal class NamedNodeList
{
    private System.Collections.ArrayList items;

    public virtual bool IsEmpty()
    {
        return this.items.Count == 0;
    }

    public NamedNodeList() : this(false)
    {
    }

    internal NamedNodeList(bool flag)
    {
        this.items = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Fills the list with the bgz() result of each source item, in source order; when clear is
    /// true the list is then replaced, so the new instance ends up empty.
    /// </summary>
    public NamedNodeList(NamedNodeList source, bool clear)
    {
        this.items = new System.Collections.ArrayList();
        System.Collections.IEnumerator enumerator = source.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TextProperty2 current = (TextProperty2) enumerator.Current;
            this.items.Add(current.bgz());
        }
        if (clear)
        {
            this.items = new System.Collections.ArrayList();
        }
    }

    /// <summary>
    /// Each item is preceded by a semicolon, so items "a" and "b" give ";a;b" and an empty list
    /// gives "".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        System.Collections.IEnumerator enumerator = this.items.GetEnumerator();
        while (enumerator.MoveNext())
        {
            builder.Append(';');
            builder.Append(enumerator.Current.ToString());
        }
        return builder.ToString();
    }

    /// <summary>
    /// Returns the first item whose name matches ignoring case, or null when none does.
    /// </summary>
    public TextProperty2 FindByName(string name)
    {
        TextProperty2 current;
        System.Collections.IEnumerator enumerator = this.items.GetEnumerator();
        while (enumerator.MoveNext())
        {
            current = (TextProperty2) enumerator.Current;
            if (string.Compare(name, current.__n4b227777d4dd1fc61c6f884f(), true) == 0)
            {
                return current;
            }
        }
        return null;
    }

    public NamedNodeList FilterByName(string name)
    {
        TextProperty2 current;
        NamedNodeList strs = new NamedNodeList();
        System.Collections.IEnumerator enumerator = this.items.GetEnumerator();
        while (enumerator.MoveNext())
        {
            current = (TextProperty2) enumerator.Current;
            if (string.Compare(current.__n4b227777d4dd1fc61c6f884f(), name, true) == 0)
            {
                strs.Add(current);
            }
        }
        return strs;
    }

    public bool Add(TextProperty2 item)
    {
        return (this.items.Add(item) >= 0);
    }

    /// <summary>
    /// Works as replace-by-name: every existing item with the same name is removed before the new
    /// one is appended at the end. A null item adds nothing and returns false.
    /// </summary>
    public bool AddTree(TextProperty2 item)
    {
        if (item == null)
        {
            return false;
        }

        // The loop walks a separate filtered list; removing from items while enumerating items
        // itself would make ArrayList's enumerator throw.
        System.Collections.IEnumerator enumerator = this.FilterByName(item.__n4b227777d4dd1fc61c6f884f()).GetEnumerator();
        while (enumerator.MoveNext())
        {
            this.Remove((TextProperty2) enumerator.Current);
        }
        return this.Add(item);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    /// <summary>
    /// ArrayList.Remove drops only the first equal entry, so a duplicate can remain; the result
    /// only reports whether the item was present beforehand.
    /// </summary>
    public bool Remove(TextProperty2 item)
    {
        bool flag = this.items.Contains(item);
        this.items.Remove(item);
        return flag;
    }

    /// <summary>
    /// Removes and returns only the first case-insensitive match; later matches stay in the list.
    /// </summary>
    public TextProperty2 TakeByName(string name)
    {
        TextProperty2 item = null;
        int index = -1;
        for (int num2 = 0; num2 < this.items.Count; num2++)
        {
            item = (TextProperty2) this.items[num2];
            if (string.Compare(item.__n4b227777d4dd1fc61c6f884f(), name, true) == 0)
            {
                index = num2;
                break;
            }
        }
        if (index <= -1)
        {
            return null;
        }
        this.items.RemoveAt(index);
        return item;
    }

    /// <summary>
    /// Removes every item with the given name, again iterating a filtered copy; the finally block
    /// disposes the enumerator as foreach would.
    /// </summary>
    public void ClearChildren(string name)
    {
        NamedNodeList strs = this.FilterByName(name);
        System.Collections.IEnumerator enumerator = strs.items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                this.items.Remove(current);
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    public int Count()
    {
        return this.items.Count;
    }

    /// <summary>
    /// Null or empty entries are skipped. "a=b=c" splits at the first '=' into name "a" and value
    /// "b=c", "a" and "a=" both give an empty value, and "=x" gives an empty name. Every entry goes
    /// through the one factory obtained from jhr().
    /// </summary>
    internal static NamedNodeList Parse(string[] pairs)
    {
        string str;
        int num;
        string str2;
        NamedNodeList strs = new NamedNodeList();
        NodeFactory ctx = NodeFactory.jhr();
        string[] strArray = pairs;
        for (int i = 0; i < strArray.Length; i++)
        {
            str = strArray[i];
            if (string.IsNullOrEmpty(str))
            {
                continue;
            }
            num = str.IndexOf('=');
            string name = (num < 0) ? str : str.Substring(0, num);
            if (num < 0 || num >= (str.Length - 1))
            {
                str2 = string.Empty;
            }
            else
            {
                str2 = str.Substring(num + 1);
            }
            strs.Add(ctx.jio(name, str2));
        }
        return strs;
    }
}
