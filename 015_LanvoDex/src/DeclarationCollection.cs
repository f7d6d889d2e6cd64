/*
 * Keeps CSS declarations keyed by name and writes them back out as CSS text. Adding a declaration
 * under a name that is already stored replaces the earlier one, and lookup, enumeration and array
 * copying all read the same dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using LanvoDex.Actions;

internal partial class DeclarationCollection: IEnumerable<Declaration>, ICollection
{
    internal void Add(Declaration A_0)
    {
        // A repeated name overwrites the stored entry, so the last declaration added wins; adding
        // two declarations with the same name leaves only the second.
        if (declarations.ContainsKey(A_0.GetName()))
        {
            declarations[A_0.GetName()] = A_0;
            return;
        }
        declarations.Add(A_0.GetName(), A_0);
    }

    public Declaration this[string A_0]
    {
        get
        {
            if (declarations.ContainsKey(A_0))
                return declarations[A_0];
            // An unknown name returns null rather than throwing.
            return null;
        }
    }

    public IEnumerator<Declaration> GetEnumerator()
    {
        return declarations.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void CopyTo(Array A_0, int A_1)
    {
        // The values are first copied into a typed array so they can then be copied into the
        // untyped Array at the given offset.
        Declaration[] items = new Declaration[declarations.Count];
        declarations.Values.CopyTo(items, 0);
        items.CopyTo(A_0, A_1);
    }

    int ICollection.Count
    {
        get { return declarations.Count; }
    }

    object ICollection.SyncRoot
    {
        get { return declarations; }
    }

    bool ICollection.IsSynchronized
    {
        get { return true; }
    }

    public string ToCssText()
    {
        int nameLength = 5;
        // With no declarations the empty string is returned, so the trim below runs only on text
        // built from at least one declaration.
        if (Count == 0)
            return string.Empty;
        StringBuilder stringBuilder = new StringBuilder();
        foreach (KeyValuePair<string, Declaration> pair in declarations)
        {
            stringBuilder.AppendFormat(PdfNamedAction.DecodeName("", nameLength), pair.Value);
        }
        return stringBuilder.ToString(0, stringBuilder.Length - 1);
    }

    private Dictionary<string, Declaration> declarations = new Dictionary<string, Declaration>();

    public DeclarationCollection()
    {
    }
}
