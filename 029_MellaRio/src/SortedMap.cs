/*
 * Keeps key/value pairs ordered by an IComparer in a red-black tree built around one sentinel
 * header node. The header's parent link holds the root, and its left and right links hold the
 * smallest and largest nodes. Absent child links point back at the header, so loops stop on
 * IsHeader() rather than on null. Add walks down to a free slot and hands off to FixAfterInsert,
 * which links the node, updates the min/max links and rebalances; Remove unlinks a node, possibly
 * moving its in-order successor into its place, then rebalances. LowerBound drives every lookup,
 * and both rotations keep the header's root link current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.XLS.Net;

internal class SortedMap : IEnumerable
{
    /// <summary>
    /// Sentinel created in Initialize and kept for the map's lifetime; LowerBound and UpperBound
    /// also return it to mean "no such node".
    /// </summary>
    private TreeNode header;
    /// <summary>
    /// Raised by every Add, including one that repeats a key; lowered only when Remove actually
    /// finds and unlinks a node.
    /// </summary>
    private int count;
    /// <summary>
    /// Replaced by the constructor that takes a comparer; every ordering decision in the tree goes
    /// through this field.
    /// </summary>
    private IComparer comparer = Comparer<object>.Default;

    public TreeNode GetHeader()
    {
        return header;
    }

    public int GetCount()
    {
        return count;
    }

    /// <summary>
    /// Lookups and updates both go through LowerBound, so each costs one root-to-leaf walk plus one
    /// extra comparison.
    /// </summary>
    public object this[object key]
    {
        get
        {
            TreeNode node = LowerBound(key);
            // Returns null both for a missing key and for a key stored with a null value, so
            // callers that must tell these apart should use Contains.
            if (comparer.Compare(node.GetKey(), key) == 0)
            {
                return node.GetValue();
            }

            return null;
        }
        set
        {
            TreeNode node = LowerBound(key);
            // Updating in place here matters because Add on its own would insert a second node
            // with an equal key.
            if (!node.IsHeader() && comparer.Compare(node.GetKey(), key) == 0)
            {
                node.SetValue(value);
                return;
            }

            Add(key, value);
        }
    }

    public SortedMap()
    {
        Initialize();
    }

    public SortedMap(IComparer comparer)
    {
        if (comparer == null)
        {
            throw new ArgumentNullException();
        }
        Initialize();
        // Initialize runs before the comparer is stored, which is harmless because Initialize
        // never compares keys.
        this.comparer = comparer;
    }

    protected void Initialize()
    {
        // The header is black, so the insert fixup stops when it climbs to a node whose parent is
        // the header, and removal treats header leaves as black.
        header = new TreeNode(null, null, null, null, null, NodeColor.Black);
        header.SetHeader(true);
        header.SetRight(header);
        header.SetLeft(header);
        header.SetParent(header);
        count = 0;
    }

    public void Clear()
    {
        // Pointing all three header links back at itself is what empties the map; the old nodes
        // are no longer reachable from the header.
        ReleaseNodes(header.GetParent());
        header.SetRight(header);
        header.SetLeft(header);
        header.SetParent(header);
        count = 0;
    }

    public void Add(object key, object value)
    {
        // Walks from the root to the header slot where the key belongs, remembering the last real
        // node and which side of it to attach to.
        TreeNode node = header.GetParent();
        TreeNode parent = header;
        bool insertLeft = true;
        while (!node.IsHeader())
        {
            parent = node;
            // Equal keys compare as not less, so they go right; Add therefore keeps duplicates,
            // and the new one sorts after existing equal keys.
            insertLeft = comparer.Compare(key, node.GetKey()) < 0;
            node = insertLeft ? node.GetLeft() : node.GetRight();
        }

        FixAfterInsert(insertLeft, parent, key, value);
    }

    public bool Contains(object key)
    {
        TreeNode node = LowerBound(key);
        // LowerBound returns the header when every key is smaller, so that case is answered
        // without comparing against the sentinel.
        if (node != header)
        {
            return comparer.Compare(node.GetKey(), key) == 0;
        }

        return false;
    }

    public void Remove(object key)
    {
        TreeNode child = null;
        TreeNode childParent = null;
        TreeNode node = LowerBound(key);
        // LowerBound finds the first node whose key is not less than the key, so with duplicates
        // only the leftmost equal node is removed.
        if (node.IsHeader() || comparer.Compare(node.GetKey(), key) != 0)
        {
            return;
        }

        // The node that physically leaves its position: the target itself when it has at most one
        // child, otherwise its successor.
        TreeNode replacement = node;
        if (replacement.GetLeft().IsHeader())
        {
            child = replacement.GetRight();
        }
        else if (replacement.GetRight().IsHeader())
        {
            child = replacement.GetLeft();
        }
        else
        {
            // With two children the successor is the minimum of the right subtree, so it has no
            // left child and its right child takes its old place.
            replacement = Successor(node);
            child = replacement.GetRight();
        }

        if (replacement != node)
        {
            node.GetLeft().SetParent(replacement);
            replacement.SetLeft(node.GetLeft());
            // When the successor is the target's direct right child, its right subtree stays
            // attached and it becomes the rebalancing parent itself.
            if (replacement != node.GetRight())
            {
                childParent = replacement.GetParent();
                // The header's parent link stores the root, so it must not be overwritten when the
                // child slot is empty.
                if (!child.IsHeader())
                {
                    child.SetParent(childParent);
                }

                // The successor was the leftmost node of its subtree, so its right child refills
                // its parent's left slot.
                childParent.SetLeft(child);
                replacement.SetRight(node.GetRight());
                node.GetRight().SetParent(replacement);
            }
            else
            {
                childParent = replacement;
            }

            // The header's parent link stores the root, so replacing the root must update the
            // header instead of a real parent.
            if (header.GetParent() == node)
            {
                header.SetParent(replacement);
            }
            else if (node.GetParent().GetLeft() == node)
            {
                node.GetParent().SetLeft(replacement);
            }
            else
            {
                node.GetParent().SetRight(replacement);
            }

            replacement.SetParent(node.GetParent());
            // After the swap, node carries the colour of the position that was emptied, which the
            // later black check relies on.
            NodeColor color = node.GetColor();
            node.SetColor(replacement.GetColor());
            replacement.SetColor(color);
        }
        else
        {
            childParent = node.GetParent();
            if (!child.IsHeader())
            {
                child.SetParent(childParent);
            }

            if (header.GetParent() == node)
            {
                header.SetParent(child);
            }
            else if (childParent.GetLeft() == node)
            {
                childParent.SetLeft(child);
            }
            else
            {
                childParent.SetRight(child);
            }

            // If the minimum was removed, it had no left child; e.g. removing 10 from 10,20,30
            // makes its parent 20 the new minimum when 10 had no right child.
            if (header.GetLeft() == node)
            {
                header.SetLeft(child.IsHeader() ? childParent : Minimum(child));
            }

            if (header.GetRight() == node)
            {
                header.SetRight(child.IsHeader() ? childParent : Maximum(child));
            }
        }

        // Only removing a black node shortens one path's black count; removing a red node leaves
        // the tree valid.
        if (node.GetColor() == NodeColor.Black)
        {
            // The child slot carries an extra black; the loop pushes it upward until it reaches a
            // red node, which absorbs it, or the root.
            while (child != header.GetParent() && child.GetColor() == NodeColor.Black)
            {
                if (child == childParent.GetLeft())
                {
                    TreeNode sibling = childParent.GetRight();
                    // A red sibling is rotated above the parent so the new sibling is black and
                    // the cases below apply.
                    if (sibling.GetColor() == NodeColor.Red)
                    {
                        sibling.SetColor(NodeColor.Black);
                        childParent.SetColor(NodeColor.Red);
                        RotateLeft(childParent);
                        sibling = childParent.GetRight();
                    }

                    // With no real sibling there is nothing to recolour, so the extra black moves
                    // up to the parent.
                    if (sibling.IsHeader())
                    {
                        child = childParent;
                    }
                    else if (sibling.GetLeft().GetColor() == NodeColor.Black && sibling.GetRight().GetColor() == NodeColor.Black)
                    {
                        sibling.SetColor(NodeColor.Red);
                        child = childParent;
                    }
                    else
                    {
                        // The sibling's far child must be red for the final rotation, so a red
                        // near child is first rotated outward.
                        if (sibling.GetRight().GetColor() == NodeColor.Black)
                        {
                            sibling.GetLeft().SetColor(NodeColor.Black);
                            sibling.SetColor(NodeColor.Red);
                            RotateRight(sibling);
                            sibling = childParent.GetRight();
                        }

                        // The final rotation moves the extra black into the parent's place and
                        // restores every path's count, so the loop ends.
                        sibling.SetColor(childParent.GetColor());
                        childParent.SetColor(NodeColor.Black);
                        sibling.GetRight().SetColor(NodeColor.Black);
                        RotateLeft(childParent);
                        break;
                    }
                }
                else
                {
                    TreeNode sibling = childParent.GetLeft();
                    if (sibling.GetColor() == NodeColor.Red)
                    {
                        sibling.SetColor(NodeColor.Black);
                        childParent.SetColor(NodeColor.Red);
                        RotateRight(childParent);
                        sibling = childParent.GetLeft();
                    }

                    if (sibling.IsHeader())
                    {
                        child = childParent;
                    }
                    else if (sibling.GetRight().GetColor() == NodeColor.Black && sibling.GetLeft().GetColor() == NodeColor.Black)
                    {
                        sibling.SetColor(NodeColor.Red);
                        child = childParent;
                    }
                    else
                    {
                        if (sibling.GetLeft().GetColor() == NodeColor.Black)
                        {
                            sibling.GetRight().SetColor(NodeColor.Black);
                            sibling.SetColor(NodeColor.Red);
                            RotateLeft(sibling);
                            sibling = childParent.GetLeft();
                        }

                        sibling.SetColor(childParent.GetColor());
                        childParent.SetColor(NodeColor.Black);
                        sibling.GetLeft().SetColor(NodeColor.Black);
                        RotateRight(childParent);
                        break;
                    }
                }

                // Re-derives the parent after the extra black has moved up to child.
                childParent = child.GetParent();
            }

            // Making the last node reached black absorbs any leftover extra black and keeps the
            // root black.
            child.SetColor(NodeColor.Black);
        }

        // Count is decremented only after a node has been unlinked; the guard keeps it from
        // dropping below zero.
        if (count > 0)
        {
            count--;
        }
    }

    /// <summary>
    /// Follows left links until the next one is the header; the argument must be a real node.
    /// </summary>
    public static TreeNode Minimum(TreeNode node)
    {
        while (!node.GetLeft().IsHeader())
        {
            node = node.GetLeft();
        }

        return node;
    }

    public static TreeNode Maximum(TreeNode node)
    {
        while (!node.GetRight().IsHeader())
        {
            node = node.GetRight();
        }

        return node;
    }

    /// <summary>
    /// Steps to the next key in order; the header maps to itself, so stepping past the end stays at
    /// the end.
    /// </summary>
    public static TreeNode Successor(TreeNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException();
        }

        if (node.IsHeader())
        {
            return node;
        }

        if (!node.GetRight().IsHeader())
        {
            return Minimum(node.GetRight());
        }

        TreeNode parent;
        // Climbs while coming up from a right child; the first ancestor reached from its left side
        // is next, and passing the root yields the header.
        while (!(parent = node.GetParent()).IsHeader() && node == parent.GetRight())
        {
            node = parent;
        }

        return parent;
    }

    /// <summary>
    /// Steps to the previous key in order; from the header it returns the largest node, so stepping
    /// back from the end reaches the last key.
    /// </summary>
    public static TreeNode Predecessor(TreeNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException();
        }

        if (node.IsHeader())
        {
            return node.GetRight();
        }

        if (!node.GetLeft().IsHeader())
        {
            return Maximum(node.GetLeft());
        }

        TreeNode parent;
        while (!(parent = node.GetParent()).IsHeader() && node == parent.GetLeft())
        {
            node = parent;
        }

        if (parent.IsHeader())
        {
            return node;
        }

        return parent;
    }

    /// <summary>
    /// Returns the first node whose key is not less than key. Example: with keys 10,20,30, key 15
    /// gives 20, key 20 gives 20, and key 35 gives the header.
    /// </summary>
    protected TreeNode LowerBound(object key)
    {
        TreeNode node = header.GetParent();
        TreeNode result = header;
        while (!node.IsHeader())
        {
            if (comparer.Compare(node.GetKey(), key) >= 0)
            {
                result = node;
                node = node.GetLeft();
            }
            else
            {
                node = node.GetRight();
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first node whose key is strictly greater than key. Example: with keys 10,20,30,
    /// key 20 gives 30 and key 30 gives the header.
    /// </summary>
    protected TreeNode UpperBound(object key)
    {
        TreeNode node = header.GetParent();
        TreeNode result = header;
        while (!node.IsHeader())
        {
            if (comparer.Compare(key, node.GetKey()) >= 0)
            {
                node = node.GetRight();
            }
            else
            {
                result = node;
                node = node.GetLeft();
            }
        }

        return result;
    }

    /// <summary>
    /// Lifts the right child above node while keeping in-order order, so the header's min/max links
    /// stay valid and only the root link may change.
    /// </summary>
    protected void RotateLeft(TreeNode node)
    {
        TreeNode pivot = node.GetRight();
        node.SetRight(pivot.GetLeft());
        if (!pivot.GetLeft().IsHeader())
        {
            pivot.GetLeft().SetParent(node);
        }

        // When node is the root, this hands the pivot the header as its parent, matching how the
        // root is linked.
        pivot.SetParent(node.GetParent());
        if (node == header.GetParent())
        {
            header.SetParent(pivot);
        }
        else if (node == node.GetParent().GetLeft())
        {
            node.GetParent().SetLeft(pivot);
        }
        else
        {
            node.GetParent().SetRight(pivot);
        }

        pivot.SetLeft(node);
        node.SetParent(pivot);
    }

    protected void RotateRight(TreeNode node)
    {
        TreeNode pivot = node.GetLeft();
        node.SetLeft(pivot.GetRight());
        if (!pivot.GetRight().IsHeader())
        {
            pivot.GetRight().SetParent(node);
        }

        pivot.SetParent(node.GetParent());
        if (node == header.GetParent())
        {
            header.SetParent(pivot);
        }
        else if (node == node.GetParent().GetRight())
        {
            node.GetParent().SetRight(pivot);
        }
        else
        {
            node.GetParent().SetLeft(pivot);
        }

        pivot.SetRight(node);
        node.SetParent(pivot);
    }

    protected void ReleaseNodes(TreeNode node)
    {
        while (!node.IsHeader())
        {
            ReleaseNodes(node.GetRight());
            node = node.GetLeft();
        }
    }

    /// <summary>
    /// Creates the node, links it under parent on the chosen side, then restores the red-black
    /// rules; callers must pass the slot found by a descent from the root.
    /// </summary>
    protected void FixAfterInsert(bool insertLeft, TreeNode parent, object key, object value)
    {
        TreeNode newNode = new TreeNode(header, parent, header, key, value);
        count++;
        // The first node becomes the root, the minimum and the maximum at once.
        if (parent == header)
        {
            header.SetRight(newNode);
            header.SetLeft(newNode);
            header.SetParent(newNode);
        }
        else if (insertLeft)
        {
            parent.SetLeft(newNode);
            // Going left of the current minimum makes the new node the minimum; e.g. adding 5
            // under 10 when 10 is smallest.
            if (parent == header.GetLeft())
            {
                header.SetLeft(newNode);
            }
        }
        else
        {
            parent.SetRight(newNode);
            if (parent == header.GetRight())
            {
                header.SetRight(newNode);
            }
        }

        TreeNode node = newNode;
        // Runs only while a red node has a red parent; since the root is black, a red parent
        // always has a real grandparent.
        while (node.GetParent().GetColor() == NodeColor.Red)
        {
            if (node.GetParent() == node.GetParent().GetParent().GetLeft())
            {
                TreeNode uncle = node.GetParent().GetParent().GetRight();
                // A red uncle lets the fix be pure recolouring, pushing the problem two levels up.
                if (uncle.GetColor() == NodeColor.Red)
                {
                    node.GetParent().SetColor(NodeColor.Black);
                    uncle.SetColor(NodeColor.Black);
                    node.GetParent().GetParent().SetColor(NodeColor.Red);
                    node = node.GetParent().GetParent();
                }
                else
                {
                    // An inner grandchild is first rotated to the outer side so a single rotation
                    // at the grandparent finishes the fix.
                    if (node == node.GetParent().GetRight())
                    {
                        node = node.GetParent();
                        RotateLeft(node);
                    }

                    node.GetParent().SetColor(NodeColor.Black);
                    node.GetParent().GetParent().SetColor(NodeColor.Red);
                    RotateRight(node.GetParent().GetParent());
                }
            }
            else
            {
                TreeNode uncle = node.GetParent().GetParent().GetLeft();
                if (uncle.GetColor() == NodeColor.Red)
                {
                    node.GetParent().SetColor(NodeColor.Black);
                    uncle.SetColor(NodeColor.Black);
                    node.GetParent().GetParent().SetColor(NodeColor.Red);
                    node = node.GetParent().GetParent();
                }
                else
                {
                    if (node == node.GetParent().GetLeft())
                    {
                        node = node.GetParent();
                        RotateRight(node);
                    }

                    node.GetParent().SetColor(NodeColor.Black);
                    node.GetParent().GetParent().SetColor(NodeColor.Red);
                    RotateLeft(node.GetParent().GetParent());
                }
            }
        }

        // Recolouring can turn the root red, and the root must end up black.
        header.GetParent().SetColor(NodeColor.Black);
    }

    public IEnumerator GetEnumerator()
    {
        // The enumerator is handed the smallest node, or the header itself when the map is empty.
        return new TreeNodeEnumerator(header.GetLeft());
    }

    internal delegate void NodeAction(TreeNode node);

    internal void ForEachNode(NodeAction action)
    {
        ForEachNode(header.GetParent(), action);
    }

    /// <summary>
    /// Visits each node before its left and then its right subtree, which is pre-order, not sorted
    /// order.
    /// </summary>
    private void ForEachNode(TreeNode node, NodeAction action)
    {
        if (node == null || node.IsHeader())
        {
            return;
        }

        action(node);
        ForEachNode(node.GetLeft(), action);
        ForEachNode(node.GetRight(), action);
    }
}
