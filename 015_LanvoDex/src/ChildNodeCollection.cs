/*
 * Keeps the ordered child nodes of one owner node and keeps each child's parent link in step with
 * the list. Items creates the backing list on first use, while Count reports 0 without creating
 * it. Lookups by name, or by base URI and prefix, compare without regard to case and return the
 * first match. Adding, inserting and replacing set the parent link to the owner, and removing
 * clears it.
 */
using System; using Spire.License; 
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;
using LanvoDex;
using LanvoDex.General.Paper.Dom.Mutations;
using LanvoDex.General.Paper.Dom.Collections;
internal class ChildNodeCollection
{
    private const string ELEMENT_NODE_NAME = @"*";
    private DomNode2 impl;
    /// <summary>
    /// Stays null until Items is first called.
    /// </summary>
    private List<DomNode2> localName;

    internal ChildNodeCollection(DomNode2 impl)
    {
        this.impl = impl;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal List<DomNode2> Items()
    {
        if (localName == null)
            localName = new List<DomNode2>();

        return localName;
    }

    /// <summary>
    /// Returns the index of the first child whose node name matches ignoring case, or -1.
    /// </summary>
    internal int IndexOfName(string name)
    {
        int length = Count();

        // Look for name
        for (int i = 0; i < length; i++)
        {
            DomNode2 pa = Items()[i];

            if (pa.GetNodeName().Equals(name, StringComparison.OrdinalIgnoreCase))
                return i;
        }

        // Name not found
        return -1;
    }
    /// <summary>
    /// Matches name against each child's base URI. The ns value "*" accepts any prefix, and any
    /// other value must equal the child's prefix, ignoring case.
    /// </summary>
    internal int IndexOfQualified(string name, string ns)
    {
        int length = Count();
        for (int i = 0; i < length; i++)
        {
            DomNode2 par = Items()[i];
            if (par.GetBaseUri().Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                if (ns == ELEMENT_NODE_NAME || par.GetPrefix().Equals(ns, StringComparison.OrdinalIgnoreCase))
                    // found it
                    return i;
            }
        }

        // not found
        return -1;
    }
    internal DomNode2 AppendChild(DomNode2 pa)
    {
        Items().Add(pa);
        pa.SetParentNode(impl);

        return pa;
    }
    /// <summary>
    /// Throws for an out-of-range index, from List.RemoveAt. The removed node's parent link is
    /// cleared.
    /// </summary>
    internal DomNode2 RemoveAt3(int index)
    {
        DomNode2 pa = Items()[index];
        this.Items().RemoveAt(index);
        pa.SetParentNode(null);
        return pa;
    }
    /// <summary>
    /// Removing first and then inserting at the same index keeps the position. The old node is
    /// returned with no parent, and the new one is attached to the owner.
    /// </summary>
    internal DomNode2 ReplaceAt(int index, DomNode2 newPar)
    {
        DomNode2 oldPar = RemoveAt3(index);
        DomNode2 callPar = InsertAt(index, newPar);
        return oldPar;
    }
    internal virtual DomNode2 InsertAt(int index, DomNode2 newPar)
    {
        Items().Insert(index, newPar);
        newPar.SetParentNode(impl);
        return newPar;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        if (localName != null)
            return localName.Count;
        else
            return 0;
    }


    /// <summary>
    /// Returns null when no child has the name.
    /// </summary>
    public DomNode2 FindByName(string name)
    {
        int i = IndexOfName(name);
        if (i >= 0)
        {
            return Items()[i];
        }
        return null;
    }

    /// <summary>
    /// A child with the same name is replaced and the old one is returned. Otherwise the node is
    /// appended and null is returned, so null does not always mean nothing changed.
    /// </summary>
    public DomNode2 SetChild(DomNode2 pa)
    {
        if (pa == null)
        {
            return null;
        }
        int index = IndexOfName(pa.GetNodeName());
        if (index != -1)
            return ReplaceAt(index, pa);
        AppendChild(pa);
        return null;
    }

    public DomNode2 RemoveByName(string name)
    {
        int i = IndexOfName(name);
        if (i >= 0)
            return RemoveAt3(i);
        return null;
    }
    /// <summary>
    /// Unlike RemoveAt3, an out-of-range index gives null instead of an exception.
    /// </summary>
    public DomNode2 GetAt(int index)
    {
        if (index >= 0 && index < Items().Count)
            return Items()[index];
        return null;
    }
    public DomNode2 FindByQualifiedName(string ns, string name)
    {
        // The public order of arguments is (ns, name), but IndexOfQualified takes (name, ns).
        int i = IndexOfQualified(name, ns);
        if (i >= 0)
            return Items()[i];
        else
            return null;
    }
    public DomNode2 RemoveChild(DomNode2 par)
    {
        if (par == null)
        {
            return null;
        }
        else
        {
            int index = IndexOfQualified(par.GetBaseUri(), par.GetPrefix());
            if (index != -1)
                return ReplaceAt(index, par);
            AppendChild(par);
        }
        return null;
    }

    public DomNode2 RemoveByQualifiedName(String ns, String name)
    {
        int index = IndexOfQualified(name, ns);
        if (index >= 0)
        {
            return RemoveAt3(index);
        }

        // not found
        return null;
    }


}
