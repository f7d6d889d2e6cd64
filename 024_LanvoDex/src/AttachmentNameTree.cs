/*
 * Wraps a dictionary whose Names entry holds the root of a name tree of attachments, and supports
 * lookup, flattening and merging over that tree. FindValue descends through Kids arrays, choosing
 * a child whose Limits bracket the key, until it reaches a node with a Names array, where
 * FindInLeaf binary-searches the key/value pairs. MergeFrom flattens another tree with
 * CollectItems, an iterative depth-first walk driven by a stack of NodeCursor frames. AppendItems
 * then adds those entries to this tree's root leaf or to a new last child. Both walks keep a
 * visited list, so a node reached twice stops or is skipped instead of looping.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Attachments;

internal class AttachmentNameTree : DestinationObject
{
    /// <summary>
    /// Set only through SetAttachments, so Attachments() returns null until that setter has run.
    /// </summary>
    private PdfAttachmentCollection attachments;

    /// <summary>
    /// Returned itself by State(); the dictionary constructor replaces this default with the
    /// caller's object, so changes made here show through the caller's dictionary.
    /// </summary>
    private PdfDictionary dictionary = new PdfDictionary();

    [System.Runtime.CompilerServices.SpecialName]
    public PdfAttachmentCollection Attachments()
    {
        return attachments;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAttachments(PdfAttachmentCollection value)
    {
        // A null collection is refused; passing the instance already held returns early without
        // rewriting the Names entry.
        if (value == null)
            throw new System.ArgumentNullException("Names");
        if (attachments == value)
            return;
        attachments = value;
        dictionary.SetValue("Names", new PdfReference(attachments));
    }

    public AttachmentNameTree()
    {
    }

    public AttachmentNameTree(PdfDictionary names)
    {
        if (names != null)
        {
            dictionary = names;
            return;
        }
        throw new System.ArgumentNullException("Names");
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PdfDictionary ResolveRoot()
    {
        // A null entry casts to null, but a resolved value of another type throws
        // InvalidCastException.
        return (PdfDictionary)ObjectResolver.aibr((PdfObject2)dictionary.kjc("Names"));
    }

    /// <summary>
    /// Returns the value stored under name, or null when the walk ends at a node with neither Kids
    /// nor Names, at a null child, or at a node already seen. Kids is tested before Names, so a
    /// node with both is treated as intermediate.
    /// </summary>
    internal PdfObject2 FindValue(PdfDictionary root, PdfString name)
    {
        bool done = false;
        PdfObject2 obj = null;
        List<PdfDictionary> visited = new List<PdfDictionary>();
        while (!done && root != null)
        {
            if (ContainsNode(visited, root))
                break;
            visited.Add(root);
            if ((root.HasKey("Kids")))
                root = FindChild(root, name);
            else if ((root.HasKey("Names")))
            {
                obj = FindInLeaf(root, name);
                break;
            }
            else
            {
                break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Compares by reference, so two equal but distinct dictionaries count as different nodes.
    /// </summary>
    private static bool ContainsNode(List<PdfDictionary> nodes, PdfDictionary node)
    {
        foreach (PdfDictionary item in nodes)
        {
            if (object.ReferenceEquals(item, node))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Names alternates key and value, so pair n has its key at 2n and its value at 2n+1; the
    /// search runs over pair indices and expects keys sorted in mqt order. For a six-element array,
    /// m starts at 2 and the first probe is pair 1, whose key is element 2.
    /// </summary>
    private PdfObject2 FindInLeaf(PdfDictionary origNode, PdfString name)
    {
        PdfArray names = ObjectResolver.aibr(origNode.kjc("Names")) as PdfArray;
        int result;
        int l = 0, m = names.GetCount() / 2 - 1;
        int n = 0;

        bool done = false;

        while (l <= m)
        {
            n = ((l + m) / 2);
            // A positive result means name sorts after the probed key, so the lower bound moves
            // past it.
            result = PdfString.mqt(name, ObjectResolver.aibr(names.apov(n << 1)) as PdfString);
            if (result == 0)
            {
                done = true;
                break;
            }
            else if (result > 0)
                l = n + 1;
            else
                m = n - 1;
        }
        // Only an exact key match yields a value.
        PdfObject2 obj = null;
        if (done)
            obj = ObjectResolver.aibr(names.apov((n << 1) + 1));
        return obj;
    }

    /// <summary>
    /// Returns the first kid whose Limits contain name; if none does, resultNode is left at the
    /// last kid, so the descent continues there and finds no match. An empty Kids array yields
    /// null, which ends FindValue.
    /// </summary>
    private PdfDictionary FindChild(PdfDictionary origNode, PdfString name)
    {
        PdfArray array = (PdfArray)((PdfObject2)ObjectResolver.aibr(origNode.kjc("Kids")));

        PdfDictionary resultNode = null;

        foreach (PdfObject2 obj in array)
        {
            resultNode = (PdfDictionary)ObjectResolver.aibr(obj);
            if (IsInLimits(resultNode, name))
                break;
        }

        return resultNode;
    }

    /// <summary>
    /// Matches when name equals either entry of Limits, or when the first entry sorts before name
    /// and the second after it. A node without a Limits array of at least two entries never
    /// matches.
    /// </summary>
    private bool IsInLimits(PdfDictionary node, PdfString name)
    {
        bool ret = false;

        PdfObject2 primitive = node.kjc("Limits");
        PdfArray limitsArray = primitive as PdfArray;
        if ((limitsArray != null) && (limitsArray.GetCount() >= 2))
        {
            primitive = limitsArray.apov(0);
            PdfString lUpLimit = primitive as PdfString;
            primitive = limitsArray.apov(1);
            PdfString lDownLimit = primitive as PdfString;
            int upResult = PdfString.mqt(lUpLimit, name);
            int downResult = PdfString.mqt(lDownLimit, name);
            if ((upResult == 0) || (downResult == 0) || ((upResult < 0) && (downResult > 0)))
                ret = true;
        }
        return ret;
    }

    [System.Runtime.CompilerServices.SpecialName]
    PdfObject2 DestinationObject.State()
    {
        return dictionary;
    }

    /// <summary>
    /// A source tree with no root dictionary yields null, and AppendItems then does nothing; the
    /// source tree is only read.
    /// </summary>
    internal void MergeFrom(AttachmentNameTree namesDescendant)
    {
        List<PdfObject2> existingItems = namesDescendant.CollectItems();
        AppendItems(existingItems);
    }

    private void AppendItems(List<PdfObject2> existingItems)
    {
        PdfDictionary root = null;
        string state = null;
        PdfDictionary parent = null;

        if (existingItems != null)
        {
            if ((existingItems.Count > 0))
            {
                root = ObjectResolver.aibr(dictionary.kjc("Names")) as PdfDictionary;
                // With no root yet, a fresh one with an empty Names array is created and linked
                // in, so the first merge builds a single-leaf tree.
                if (root == null)
                {
                    root = new PdfDictionary();
                    root.kjb("Names", new PdfArray());
                    dictionary.kjb("Names", new PdfReference(root));
                }

                state = string.Empty;
                parent = null;

                // A leaf root takes the items directly; under a Kids root, the last kid supplies
                // the state string and a new empty leaf is appended to receive the items.
                if (root.HasKey("Names"))
                {
                    parent = root;
                    state = GetLastState(parent);
                }
                else if (root.HasKey("Kids"))
                {
                    PdfArray kids = ObjectResolver.aibr(root.kjc("Kids")) as PdfArray;

                    //get last node
                    parent = ObjectResolver.aibr(kids.apov(kids.GetCount() - 1)) as PdfDictionary;
                    state = GetLastState(parent);

                    //add new node
                    parent = new PdfDictionary();
                    parent.kjb("Names", new PdfArray());
                    kids.Add(new PdfReference(parent));
                }

                // isChild is true only for the newly added kid, so only that node gets a Limits
                // array.
                FillNode(state, parent, existingItems, parent != root);
            }
        }
    }

    /// <summary>
    /// Returns the key of the final pair, which sits at count-2 of a Names array with at least two
    /// elements. For a node with Kids, element 1 of Kids is tried first if it resolves to a string.
    /// Otherwise returns an empty string.
    /// </summary>
    private string GetLastState(PdfDictionary obj)
    {
        PdfArray onlyChildren = null;
        PdfString name = null;
        onlyChildren = ObjectResolver.aibr(obj.kjc("Kids")) as PdfArray;
        if (onlyChildren != null)
            name = ObjectResolver.aibr(onlyChildren.apov(1)) as PdfString;
        if (name != null)
            return name.mqn();

        if ((obj.HasKey("Names")))
        {
            PdfArray namesArray = ObjectResolver.aibr(obj.kjc("Names")) as PdfArray;
            if (namesArray.GetCount() > 1)
            {
                name = ObjectResolver.aibr(namesArray.apov(namesArray.GetCount() - 2)) as PdfString;
                return name.mqn();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Items are appended in their given order, with no sorting or duplicate check. Limits receives
    /// prevState+"0" first and prevState+count second, so state "a" with 4 items gives "a0" and
    /// "a4".
    /// </summary>
    private void FillNode(string prevState, PdfDictionary node, List<PdfObject2> list, bool isChild)
    {
        PdfArray namesArray = ObjectResolver.aibr(node.kjc("Names")) as PdfArray;
        int lim = list.Count;
        int end = 0;
        int k = 0;

        while (k < lim)
        {
            namesArray.Add(list[k]);
            k++;
        }

        if (isChild)
        {
            PdfString downLimit = new PdfString(prevState + lim.ToString());
            PdfString upperLimit = new PdfString(prevState + end.ToString());
            PdfArray limitsArray = new PdfArray();
            node.kjb("Limits", limitsArray);
            limitsArray.Add(upperLimit);
            limitsArray.Add(downLimit);
        }
    }

    /// <summary>
    /// The starting cursor (0, 1) has no children array, so its single step visits the root itself;
    /// walker holds the parent cursors to resume.
    /// </summary>
    private List<PdfObject2> CollectItems()
    {
        PdfDictionary root = ObjectResolver.aibr(dictionary.kjc("Names")) as PdfDictionary;
        List<PdfObject2> existingItems = null;
        Stack<AttachmentNameTree.NodeCursor> walker = null;

        if (root != null && dictionary.HasKey("Names"))
        {
            existingItems = new List<PdfObject2>();
            walker = new Stack<AttachmentNameTree.NodeCursor>();

            PdfDictionary node = root;
            AttachmentNameTree.NodeCursor pos = new AttachmentNameTree.NodeCursor(0, 1);
            List<PdfDictionary> visited = new List<PdfDictionary>();

            while (true)
            {
                if (pos.index < pos.count)
                {
                    if (pos.children != null)
                        node = ObjectResolver.aibr(pos.children.apov(pos.index)) as PdfDictionary;

                    // A node already collected is passed over, so shared or cyclic kids contribute
                    // once.
                    if (node != null && ContainsNode(visited, node))
                    {
                        pos.index++;
                        continue;
                    }
                    visited.Add(node);

                    // The current frame is saved and a cursor over this node's kids replaces it;
                    // its index is advanced only when it is popped.
                    if (node.HasKey("Kids"))
                    {
                        walker.Push(pos);
                        pos = new NodeCursor(node);
                        continue;
                    }

                    if (node.HasKey("Names"))
                        CollectLeaf(node, existingItems);
                    pos.index++;
                }
                else if (walker.Count > 0)
                {
                    // Back in the parent frame, the index moves past the child just finished.
                    pos = walker.Pop();
                    pos.index++;
                }
                else
                    break;
            }
        }
        return existingItems;
    }

    /// <summary>
    /// Copies every element unresolved, keys and values alike, so the list keeps the alternating
    /// key, value layout.
    /// </summary>
    private void CollectLeaf(PdfDictionary obj, List<PdfObject2> existingItems)
    {
        PdfObject2 primitive = obj.kjc("Names");
        PdfArray array = ObjectResolver.aibr(primitive) as PdfArray;
        int j = 0, k = array.GetCount();
        while (j < k)
        {
            existingItems.Add(array.apov(j));
            j++;
        }
    }

    /// <summary>
    /// One frame of the walk: index is the next kid to visit, count its bound, and children the
    /// Kids array, null only in the starting frame.
    /// </summary>
    private class NodeCursor
    {
        public PdfDictionary node;
        public int index;
        public int count;
        public PdfArray children;

        public NodeCursor(PdfDictionary node)
        {
            if (node != null)
            {
                this.node = node;
                PdfObject2 primitive = node.kjc("Kids");
                children = ObjectResolver.aibr(primitive) as PdfArray;
                count = children.GetCount();
                return;
            }
            throw new System.ArgumentNullException("Kids");
        }

        public NodeCursor(int a, int b)
        {
            index = a;
            count = b;
        }
    }
}
