/*
 * Reads, searches and extends a tree of PDF dictionaries whose leaves hold flat arrays of
 * alternating keys and values, all kept under a backing dictionary that IPdfWrapper.Element
 * exposes. LookupEntry starts at a given node and descends through FindChild, which tests each
 * child with IsInRange, until it reaches a leaf that SearchNames binary-searches. MergeFrom copies
 * another tree: CollectEntries walks it depth-first with a stack of NodeCursor objects,
 * CollectNames flattens each leaf, and AppendEntries places the items through AddEntries.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Attachments;
using LanvoDex.Actions;

internal class AttachmentTree : IPdfWrapper
{
    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Starts as an empty dictionary for the parameterless constructor; the other constructor
    /// replaces it with the caller's dictionary by reference, so later writes here change that same
    /// object.
    /// </summary>
    private PdfDictionary dictionary = new PdfDictionary();
    public AttachmentTree() { }
    public AttachmentTree(PdfDictionary dictionary)
    {
        if (dictionary == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 19));
        this.dictionary = dictionary;
    }
    public PdfAttachmentCollection Attachments
    {
        get { return this.attachments; }
        set
        {
            // Null is rejected; assigning the instance already held returns early, so the
            // dictionary entry is not written again.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 16));
            if (object.ReferenceEquals(this.attachments, value))
                return;
            this.attachments = value;
            // The collection is stored in the dictionary as a reference wrapper, not inline.
            this.dictionary.SetProperty(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 16), new PdfReferenceWrapper(this.attachments));
        }
    }
    internal PdfDictionary Root
    {
        get
        {
            // Yields null whenever the dereferenced value is not a dictionary, because of the as
            // cast.
            return PdfDocumentWriter2.Dereference(this.dictionary.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 3))) as PdfDictionary;
        }
    }
    internal PdfObject LookupEntry(PdfDictionary node, PdfString key)
    {
        bool flag = false;
        PdfDictionary treeNode = node;
        PdfObject entry = null;
        // Stops once a leaf has been searched, or when FindChild finds no child whose limits cover
        // the key, which leaves treeNode null and the result null.
        while (!flag && treeNode != null)
        {
            if (treeNode.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 15)))
            {
                treeNode = this.FindChild(treeNode, key);
            }
            else if (treeNode.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 15)))
            {
                entry = this.SearchNames(treeNode, key);
                flag = true;
            }
            else
            {
                break;
            }
        }
        return entry;
    }
    private PdfObject SearchNames(PdfDictionary node, PdfString key)
    {
        PdfArray namesArray = PdfDocumentWriter2.Dereference(node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 5))) as PdfArray;
        // Items alternate key and value, so a 6-item array gives 3 pairs: low 0, high 2, first
        // middle 1, which compares the key at item 2 and on a match returns item 3. The keys must
        // be sorted for this search to be sound.
        int pairCount = namesArray.Count() / 2;
        int low = 0;
        int high = pairCount - 1;
        while (low <= high)
        {
            int middle = (low + high) / 2;
            PdfString name = PdfDocumentWriter2.Dereference(namesArray.GetItem(middle * 2)) as PdfString;
            int comparison = PdfString.Compare(key, name);
            if (comparison < 0)
            {
                high = middle - 1;
            }
            else
            {
                // Reached only when the comparison is not negative, so zero here means an exact
                // match and a positive result moves the search to the upper half.
                if (comparison <= 0)
                    return PdfDocumentWriter2.Dereference(namesArray.GetItem(middle * 2 + 1));
                low = middle + 1;
            }
        }
        // The range closed without a match.
        return null;
    }
    private PdfDictionary FindChild(PdfDictionary node, PdfString key)
    {
        PdfArray kids = PdfDocumentWriter2.Dereference(node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 10))) as PdfArray;
        PdfDictionary child = null;
        foreach (PdfObject item in kids)
        {
            child = PdfDocumentWriter2.Dereference(item) as PdfDictionary;
            if (this.IsInRange(child, key))
                break;
            // Reset after each miss so that scanning every kid without a match returns null, not
            // the last kid.
            child = null;
        }
        return child;
    }
    private bool IsInRange(PdfDictionary node, PdfString key)
    {
        PdfObject limitsObject = node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 19));
        PdfArray limits = limitsObject as PdfArray;
        bool flag = false;
        // A node whose limits entry is missing, not an array, or holds fewer than two items never
        // matches.
        if (limits != null && limits.Count() >= 2)
        {
            PdfString lower = limits.GetItem(0) as PdfString;
            PdfString upper = limits.GetItem(1) as PdfString;
            int lowerResult = PdfString.Compare(lower, key);
            int upperResult = PdfString.Compare(upper, key);
            // True when the key equals either bound or lies strictly between them; for example,
            // Compare(lower, key) negative and Compare(upper, key) positive both hold for a key
            // inside the range.
            if (lowerResult == 0 || upperResult == 0 || (lowerResult < 0 && upperResult > 0))
                flag = true;
        }
        return flag;
    }

    PdfObject IPdfWrapper.Element
    {
        get { return this.dictionary; }
    }

    internal void MergeFrom(AttachmentTree tree)
    {
        List<PdfObject> entries = tree.CollectEntries();
        // CollectEntries returns null when the other tree has no root, and AppendEntries then
        // returns without changes.
        this.AppendEntries(entries);
    }
    private void AppendEntries(List<PdfObject> entries)
    {
        // Nothing is created in this tree for a null or empty list.
        if (entries == null || entries.Count <= 0)
            return;
        PdfDictionary root = PdfDocumentWriter2.Dereference(this.dictionary.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 11))) as PdfDictionary;
        // With no root yet, an empty one is made holding a new empty array and stored by
        // reference, so the steps below always have a node to write to.
        if (root == null)
        {
            root = new PdfDictionary();
            root.SetItem(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 11), new PdfArray());
            this.dictionary.SetItem(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 11), new PdfReferenceWrapper((PdfObject)root));
        }
        string lastName = string.Empty;
        PdfDictionary target = null;
        // Appending directly to the root keeps its existing layout; the other branch reads the
        // last name from the current last kid and then adds a new empty leaf at the end of kids to
        // take the entries.
        if (root.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 11)))
        {
            target = root;
            lastName = this.GetLastName(target);
        }
        else if (root.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 11)))
        {
            PdfArray kids = PdfDocumentWriter2.Dereference(root.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 11))) as PdfArray;
            target = PdfDocumentWriter2.Dereference(kids.GetItem(kids.Count() - 1)) as PdfDictionary;
            lastName = this.GetLastName(target);
            target = new PdfDictionary();
            target.SetItem(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 11), new PdfArray());
            kids.Add(new PdfReferenceWrapper((PdfObject)target));
        }
        // Limits are written only when the target is a newly made child, never on the root itself.
        this.AddEntries(lastName, target, entries, !object.ReferenceEquals(target, root));
    }
    private string GetLastName(PdfDictionary node)
    {
        string str = string.Empty;
        // The upper bound, item 1 of the limits array, takes priority when present.
        PdfArray limits = PdfDocumentWriter2.Dereference(node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 0))) as PdfArray;
        PdfString lastName = null;
        if (limits != null)
            lastName = PdfDocumentWriter2.Dereference(limits.GetItem(1)) as PdfString;
        if (lastName != null)
        {
            str = lastName.Text;
        }
        else if (node.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 0)))
        {
            PdfArray names = PdfDocumentWriter2.Dereference(node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 0))) as PdfArray;
            // For a leaf array such as [k1, v1, k2, v2], Count is 4 and item 2 gives k2, the last
            // key; a leaf with fewer than two items yields the empty string.
            if (names.Count() > 1)
            {
                lastName = PdfDocumentWriter2.Dereference(names.GetItem(names.Count() - 2)) as PdfString;
                str = lastName.Text;
            }
        }
        return str;
    }
    private void AddEntries(string prefix, PdfDictionary node, List<PdfObject> entries, bool addLimits)
    {
        PdfArray namesArray = PdfDocumentWriter2.Dereference(node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 16))) as PdfArray;
        int count = entries.Count;
        int start = 0;
        // Items are appended in the order given, so the alternating key/value layout from
        // CollectNames is kept.
        for (int index = 0; index < count; ++index)
            namesArray.Add(entries[index]);
        if (!addLimits)
            return;
        // Both bounds share the prefix and the same format string; the lower one uses start, which
        // stays 0, and the upper one uses the number of items appended.
        PdfString upper = new PdfString(prefix + count.ToString(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 16)));
        PdfString lower = new PdfString(prefix + start.ToString(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 16)));
        PdfArray limits = new PdfArray();
        node.SetItem(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 16), limits);
        limits.Add(lower);
        limits.Add(upper);
    }
    private List<PdfObject> CollectEntries()
    {
        List<PdfObject> entries = null;
        PdfDictionary root = PdfDocumentWriter2.Dereference(this.dictionary.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 15))) as PdfDictionary;
        // Returns null, not an empty list, when this tree has no root dictionary.
        if (root != null && this.dictionary.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 15)))
        {
            entries = new List<PdfObject>();
            Stack<AttachmentTree.NodeCursor> cursors = new Stack<AttachmentTree.NodeCursor>();
            PdfDictionary node = root;
            // This first cursor has no kids array, so on the first pass node stays the root and
            // the root itself is examined as a single item.
            AttachmentTree.NodeCursor cursor = new AttachmentTree.NodeCursor(0, 1);
            while (true)
            {
                if (cursor.Index < cursor.Count)
                {
                    if (cursor.Kids != null)
                        node = PdfDocumentWriter2.Dereference(cursor.Kids.GetItem(cursor.Index)) as PdfDictionary;
                    if (node.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 15)))
                    {
                        // The parent cursor is saved so its position can resume once all kids of
                        // this node are done.
                        cursors.Push(cursor);
                        cursor = new AttachmentTree.NodeCursor(node);
                    }
                    else
                    {
                        if (node.ContainsKey(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 15)))
                            this.CollectNames(node, entries);
                        ++cursor.Index;
                    }
                }
                else
                {
                    if (cursors.Count <= 0)
                        break;
                    // When a child's kids are exhausted, the parent's cursor is restored and
                    // advanced past that child; an empty stack ends the walk.
                    cursor = cursors.Pop();
                    ++cursor.Index;
                }
            }
        }
        return entries;
    }
    private void CollectNames(PdfDictionary node, List<PdfObject> entries)
    {
        PdfArray namesArray = PdfDocumentWriter2.Dereference(node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 10))) as PdfArray;
        int index = 0;
        int count = namesArray.Count();
        while (index < count)
        {
            // Keys and values are copied as raw items without dereferencing, so references keep
            // pointing at the same objects.
            entries.Add(namesArray.GetItem(index));
            ++index;
        }
    }
    /// <summary>
    /// Position of the depth-first walk within one node's kids array; Kids stays null for the
    /// starting cursor.
    /// </summary>
    private class NodeCursor
    {
        public PdfDictionary Node;
        public int Index;
        public int Count;
        public PdfArray Kids;
        public NodeCursor(PdfDictionary node)
        {
            if (node == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 14));
            this.Node = node;
            this.Kids = PdfDocumentWriter2.Dereference(node.GetValue(PdfNamedAction.DecryptString("陀鷽檸䚈ဪᄺ悒㈘噀眂挄肦蝈跊趌傎逐赒䈔枖⊘诚飜", 14))) as PdfArray;
            // The dereferenced value must be an array; Count is taken once here, so kids added
            // later are not visited.
            this.Count = this.Kids.Count();
        }
        public NodeCursor(int index, int count)
        {
            this.Index = index;
            this.Count = count;
        }
    }
}
