/*
 * Keeps an ordered list of DOM nodes belonging to one owner node and offers name-keyed lookup,
 * insertion and removal over it. Append and InsertAt set each added node's parent to the owner,
 * and Detach clears it on removal; the Set and Remove methods all go through these. Name matching
 * is case-insensitive and returns the first hit. The Ns variants key on namespace URI plus local
 * name instead.
 */
using System;
using System.Collections.Generic;

internal class NodeCollection
{
    private const string Wildcard = "*";
    private DomNode owner;
    /// <summary>
    /// Left null until a node is added or Items is read; Count reports 0 without creating it.
    /// </summary>
    private List<DomNode> items;

    internal NodeCollection(DomNode owner)
    {
        this.owner = owner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal List<DomNode> Items()
    {
        if (items == null)
        {
            items = new List<DomNode>();
        }

        return items;
    }

    internal int IndexOfName(string name)
    {
        int count = Count();
        for (int index = 0; index < count; index++)
        {
            DomNode node = Items()[index];
            if (node.__nb1556dea32e9d0cdbfed038f().Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return index;
            }
        }

        return -1;
    }

    /// <summary>
    /// A node must first share the namespace URI. A localName equal to the string looked up with
    /// key 19 then matches it whatever its own local name; otherwise the local names must match.
    /// </summary>
    internal int IndexOfQualifiedName(string namespaceUri, string localName)
    {
        int key = 19;
        int count = Count();
        for (int index = 0; index < count; index++)
        {
            DomNode node = Items()[index];
            if (!node.NamespaceUri.Equals(namespaceUri, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            if (localName == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                return index;
            }

            if (node.LocalName.Equals(localName, StringComparison.OrdinalIgnoreCase))
            {
                return index;
            }
        }

        return -1;
    }

    internal DomNode Append(DomNode node)
    {
        Items().Add(node);
        node.SetParentNode(owner);
        return node;
    }

    /// <summary>
    /// An index outside the list makes List throw ArgumentOutOfRangeException before any parent is
    /// changed.
    /// </summary>
    internal DomNode Detach(int index)
    {
        DomNode node = Items()[index];
        Items().RemoveAt(index);
        node.SetParentNode(null);
        return node;
    }

    /// <summary>
    /// Detaching first frees the slot, so the new node lands at the same index and the old node
    /// comes back with no parent.
    /// </summary>
    internal DomNode ReplaceAt(int index, DomNode node)
    {
        DomNode previous = Detach(index);
        InsertAt(index, node);
        return previous;
    }

    internal virtual DomNode InsertAt(int index, DomNode node)
    {
        Items().Insert(index, node);
        node.SetParentNode(owner);
        return node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        if (items != null)
        {
            return items.Count;
        }

        return 0;
    }

    public DomNode GetNamedItem(string name)
    {
        int index = IndexOfName(name);
        if (index >= 0)
        {
            return Items()[index];
        }

        return null;
    }

    /// <summary>
    /// Returns null both for a null argument and when the node was appended; only a replacement
    /// returns the displaced node.
    /// </summary>
    public DomNode SetNamedItem(DomNode node)
    {
        if (node == null)
        {
            return null;
        }

        int index = IndexOfName(node.__nb1556dea32e9d0cdbfed038f());
        if (index == -1)
        {
            Append(node);
            return null;
        }

        return ReplaceAt(index, node);
    }

    public DomNode RemoveNamedItem(string name)
    {
        int index = IndexOfName(name);
        if (index >= 0)
        {
            return Detach(index);
        }

        return null;
    }

    /// <summary>
    /// Out-of-range indexes return null instead of throwing.
    /// </summary>
    public DomNode ItemAt(int index)
    {
        if (index >= 0 && index < Items().Count)
        {
            return Items()[index];
        }

        return null;
    }

    public DomNode GetNamedItemNs(string localName, string namespaceUri)
    {
        int index = IndexOfQualifiedName(namespaceUri, localName);
        if (index >= 0)
        {
            return Items()[index];
        }

        return null;
    }

    public DomNode SetNamedItemNs(DomNode node)
    {
        if (node == null)
        {
            return null;
        }

        int index = IndexOfQualifiedName(node.NamespaceUri, node.LocalName);
        if (index == -1)
        {
            Append(node);
            return null;
        }

        return ReplaceAt(index, node);
    }

    public DomNode RemoveNamedItemNs(string localName, string namespaceUri)
    {
        int index = IndexOfQualifiedName(namespaceUri, localName);
        if (index >= 0)
        {
            return Detach(index);
        }

        return null;
    }
}
