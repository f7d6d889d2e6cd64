using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc.Net;
using WelriTec.Collections;

/// <summary>
/// Red-black tree keyed by arbitrary objects.
/// A single sentinel node serves as every leaf; its Parent is the root,
/// its Left the smallest node and its Right the largest node.
/// </summary>
internal class RedBlackTree : IEnumerable
{
    internal delegate void NodeVisitor(RecordReader2 node);

    #region SortedList Members

    public RecordReader2 Root
    {
        get { return _sentinel; }
    }

    /// <summary>
    /// Returns number of elements stored in the tree
    /// </summary>
    public int Count
    {
        get { return _count; }
    }

    /// <summary>
    /// Gets the value associated with the given key, or adds / updates it.
    /// </summary>
    /// <returns></returns>
    public object this[object key]
    {
        get
        {
            RecordReader2 node = FindLowerBound(key);
            if (Comparer.Compare(node.Key, key) == 0)
                return node.Value;
            return null;
        }
        set
        {
            RecordReader2 node = FindLowerBound(key);
            if (!node.IsLeaf && Comparer.Compare(node.Key, key) == 0)
                node.Value = value;
            else
                Insert(key, value);
        }
    }

    #endregion

    #region Instance Variables

    /// <summary>
    /// Sentinel node: shared leaf of the tree, linking to the root, the first and the last node.
    /// </summary>
    private RecordReader2 _sentinel;

    // keep track of the number of entries in the tree
    private int _count;

    private IComparer Comparer = Comparer<object>.Default;

    #endregion

    #region Constructors

    /// <summary>
    /// Instantiate a new RedBlackTree
    /// </summary>
    public RedBlackTree()
    {
        InitializeSentinel();
    }

