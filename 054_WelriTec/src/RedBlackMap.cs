using System;
using System.Collections;
using System.Collections.Generic;

/// Implementation of a red-black tree as an associative container or a set.

// type for red-black node color
using _Color = ToggleState2;
internal class RedBlackMap : IEnumerable
{
	private RedBlackNode header;

	private int count;

	public RedBlackNode Header
	{
		get
		{
			return header;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
	}

    // Indexer: the value stored under the key, or null when the key is absent
    public object this[object key]
    {
        get
        {
            RedBlackNode a = FindLowerBound(key);

            if (comparer.Compare(a.ahmn(), key) == 0) // key matches lower bound
                return a.ahmo();
            else
                return null;
        }
        set
        {
            RedBlackNode lowerBound = FindLowerBound(key);
            if (lowerBound.ahml() || comparer.Compare(lowerBound.ahmn(), key) != 0)  // key does not exist
                Add(key, value);
            else
                lowerBound.ahmh(value);
        }
    }

    // Comparer used to order the keys
    private IComparer comparer = Comparer<object>.Default;

	// Standard constructor, no arguments. Creates an empty tree.
	public RedBlackMap()
	{
        // create the empty header node - must be done first
        Initialize();
	}

	// Overloaded constructor to create TreeMap with custom Comparer
	public RedBlackMap(IComparer comparer)
	{
        if (comparer == null)
        {
            throw new ArgumentNullException(StringSwitchMap.punuo[308-291]);
        }

        Initialize();
        // store the comparer object in our local variable
        this.comparer = comparer;
	}

    // Creates the header node of an empty tree.
	protected void Initialize()
	{
        // the header is a black nil node
        header = new RedBlackNode(null, null, null, null, null, _Color.ahmu);
        header.ahmh(true);

        // equal to self as left, right, and parent
        header.ahmj(header);
        header.ahmh(header);
        header.ahml(header);

        count = 0;

		return;
	}

    // Function to clear RBTree.
    public void Clear()
    {
        // delete every node
        ReleaseSubtree(header.ahmk());

        // equal to self as left, right, and parent
        header.ahmj(header);
        header.ahmh(header);
        header.ahml(header);

        count = 0;

        return;
    }

    // Main logic of adding starts here
    public void Add(object key, object data)
    {
        RedBlackNode boundNode = header.ahmk(), sibling = header;
        bool sibOrBound = true;

        // find out new node's parent
        while (!boundNode.ahml())
        {
            sibling = boundNode;
            if (sibOrBound = comparer.Compare(key, boundNode.ahmn()) < 0)
                boundNode = boundNode.ahmh();
            else
                boundNode = boundNode.ahmi();
        }

        // append child to left or right of found node
        if (sibOrBound)
            InsertAndRebalance(true, sibling, key, data);    // add as left child
        else
            InsertAndRebalance(false, sibling, key, data);   // add as right child
    }

    // Others
    public bool Contains(object key) // checking if the 'key'/boundkey exist in the tree
    {
        RedBlackNode checkTrav = FindLowerBound(key);  // checking if the lower bound exists.

        if (checkTrav != header)
            return (comparer.Compare(checkTrav.ahmn(), key) == 0);  // return 'true' is lowerbound key matches the key
        else
            return false;   // if not return 'false'
    }

    public void Remove(object key)
    {
        RedBlackNode successor, child, childParent, sibling;
        _Color color;
        RedBlackNode node = FindLowerBound(key);   // lower bound of 'key'
        if (node.ahml() || comparer.Compare(node.ahmn(), key) != 0)
            return;     // key not present, return

        // pick the node that is unlinked and the child that takes its place
        successor = node;
        if (successor.ahmh().ahml())
            child = successor.ahmi();
        else if (successor.ahmi().ahml())
            child = successor.ahmh();
        else
        {
            successor = SuccessorOf(node);
            child = successor.ahmi();
        }

        if (successor != node)
        {
            // move the successor into the place of the removed node
            node.ahmh().ahml(successor);
            successor.ahmh(node.ahmh());
            if (successor != node.ahmi())
            {
                childParent = successor.ahmk();
                if (!child.ahml())
                    child.ahml(childParent);
                childParent.ahmh(child);
                successor.ahmj(node.ahmi());
                node.ahmi().ahml(successor);
            }
            else
            {
                childParent = successor;
            }

            if (header.ahmk() == node)
                header.ahml(successor);
            else if (node.ahmk().ahmh() == node)
                node.ahmk().ahmh(successor);
            else
                node.ahmk().ahmj(successor);
            successor.ahml(node.ahmk());

            // swap colors so that 'node' carries the color that was removed
            color = node.ahmm();
            node.ahmh(successor.ahmm());
            successor.ahmh(color);
        }
        else
        {
            childParent = node.ahmk();
            if (!child.ahml())
                child.ahml(childParent);

            if (header.ahmk() == node)
                header.ahml(child);
            else if (childParent.ahmh() == node)
                childParent.ahmh(child);
            else
                childParent.ahmj(child);

            // keep the header's leftmost and rightmost links up to date
            if (header.ahmh() == node)
                header.ahmh(child.ahml() ? childParent : MinimumOf(child));
            if (header.ahmi() == node)
                header.ahmj(child.ahml() ? childParent : MaximumOf(child));
        }

        // removing a black node needs rebalancing
        if (node.ahmm() == _Color.ahmu)
        {
            while (child != header.ahmk() && child.ahmm() == _Color.ahmu)
            {
                if (child == childParent.ahmh())
                {
                    sibling = childParent.ahmi();
                    if (sibling.ahmm() == _Color.ahmw)  // sibling is red
                    {
                        sibling.ahmh(_Color.ahmu);
                        childParent.ahmh(_Color.ahmw);
                        RotateRight(childParent);
                        sibling = childParent.ahmi();
                    }
                    if (sibling.ahml())
                    {
                        child = childParent;
                    }
                    else if (sibling.ahmh().ahmm() == _Color.ahmu
                        && sibling.ahmi().ahmm() == _Color.ahmu) // both children of sibling are black
                    {
                        sibling.ahmh(_Color.ahmw);
                        child = childParent;
                    }
                    else
                    {
                        if (sibling.ahmi().ahmm() == _Color.ahmu)
                        {
                            sibling.ahmh().ahmh(_Color.ahmu);
                            sibling.ahmh(_Color.ahmw);
                            RotateLeft(sibling);
                            sibling = childParent.ahmi();
                        }
                        sibling.ahmh(childParent.ahmm());
                        childParent.ahmh(_Color.ahmu);
                        sibling.ahmi().ahmh(_Color.ahmu);
                        RotateRight(childParent);
                        break;
                    }
                }
                else
                {
                    sibling = childParent.ahmh();
                    if (sibling.ahmm() == _Color.ahmw)
                    {
                        sibling.ahmh(_Color.ahmu);
                        childParent.ahmh(_Color.ahmw);
                        RotateLeft(childParent);
                        sibling = childParent.ahmh();
                    }
                    if (sibling.ahml())
                    {
                        child = childParent;
                    }
                    else if (sibling.ahmi().ahmm() == _Color.ahmu
                        && sibling.ahmh().ahmm() == _Color.ahmu)
                    {
                        sibling.ahmh(_Color.ahmw);
                        child = childParent;
                    }
                    else
                    {
                        if (sibling.ahmh().ahmm() == _Color.ahmu)
                        {
                            sibling.ahmi().ahmh(_Color.ahmu);
                            sibling.ahmh(_Color.ahmw);
                            RotateRight(sibling);
                            sibling = childParent.ahmh();
                        }
                        sibling.ahmh(childParent.ahmm());
                        childParent.ahmh(_Color.ahmu);
                        sibling.ahmh().ahmh(_Color.ahmu);
                        RotateLeft(childParent);
                        break;
                    }
                }
                childParent = child.ahmk();
            }
            child.ahmh(_Color.ahmu);
        }

        if (count > 0) // rb tree is not empty
        {
            count--;
        }
    }

	// Finds the minimum of the subtree
	public static RedBlackNode MinimumOf(RedBlackNode node)
	{
		while (!node.ahmh().ahml())
		{
			node = node.ahmh();
		}

		return node;
	}

	// Finds the maximum of the subtree
	public static RedBlackNode MaximumOf(RedBlackNode node)
	{
		while (!node.ahmi().ahml())
		{
			node = node.ahmi();
		}

		return node;
	}

	// Finds the inorder successor.
	public static RedBlackNode SuccessorOf(RedBlackNode node)
	{
		RedBlackNode y = default(RedBlackNode);

        if (node == null)
        {
            throw new ArgumentNullException(StringSwitchMap.punuo[361 - 291]);
        }

		if (node.ahml())
		{
			return node;
		}

		if (!node.ahmi().ahml())	// right of the node is not nil
		{
			return MinimumOf(node.ahmi());
		}

		y = node.ahmk();
		while (!y.ahml() && node == y.ahmi())	// climbing up while right of parent
		{
			node = y;
			y = y.ahmk();
		}

		return y;
	}

    // Finds the inorder predecessor.
    public static RedBlackNode PredecessorOf(RedBlackNode node)
    {
        RedBlackNode y = default(RedBlackNode);

        if (node == null)
        {
            throw new ArgumentNullException(StringSwitchMap.punuo[387 - 291]);
        }

        if (node.ahml()) // header: the rightmost node
        {
            return node.ahmi();
        }

        if (!node.ahmh().ahml()) // left is not nil
        {
            return MaximumOf(node.ahmh());
        }

        y = node.ahmk();
        while (!y.ahml() && node == y.ahmh()) // climbing up while left
        {
            node = y;
            y = y.ahmk();
        }

        // special case for header
        if (y.ahml())
        {
            return node;
        }

        return y;
    }

    // Finds the first node whose key is not less than 'key'
    protected RedBlackNode FindLowerBound(object key)
    {
        RedBlackNode x, y;

        x = header.ahmk();
        y = header;
        while (!x.ahml())
        {
            if (comparer.Compare(x.ahmn(), key) >= 0) // node key compared to key.
            {
                y = x;
                x = x.ahmh();
            }
            else
            {
                x = x.ahmi();
            }
        }
        return y;
    }

    // Finds the first node whose key is greater than 'key'
    protected RedBlackNode FindUpperBound(object key)
    {
        RedBlackNode x, y;

        x = header.ahmk();
        y = header;
        while (!x.ahml())
        {
            if (comparer.Compare(key, x.ahmn()) >= 0)
            {
                x = x.ahmi();
            }
            else
            {
                y = x;
                x = x.ahmh();
            }
        }
        return y;
    }

    // Lifts the right child of 'node' into its place
    protected void RotateRight(RedBlackNode node)
    {
        RedBlackNode y = node.ahmi();	// right of node
        node.ahmj(y.ahmh());

        // left isn't nil
        if (!y.ahmh().ahml())
            y.ahmh().ahml(node);

        y.ahml(node.ahmk());

        // to connect grandpa to balance
        if (node == header.ahmk())
            header.ahml(y);
        else if (node == node.ahmk().ahmh())
            node.ahmk().ahmh(y);
        else
            node.ahmk().ahmj(y);

        y.ahmh(node);
        node.ahml(y);
    }

    // Lifts the left child of 'node' into its place
    protected void RotateLeft(RedBlackNode node)
    {
        RedBlackNode y = node.ahmh();	// left of node
        node.ahmh(y.ahmi());

        // right isn't nil
        if (!y.ahmi().ahml())
            y.ahmi().ahml(node);

        y.ahml(node.ahmk());

        // to connect grandpa to balance
        if (node == header.ahmk())
            header.ahml(y);
        else if (node == node.ahmk().ahmi())
            node.ahmk().ahmj(y);
        else
            node.ahmk().ahmh(y);

        y.ahmj(node);
        node.ahml(y);
    }

    // Recursively walks the subtree and drops its nodes, can cause stack overflow if tree is too big
    protected void ReleaseSubtree(RedBlackNode node)
    {
        while (!node.ahml())
        {
            ReleaseSubtree(node.ahmi());
            RedBlackNode y = node.ahmh();
            node = y;
        }
    }

    // Links a new node below 'parent' and restores the red-black properties
    protected void InsertAndRebalance(bool isLeft, RedBlackNode parent, object key, object value)
    {
        RedBlackNode x = null;
        RedBlackNode uncle;
        RedBlackNode xPar;
        xPar = new RedBlackNode(header, parent, header, key, value);
        count++;

        if (parent == header)   // root
        {
            header.ahmj(xPar);
            header.ahmh(xPar);
            header.ahml(xPar);
        }
        else if (isLeft)  // if it's left child
        {
            parent.ahmh(xPar);
            if (parent == header.ahmh())    // new leftmost node
            {
                header.ahmh(xPar);
            }
        }
        else // right(bigger) child
        {
            parent.ahmj(xPar);
            if (parent == header.ahmi())    // new rightmost node
                header.ahmj(xPar);
        }

        x = xPar;

        // rebalance while the parent is red
        while (x.ahmk().ahmm() == _Color.ahmw)
        {
            if (x.ahmk() == x.ahmk().ahmk().ahmh())
            {
                uncle = x.ahmk().ahmk().ahmi();
                if (uncle.ahmm() == _Color.ahmw)
                {
                    // recoloring
                    x.ahmk().ahmh(_Color.ahmu);
                    uncle.ahmh(_Color.ahmu);
                    x.ahmk().ahmk().ahmh(_Color.ahmw);
                    x = x.ahmk().ahmk();
                }
                else
                {
                    if (x == x.ahmk().ahmi())
                    {
                        x = x.ahmk();
                        RotateRight(x);
                    }
                    x.ahmk().ahmh(_Color.ahmu);
                    x.ahmk().ahmk().ahmh(_Color.ahmw);
                    RotateLeft(x.ahmk().ahmk());
                }
            }
            else
            {
                uncle = x.ahmk().ahmk().ahmh();
                if (uncle.ahmm() == _Color.ahmw)
                {
                    // recoloring
                    x.ahmk().ahmh(_Color.ahmu);
                    uncle.ahmh(_Color.ahmu);
                    x.ahmk().ahmk().ahmh(_Color.ahmw);
                    x = x.ahmk().ahmk();
                }
                else
                {
                    if (x == x.ahmk().ahmh())
                    {
                        x = x.ahmk();
                        RotateLeft(x);
                    }
                    x.ahmk().ahmh(_Color.ahmu);
                    x.ahmk().ahmk().ahmh(_Color.ahmw);
                    RotateRight(x.ahmk().ahmk());
                }
            }
        }

        // root is always black
        header.ahmk().ahmh(_Color.ahmu);
        return;
    }

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
        return new NodeEnumerator(header.ahmh());
    }

    #endregion

    internal void ForEach(NodeAction action)
    {
        ForEach(header, action);
    }

    // Recursive traversal: the node first, then its left and right subtrees
    private void ForEach(RedBlackNode node, NodeAction action)
    {
        if (node == null)
        {
            return;
        }

        if (node.ahml() && node.ahmh().ahml() && node.ahmi().ahml())
        {
            return;
        }

        if (!node.ahml())
        {
            action(node);
        }

        ForEach(node.ahmh(), action);
        ForEach(node.ahmi(), action);
    }

    internal delegate void NodeAction(RedBlackNode node);
}
