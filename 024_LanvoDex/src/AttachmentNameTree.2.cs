/*
 * Reads and extends a PDF name tree whose root sits under the EmbeddedFiles key of a wrapped
 * dictionary. A lookup starts at a root and moves down through Kids nodes, choosing each by its
 * Limits range, until it reaches a node with a Names array. It then binary-searches that array's
 * alternating name/value pairs. A merge walks another tree depth-first to gather its name/value
 * objects in order, then appends them either to a root leaf or to a new leaf added to the root's
 * Kids. Both walks keep a list of visited dictionaries, compared by reference, so a node reached
 * twice stops the descent instead of looping.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Attachments;
using LanvoDex.Primitives;

/// <summary>
/// Represents the name tree of the embedded files.
/// </summary>
internal class AttachmentNameTree : IPdfWrapper
{
    /// <summary>
    /// Null until the setter runs, because neither constructor assigns it. A tree built from a
    /// dictionary therefore reports no attachments, even when that dictionary already has an
    /// EmbeddedFiles entry.
    /// </summary>
    private PdfAttachmentCollection m_attachments;
    /// <summary>
    /// The dictionary this wrapper exposes as its element, and every tree operation reads or writes
    /// its EmbeddedFiles entry. The parameterless constructor starts it empty, while the other
    /// constructor holds the caller's dictionary by reference.
    /// </summary>
    private PdfDictionary m_formFieldActions = new PdfDictionary();
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentNameTree"/> class.
    /// </summary>
    public AttachmentNameTree()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentNameTree"/> class.
    /// </summary>
    /// <param name="dictionary">The dictionary.</param>
    public AttachmentNameTree(PdfDictionary dictionary)
    {
        // Rejecting null keeps m_formFieldActions non-null, which every member relies on because
        // none of them checks it before indexing.
        if(dictionary == null)
        {
            throw new ArgumentNullException("dictionary");
        }
        m_formFieldActions = dictionary;
    }
    /// <summary>
    /// Gets or sets the attachments.
    /// </summary>
    /// <value>The attachments.</value>
    public PdfAttachmentCollection Attachments
    {
        get
        {
            return m_attachments;
        }
        set
        {
            if(value == null)
            {
                throw new ArgumentNullException("Attachments");
            }
            // Assigning the same collection again leaves the dictionary untouched. A different
            // collection replaces EmbeddedFiles with a reference to it, dropping whatever tree was
            // stored there.
            if(m_attachments != value)
            {
                m_attachments = value;
                m_formFieldActions[PdfDictionaryProperties.EmbeddedFiles] = new PdfReference((IPdfWrapper)m_attachments);
            }
        }
    }

    /// <summary>
    /// Gets the root node of the embedded files tree.
    /// </summary>
    internal PdfDictionary NamesNode
    {
        get
        {
            // Returns null when EmbeddedFiles is missing or resolves to something other than a
            // dictionary.
            PdfObject2 element = ObjectResolver2.Dereference(m_formFieldActions[PdfDictionaryProperties.EmbeddedFiles]);
            PdfDictionary dic = element as PdfDictionary;
            return dic;
        }
    }

    #region Internal methods

    /// <summary>
    /// Finds the value stored under the name in the tree.
    /// </summary>
    /// <param name="root">The root node.</param>
    /// <param name="name">The name.</param>
    /// <returns>The value, or null if it is not found.</returns>
    internal PdfObject2 FindValue(PdfDictionary root, PdfString name)
    {
        // Each pass moves down one node. A node with Kids moves to the kid whose Limits cover the
        // name, and Kids wins when a node has both keys. A node with Names ends the walk with a
        // leaf search, and a node with neither ends it with null.
        bool found = false;
        PdfDictionary node = root;
        PdfObject2 value = null;
        List<PdfDictionary> visited = new List<PdfDictionary>();
        while (!found && node != null)
        {
            // A node seen a second time means the Kids references form a cycle, so stopping here
            // returns null instead of looping forever.
            if (ContainsNode(visited, node))
            {
                break;
            }
            visited.Add(node);
            if (node.ContainsKey(PdfDictionaryProperties.Kids))
            {
                // Becomes null when no kid's range covers the name, which ends the loop with value
                // still null.
                node = FindKid(node, name);
            }
            else if (node.ContainsKey(PdfDictionaryProperties.Names))
            {
                value = FindInLeaf(node, name);
                // found is set even when the leaf search misses, so a miss in the chosen leaf is
                // final and no sibling leaf is tried.
                found = true;
            }
            else
            {
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// Appends the entries of another tree to this one.
    /// </summary>
    /// <param name="tree">The tree to merge.</param>
    internal void MergeFrom(AttachmentNameTree tree)
    {
        // CollectEntries returns null for a tree without a root, and AppendEntries treats null as
        // nothing to add.
        List<PdfObject2> entries = tree.CollectEntries();
        AppendEntries(entries);
    }
    #endregion

    #region Private methods

    private PdfObject2 FindInLeaf(PdfDictionary leaf, PdfString name)
    {
        PdfArray names = ObjectResolver2.Dereference(leaf[PdfDictionaryProperties.Names]) as PdfArray;
        if (names == null)
        {
            return null;
        }
        // Names alternates name and value, so a six-element array gives three pairs with indices 0
        // to 2. An odd trailing element is never searched.
        int pairCount = names.GetCount() / 2;
        int lower = 0;
        int upper = pairCount - 1;
        int current = 0;
        bool found = false;
        while (!found)
        {
            // Example with pairs named a, c, e and the name c: lower 0 and upper 2 give current 1,
            // whose name at element 2 matches, so the value is read from element 3. For d, lower
            // moves to 2, current 2 compares e and moves upper to 1, and then lower > upper ends
            // the search.
            current = (lower + upper) / 2;
            if (lower > upper)
            {
                break;
            }
            // The halving is only correct if each leaf's names are in ascending order under
            // PdfString.CompareValues, as PDF name trees require.
            PdfString currentString = ObjectResolver2.Dereference(names.GetAt(current * 2)) as PdfString;
            int compareResult = PdfString.CompareValues(name, currentString);
            if (compareResult > 0)
            {
                lower = current + 1;
            }
            else if (compareResult < 0)
            {
                upper = current - 1;
            }
            else
            {
                found = true;
            }
        }
        PdfObject2 value = null;
        if (found)
        {
            value = ObjectResolver2.Dereference(names.GetAt(current * 2 + 1));
        }
        return value;
    }

    private PdfDictionary FindKid(PdfDictionary node, PdfString name)
    {
        // Kids are tried in order, and the first whose Limits contain the name wins. Entries that
        // do not resolve to dictionaries are skipped.
        PdfArray kids = ObjectResolver2.Dereference(node[PdfDictionaryProperties.Kids]) as PdfArray;
        PdfDictionary kid = null;
        if (kids == null)
        {
            return null;
        }
        foreach (PdfObject2 element in kids)
        {
            kid = ObjectResolver2.Dereference(element) as PdfDictionary;
            if (kid != null && IsInLimits(kid, name))
            {
                break;
            }
            // Cleared so that a loop finishing without a match returns null rather than the last
            // kid it examined.
            kid = null;
        }
        return kid;
    }

    private bool IsInLimits(PdfDictionary node, PdfString name)
    {
        PdfObject2 element = node[PdfDictionaryProperties.Limits];
        PdfArray limits = element as PdfArray;
        bool result = false;
        // Both bounds are inclusive: with Limits (b, f) the names b, d and f match, while a and g
        // do not. A node without at least two Limits elements never matches.
        if (limits != null && limits.GetCount() >= 2)
        {
            PdfString first = limits.GetAt(0) as PdfString;
            PdfString last = limits.GetAt(1) as PdfString;
            int lowerResult = PdfString.CompareValues(first, name);
            int upperResult = PdfString.CompareValues(last, name);
            if (lowerResult == 0 || upperResult == 0)
            {
                result = true;
            }
            else if (lowerResult < 0 && upperResult > 0)
            {
                result = true;
            }
        }
        return result;
    }

    PdfObject2 IPdfWrapper.Element
    {
        get
        {
            return m_formFieldActions;
        }
    }

    private void AppendEntries(List<PdfObject2> entries)
    {
        if (entries == null || entries.Count <= 0)
        {
            return;
        }
        PdfObject2 element = m_formFieldActions[PdfDictionaryProperties.EmbeddedFiles];
        PdfDictionary root = ObjectResolver2.Dereference(element) as PdfDictionary;
        // When there is no usable root, a new leaf root with an empty Names array is created and
        // linked under EmbeddedFiles, so the entries go straight into it.
        if (root == null)
        {
            root = new PdfDictionary();
            root.SetProperty(PdfDictionaryProperties.Names, new PdfArray());
            m_formFieldActions.SetProperty(PdfDictionaryProperties.EmbeddedFiles, new PdfReference(root));
        }
        string lastName = string.Empty;
        PdfDictionary leaf = null;
        // A root holding Names is itself the leaf and gets no Limits. For a root holding Kids,
        // only the last kid's last name is read, and a new empty leaf appended to Kids receives
        // all the merged entries.
        if (root.ContainsKey(PdfDictionaryProperties.Names))
        {
            leaf = root;
            lastName = GetLastName(leaf);
        }
        else if (root.ContainsKey(PdfDictionaryProperties.Kids))
        {
            PdfArray kids = ObjectResolver2.Dereference(root[PdfDictionaryProperties.Kids]) as PdfArray;
            leaf = ObjectResolver2.Dereference(kids.GetAt(kids.GetCount() - 1)) as PdfDictionary;
            lastName = GetLastName(leaf);
            leaf = new PdfDictionary();
            leaf.SetProperty(PdfDictionaryProperties.Names, new PdfArray());
            kids.Add(new PdfReference(leaf));
        }
        // leaf != root is true only for the leaf just added under Kids, so only that leaf receives
        // a Limits array.
        AppendToLeaf(lastName, leaf, entries, leaf != root);
    }

    private string GetLastName(PdfDictionary node)
    {
        // Prefers the second Limits element, and without it falls back to the name of the last
        // pair, found second from the end of Names. Returns an empty string when neither exists.
        PdfArray limits = ObjectResolver2.Dereference(node[PdfDictionaryProperties.Limits]) as PdfArray;
        PdfString last = null;
        if (limits != null)
        {
            last = ObjectResolver2.Dereference(limits.GetAt(1)) as PdfString;
        }
        string result = string.Empty;
        if (last != null)
        {
            result = last.GetValue();
        }
        else if (node.ContainsKey(PdfDictionaryProperties.Names))
        {
            PdfArray names = ObjectResolver2.Dereference(node[PdfDictionaryProperties.Names]) as PdfArray;
            if (names.GetCount() > 1)
            {
                last = ObjectResolver2.Dereference(names.GetAt(names.GetCount() - 2)) as PdfString;
                result = last.GetValue();
            }
        }
        return result;
    }

    private void AppendToLeaf(string lastName, PdfDictionary leaf, List<PdfObject2> entries, bool isNewLeaf)
    {
        PdfArray names = ObjectResolver2.Dereference(leaf[PdfDictionaryProperties.Names]) as PdfArray;
        int count = entries.Count;
        int start = 0;
        // Entries are appended in the order given, with no sorting, so each name stays directly
        // followed by its value as collected.
        for (int i = 0; i < count; i++)
        {
            names.Add(entries[i]);
        }
        if (isNewLeaf)
        {
            // The bounds are the previous last name with the entry count, or zero, appended as
            // decimal text. For lastName x and six entries, Limits becomes (x0, x6).
            PdfString upper = new PdfString(lastName + count.ToString("D"));
            PdfString lower = new PdfString(lastName + start.ToString("D"));
            PdfArray limits = new PdfArray();
            leaf.SetProperty(PdfDictionaryProperties.Limits, limits);
            limits.Add(lower);
            limits.Add(upper);
        }
    }

    /// <summary>
    /// Depth-first walk that uses an explicit stack of cursors instead of recursion. The starting
    /// cursor (0, 1) has no Kids, so its single slot stands for the root itself, which is already
    /// held in node.
    /// </summary>
    private List<PdfObject2> CollectEntries()
    {
        PdfObject2 element = m_formFieldActions[PdfDictionaryProperties.EmbeddedFiles];
        PdfDictionary root = ObjectResolver2.Dereference(element) as PdfDictionary;
        List<PdfObject2> entries = null;
        // Returns null rather than an empty list when there is no tree, so callers must handle
        // both.
        if (root == null || !m_formFieldActions.ContainsKey(PdfDictionaryProperties.EmbeddedFiles))
        {
            return entries;
        }
        entries = new List<PdfObject2>();
        Stack<TreeCursor> stack = new Stack<TreeCursor>();
        List<PdfDictionary> visited = new List<PdfDictionary>();
        PdfDictionary node = root;
        TreeCursor cursor = new TreeCursor(0, 1);
        while (true)
        {
            if (cursor.Index < cursor.Count)
            {
                if (cursor.Kids != null)
                {
                    node = ObjectResolver2.Dereference(cursor.Kids.GetAt(cursor.Index)) as PdfDictionary;
                }
                if (node == null)
                {
                    cursor.Index++;
                    continue;
                }
                if (node.ContainsKey(PdfDictionaryProperties.Kids))
                {
                    // A Kids node already visited is stepped over instead of entered again. This
                    // breaks cycles and keeps a node shared by two parents from being collected
                    // twice.
                    if (!ContainsNode(visited, node))
                    {
                        visited.Add(node);
                        stack.Push(cursor);
                        // The parent cursor is pushed without being advanced, and it moves past
                        // this child only when it is popped back after the child's kids run out.
                        cursor = new TreeCursor(node);
                        continue;
                    }
                }
                else if (node.ContainsKey(PdfDictionaryProperties.Names))
                {
                    // Pair elements are added without dereferencing. A node holding both Kids and
                    // Names is treated only as an inner node.
                    AddLeafEntries(node, entries);
                }
                cursor.Index++;
            }
            else if (stack.Count > 0)
            {
                cursor = stack.Pop();
                cursor.Index++;
            }
            else
            {
                break;
            }
        }
        return entries;
    }

    private void AddLeafEntries(PdfDictionary leaf, List<PdfObject2> entries)
    {
        PdfObject2 element = leaf[PdfDictionaryProperties.Names];
        PdfArray names = ObjectResolver2.Dereference(element) as PdfArray;
        if (names == null)
        {
            return;
        }
        int count = names.GetCount();
        for (int i = 0; i < count; i++)
        {
            entries.Add(names.GetAt(i));
        }
    }

    /// <summary>
    /// Compares by reference, not by content, so two equal but distinct dictionaries both count as
    /// unvisited. The linear scan makes each walk quadratic in the number of nodes.
    /// </summary>
    private static bool ContainsNode(List<PdfDictionary> nodes, PdfDictionary node)
    {
        foreach (PdfDictionary item in nodes)
        {
            if (object.ReferenceEquals(item, node))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Position inside a node of the tree while it is walked.
    /// </summary>
    private class TreeCursor
    {
        /// <summary>
        /// Node is stored but never read by the walk. Index and Count drive the loop, and Kids
        /// supplies the children.
        /// </summary>
        public PdfDictionary Node;
        public int Index;
        public int Count;
        public PdfArray Kids;

        public TreeCursor(PdfDictionary node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            Node = node;
            PdfObject2 element = node[PdfDictionaryProperties.Kids];
            Kids = ObjectResolver2.Dereference(element) as PdfArray;
            // Count is zero when Kids is missing or is not an array, so such a cursor is popped at
            // once.
            Count = Kids != null ? Kids.GetCount() : 0;
        }

        public TreeCursor(int index, int count)
        {
            Index = index;
            Count = count;
        }
    }
}