    public RedBlackTree(IComparer comparer)
    {
        if (comparer == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("乥䕦\u55e8暪桬畮\ue8b0灲啲嵴慶坸场噼卾\u33d0奢堲塴奶㋸呺堼", 7));
        }
        InitializeSentinel();
        Comparer = comparer;
    }

    protected void InitializeSentinel()
    {
        _sentinel = new RecordReader2(null, null, null, null, null, NodeColor.Black);
        _sentinel.IsLeaf = true;
        _sentinel.Parent = _sentinel.Left = _sentinel.Right = _sentinel;
        _count = 0;
    }

    /// <summary>
    /// Walks the tree structures and resets the sentinel links.
    /// </summary>
    public void Clear()
    {
        DeleteSubtree(_sentinel.Parent);

        _sentinel.Parent = _sentinel.Left = _sentinel.Right = _sentinel;
        _count = 0;
    }

    #endregion

    #region Insertion Logic

    /// <summary>
    /// Works down the tree to a place where the child is the sentinel, then inserts and rebalances.
    /// </summary>
    public void Insert(object key, object value)
    {
        RecordReader2 current, parent;
        bool left;

        current = _sentinel.Parent;
        parent = _sentinel;
        left = true;
        while (!current.IsLeaf)
        {
            parent = current;
            left = Comparer.Compare(key, current.Key) < 0;
            current = left ? current.Left : current.Right;
        }

        RebalanceAfterInsert(left, parent, key, value);
    }

    public bool ContainsKey(object key)
    {
        RecordReader2 node = FindLowerBound(key);
        if (node != _sentinel)
            return Comparer.Compare(node.Key, key) == 0;
        return false;
    }

    /// <summary>
    /// Remove a node and restore the red-black invariants.
    /// </summary>
    /// <param name="key"></param>
    public void Remove(object key)
    {
        RecordReader2 found, replacement, x, xParent, w;

        found = FindLowerBound(key);
        if (found.IsLeaf || Comparer.Compare(found.Key, key) != 0)
            return;

        // an internal node is replaced by its logical successor
        replacement = found;
        if (replacement.Left.IsLeaf)
            x = replacement.Right;
        else if (replacement.Right.IsLeaf)
            x = replacement.Left;
        else
        {
            replacement = FindSuccessor(found);
            x = replacement.Right;
        }

        if (replacement != found)
        {
            found.Left.Parent = replacement;
            replacement.Left = found.Left;
            if (replacement != found.Right)
            {
                xParent = replacement.Parent;
                if (!x.IsLeaf)
                    x.Parent = xParent;
                xParent.Left = x;
                replacement.Right = found.Right;
                found.Right.Parent = replacement;
            }
            else
                xParent = replacement;

            if (_sentinel.Parent == found)
                _sentinel.Parent = replacement;
            else if (found.Parent.Left == found)
                found.Parent.Left = replacement;
            else
                found.Parent.Right = replacement;

            replacement.Parent = found.Parent;
            NodeColor color = found.Color;
            found.Color = replacement.Color;
            replacement.Color = color;
        }
        else
        {
            xParent = found.Parent;
            if (!x.IsLeaf)
                x.Parent = xParent;

            if (_sentinel.Parent == found)
                _sentinel.Parent = x;
            else if (xParent.Left == found)
                xParent.Left = x;
            else
                xParent.Right = x;

            if (_sentinel.Left == found)
                _sentinel.Left = x.IsLeaf ? xParent : FindFirst(x);
            if (_sentinel.Right == found)
                _sentinel.Right = x.IsLeaf ? xParent : FindLast(x);
        }

        // traverse up and fix our tree
        if (found.Color == NodeColor.Black)
        {
            while (x != _sentinel.Parent && x.Color == NodeColor.Black)
            {
                if (x == xParent.Left)
                {
                    w = xParent.Right;
                    if (w.Color == NodeColor.Red)
                    {
                        // case 1
                        w.Color = NodeColor.Black;
                        xParent.Color = NodeColor.Red;
                        RotateLeft(xParent);
                        w = xParent.Right;
                    }

                    if (w.IsLeaf)
                    {
                        x = xParent;
                    }
                    else if (w.Left.Color == NodeColor.Black && w.Right.Color == NodeColor.Black)
                    {
                        // case 2
                        w.Color = NodeColor.Red;
                        x = xParent;
                    }
                    else
                    {
                        // case 3
                        if (w.Right.Color == NodeColor.Black)
                        {
                            w.Left.Color = NodeColor.Black;
                            w.Color = NodeColor.Red;
                            RotateRight(w);
                            w = xParent.Right;
                        }

                        // case 4
                        w.Color = xParent.Color;
                        xParent.Color = NodeColor.Black;
                        w.Right.Color = NodeColor.Black;
                        RotateLeft(xParent);
                        break;
                    }
                }
                else
                {
                    w = xParent.Left;
                    if (w.Color == NodeColor.Red)
                    {
                        // case 1
                        w.Color = NodeColor.Black;
                        xParent.Color = NodeColor.Red;
                        RotateRight(xParent);
                        w = xParent.Left;
                    }

                    if (w.IsLeaf)
                    {
                        x = xParent;
                    }
                    else if (w.Right.Color == NodeColor.Black && w.Left.Color == NodeColor.Black)
                    {
                        // case 2
                        w.Color = NodeColor.Red;
                        x = xParent;
                    }
                    else
                    {
                        // case 3
                        if (w.Left.Color == NodeColor.Black)
                        {
                            w.Right.Color = NodeColor.Black;
                            w.Color = NodeColor.Red;
                            RotateLeft(w);
                            w = xParent.Left;
                        }

                        // case 4
                        w.Color = xParent.Color;
                        xParent.Color = NodeColor.Black;
                        w.Left.Color = NodeColor.Black;
                        RotateRight(xParent);
                        break;
                    }
                }

                xParent = x.Parent;
            }

            x.Color = NodeColor.Black;
        }

        if (_count > 0)
            _count--;
    }

    /// <summary>
    /// fetches the minimum node in the tree
    /// </summary>
    /// <returns></returns>
    private RecordReader2 Min()
    {
        return _sentinel.Left;
    }

    #endregion

    #region Find Code

    /// <summary>
    /// Returns the leftmost node of the given subtree.
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public static RecordReader2 FindFirst(RecordReader2 node)
    {
        while (node.Left.IsLeaf == false)
            node = node.Left;
        return node;
    }

    /// <summary>
    /// Returns the rightmost node of the given subtree.
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public static RecordReader2 FindLast(RecordReader2 node)
    {
        while (node.Right.IsLeaf == false)
            node = node.Right;

        return node;
    }

    /// <summary>
    /// Compute the successor to this node, which in a binary search ordering is the next value up in the list.
    /// Returns the sentinel if there is none.
    /// </summary>
    /// <returns></returns>
    public static RecordReader2 FindSuccessor(RecordReader2 node)
    {
        if (node == null)
            throw new ArgumentNullException(ColumnCollection.b("嵗噚噴堶坸堺地堼奾\u2cc0噂嵄噆堈坊塌", 9));

        if (node.IsLeaf)
            return node;

        if (node.Right.IsLeaf == false)
            return FindFirst(node.Right);

        RecordReader2 parent;
        while (!(parent = node.Parent).IsLeaf && node == parent.Right)
            node = parent;

        return parent;
    }

    /// <summary>
    /// Compute the previous node in the ordering. For the sentinel this is the last node;
    /// returns the sentinel if there is none.
    /// </summary>
    /// <returns></returns>
    public static RecordReader2 FindPredecessor(RecordReader2 node)
    {
        if (node == null)
            throw new ArgumentNullException(ColumnCollection.b("坔塖堘塚堜堞压呠圢呤咦娨圪堮咰坲垴媶吸基呼垾埀咂", 16));

        if (node.IsLeaf)
            return node.Right;

        if (node.Left.IsLeaf == false)
            return FindLast(node.Left);

        RecordReader2 parent;
        while (!(parent = node.Parent).IsLeaf && node == parent.Left)
            node = parent;

        return parent;
    }

    /// <summary>
    /// Returns the first node whose key is not less than the given key, or the sentinel.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    protected RecordReader2 FindLowerBound(object key)
    {
        RecordReader2 n = _sentinel.Parent;
        RecordReader2 result = _sentinel;
        while (n.IsLeaf == false)
        {
            if (Comparer.Compare(n.Key, key) >= 0)
            {
                result = n;
                n = n.Left;
            }
            else
                n = n.Right;
        }

        return result;
    }

    /// <summary>
    /// Returns the first node whose key is greater than the given key, or the sentinel.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    protected RecordReader2 FindUpperBound(object key)
    {
        RecordReader2 n = _sentinel.Parent;
        RecordReader2 result = _sentinel;
        while (n.IsLeaf == false)
        {
            if (Comparer.Compare(key, n.Key) >= 0)
                n = n.Right;
            else
            {
                result = n;
                n = n.Left;
            }
        }

        return result;
    }

    #endregion

    #region Rotate Tree

    protected void RotateLeft(RecordReader2 node)
    {
        RecordReader2 right = node.Right;
        node.Right = right.Left;
        if (!right.Left.IsLeaf)
            right.Left.Parent = node;

        right.Parent = node.Parent;
        if (node == _sentinel.Parent)
            _sentinel.Parent = right;
        else if (node == node.Parent.Left)
            node.Parent.Left = right;
        else
            node.Parent.Right = right;

        right.Left = node;
        node.Parent = right;
    }

    protected void RotateRight(RecordReader2 node)
    {
        RecordReader2 left = node.Left;
        node.Left = left.Right;
        if (!left.Right.IsLeaf)
            left.Right.Parent = node;

        left.Parent = node.Parent;
        if (node == _sentinel.Parent)
            _sentinel.Parent = left;
        else if (node == node.Parent.Right)
            node.Parent.Right = left;
        else
            node.Parent.Left = left;

        left.Right = node;
        node.Parent = left;
    }

    #endregion

    #region Advanced Fstf

    /// <summary>
    /// Walks down a subtree until the sentinel is reached.
    /// </summary>
    /// <param name="node"></param>
    protected void DeleteSubtree(RecordReader2 node)
    {
        while (!node.IsLeaf)
        {
            DeleteSubtree(node.Right);
            node = node.Left;
        }
    }

    /// <summary>
    /// Links a new node below the given parent and rebalances the tree upwards.
    /// </summary>
    /// <param name="left">whether the new node becomes the left child</param>
    /// <param name="parent">node below which we insert</param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    protected void RebalanceAfterInsert(bool left, RecordReader2 parent, object key, object value)
    {
        RecordReader2 node = new RecordReader2(_sentinel, parent, _sentinel, key, value);
        RecordReader2 uncle;
        _count++;

        if (parent == _sentinel)
        {
            _sentinel.Parent = _sentinel.Left = _sentinel.Right = node;
        }
        else if (left)
        {
            parent.Left = node;
            if (parent == _sentinel.Left)
                _sentinel.Left = node;
        }
        else
        {
            parent.Right = node;
            if (parent == _sentinel.Right)
                _sentinel.Right = node;
        }

        // no red parents with red children
        while (node.Parent.Color == NodeColor.Red)
        {
            if (node.Parent == node.Parent.Parent.Left)
            {
                uncle = node.Parent.Parent.Right;
                if (uncle.Color == NodeColor.Red)
                {
                    node.Parent.Color = NodeColor.Black;
                    uncle.Color = NodeColor.Black;
                    node.Parent.Parent.Color = NodeColor.Red;
                    node = node.Parent.Parent;
                }
                else
                {
                    if (node == node.Parent.Right)
                    {
                        node = node.Parent;
                        RotateLeft(node);
                    }

                    node.Parent.Color = NodeColor.Black;
                    node.Parent.Parent.Color = NodeColor.Red;
                    RotateRight(node.Parent.Parent);
                }
            }
            else
            {
                uncle = node.Parent.Parent.Left;
                if (uncle.Color == NodeColor.Red)
                {
                    node.Parent.Color = NodeColor.Black;
                    uncle.Color = NodeColor.Black;
                    node.Parent.Parent.Color = NodeColor.Red;
                    node = node.Parent.Parent;
                }
                else
                {
                    if (node == node.Parent.Left)
                    {
                        node = node.Parent;
                        RotateRight(node);
                    }

                    node.Parent.Color = NodeColor.Black;
                    node.Parent.Parent.Color = NodeColor.Red;
                    RotateLeft(node.Parent.Parent);
                }
            }
        }

        _sentinel.Parent.Color = NodeColor.Black;
    }

    #endregion

    #region Enumeration

    public IEnumerator GetEnumerator()
    {
        return new TreeEnumerator(_sentinel.Left);
    }

    /// <summary>
    /// Visits every node of the tree.
    /// </summary>
    /// <param name="visitor"></param>
    internal void Traverse(NodeVisitor visitor)
    {
        Traverse(_sentinel.Parent, visitor);
    }

    /// <summary>
    /// Private recursive version of the visit
    /// </summary>
    /// <param name="node"></param>
    /// <param name="visitor"></param>
    private void Traverse(RecordReader2 node, NodeVisitor visitor)
    {
        if (node == null || node.IsLeaf)
            return;

        visitor.Invoke(node);
        Traverse(node.Left, visitor);
        Traverse(node.Right, visitor);
    }

    #endregion
}
