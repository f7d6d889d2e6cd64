/// <summary>
/// Stores object key/value pairs in a red-black tree ordered by an IComparer, which defaults to
/// Comparer&lt;object&gt;.Default. Add walks down to an insertion point and hands the parent to
/// RebalanceInsert, which links the new node and restores the colour rules by recolouring and
/// calling RotateLeft/RotateRight. Remove finds its node with LowerBound, splices out that node or
/// its Successor, then repairs colours. Contains and the indexer also rely on LowerBound. One
/// sentinel node, built in Initialize before any other use, is passed to every new node for both of
/// its empty links, and its own links record where searches and enumeration start.
/// </summary>
internal class RedBlackTree : System.Collections.IEnumerable
{
    /// <summary>
    /// Shared end marker: every new node gets it for both empty links, and insert, remove and
    /// rotation update its links so that searches can start from sentinel.ahng().
    /// </summary>
    private RedBlackNode sentinel;

    /// <summary>
    /// Incremented once per node in RebalanceInsert and decremented in Remove. Add never merges
    /// equal keys, so each duplicate is counted separately.
    /// </summary>
    private int count;

    /// <summary>
    /// Used for every ordering decision. The constructor that takes a comparer replaces this
    /// default after Initialize.
    /// </summary>
    private System.Collections.IComparer comparer = System.Collections.Generic.Comparer<object>.Default;

    public RedBlackNode Sentinel
    {
        get { return this.sentinel; }
    }

    public int Count
    {
        get { return this.count; }
    }

    public object this[object key]
    {
        get
        {
            // LowerBound returns the first node whose key is >= the search key, so an equal
            // compare means an exact match. A miss returns null, so a stored null value reads the
            // same as an absent key.
            RedBlackNode node = this.LowerBound(key);
            if (this.comparer.Compare(node.ahnj(), key) == 0)
            {
                return node.ahnk();
            }

            return null;
        }
        set
        {
            RedBlackNode node = this.LowerBound(key);
            // The ahnh() check stops a lookup that fell back to the sentinel from counting as a
            // match. An existing key is therefore updated in place rather than duplicated.
            if (!node.ahnh() && this.comparer.Compare(node.ahnj(), key) == 0)
            {
                node.ahnd(value);
                return;
            }

            // No node with an equal key exists, so a new node is inserted.
            this.Add(key, value);
        }
    }

    public RedBlackTree()
    {
        this.Initialize();
    }

    public RedBlackTree(System.Collections.IComparer comparer)
    {
        // Null is rejected before Initialize runs, so a failed construction builds no sentinel.
        if (comparer == null)
        {
            throw new System.ArgumentNullException();
        }

        this.Initialize();
        this.comparer = comparer;
    }

    protected void Initialize()
    {
        // The sentinel is black and is passed as its own link three times, so walks and fix-ups in
        // an empty tree end on it without null checks.
        this.sentinel = new RedBlackNode(null, null, null, null, null, NodeColor.Black);
        this.sentinel.ahnd(true);
        this.sentinel.ahnf(this.sentinel);
        this.sentinel.ahnd(this.sentinel);
        this.sentinel.ahnh(this.sentinel);
        this.count = 0;
    }

    public void Clear()
    {
        // ClearSubtree walks the nodes under sentinel.ahng(). The sentinel's links are then reset
        // to itself, matching Initialize.
        this.ClearSubtree(this.sentinel.ahng());
        this.sentinel.ahnf(this.sentinel);
        this.sentinel.ahnd(this.sentinel);
        this.sentinel.ahnh(this.sentinel);
        this.count = 0;
    }

    public void Add(object key, object value)
    {
        // Descent starts at sentinel.ahng() with the sentinel as parent, so in an empty tree the
        // loop ends at once and RebalanceInsert sees parent == sentinel.
        RedBlackNode current = this.sentinel.ahng();
        RedBlackNode parent = this.sentinel;
        bool insertLeft = true;

        while (!current.ahnh())
        {
            parent = current;
            // Only a strictly smaller key takes the ahnd() side. An equal key takes ahne(), so
            // adding 5 to a tree that already holds 5 places the new node under the old one's
            // ahne() side.
            insertLeft = this.comparer.Compare(key, current.ahnj()) < 0;
            current = insertLeft ? current.ahnd() : current.ahne();
        }

        this.RebalanceInsert(insertLeft, parent, key, value);
    }

    public bool Contains(object key)
    {
        // A sentinel result means every stored key is smaller, so there is nothing to compare.
        RedBlackNode node = this.LowerBound(key);
        if (node != this.sentinel)
        {
            return this.comparer.Compare(node.ahnj(), key) == 0;
        }

        return false;
    }

    public void Remove(object key)
    {
        RedBlackNode node = this.LowerBound(key);
        // A sentinel result from LowerBound leaves the tree and count unchanged.
        if (node.ahnh())
        {
            return;
        }

        RedBlackNode target = node;
        RedBlackNode child;
        RedBlackNode childParent;

        // A node with at most one real child is spliced out directly. With two children, its
        // Successor takes its place; that successor's ahnd() link is empty because MinimumNode
        // stops there.
        if (target.ahnd().ahnh())
        {
            child = target.ahne();
        }
        else if (target.ahne().ahnh())
        {
            child = target.ahnd();
        }
        else
        {
            target = Successor(node);
            child = target.ahne();
        }

        // Two-child case: target moves into node's position and takes over its links, its parent
        // slot and its colour. Node keeps target's old colour, so the fix-up below judges the
        // colour that was actually removed.
        if (target != node)
        {
            node.ahnd().ahnh(target);
            target.ahnd(node.ahnd());

            // When target is node's direct ahne() child it stays attached, so its own child needs
            // no relinking and childParent is target itself.
            if (target != node.ahne())
            {
                childParent = target.ahng();
                if (!child.ahnh())
                {
                    child.ahnh(childParent);
                }

                childParent.ahnd(child);
                target.ahnf(node.ahne());
                node.ahne().ahnh(target);
            }
            else
            {
                childParent = target;
            }

            // Whichever slot held node (the sentinel's top link or one of the parent's two links)
            // now points at target.
            if (this.sentinel.ahng() == node)
            {
                this.sentinel.ahnh(target);
            }
            else if (node.ahng().ahnd() == node)
            {
                node.ahng().ahnd(target);
            }
            else
            {
                node.ahng().ahnf(target);
            }

            target.ahnh(node.ahng());
            NodeColor color = node.ahni();
            node.ahnd(target.ahni());
            target.ahnd(color);
        }
        else
        {
            // At most one real child: child takes node's place. When child is the sentinel it is
            // not given a new parent here.
            childParent = target.ahng();
            if (!child.ahnh())
            {
                child.ahnh(childParent);
            }

            if (this.sentinel.ahng() == node)
            {
                this.sentinel.ahnh(child);
            }
            else if (childParent.ahnd() == node)
            {
                childParent.ahnd(child);
            }
            else
            {
                childParent.ahnf(child);
            }

            // If node was one of the end nodes cached on the sentinel, the cache moves to the
            // nearest remaining node: the parent when child is empty, otherwise the extreme node
            // of child's subtree.
            if (this.sentinel.ahnd() == node)
            {
                this.sentinel.ahnd(child.ahnh() ? childParent : MinimumNode(child));
            }

            if (this.sentinel.ahne() == node)
            {
                this.sentinel.ahnf(child.ahnh() ? childParent : MaximumNode(child));
            }
        }

        // Removing a black node leaves one path a black node short. The loop pushes that deficit
        // upward from child, tracking childParent separately because child may be the sentinel.
        if (node.ahni() == NodeColor.Black)
        {
            while (child != this.sentinel.ahng() && child.ahni() == NodeColor.Black)
            {
                if (child == childParent.ahnd())
                {
                    RedBlackNode sibling = childParent.ahne();
                    // Red sibling: recolour and rotate so the new sibling is black, which reduces
                    // to the cases below.
                    if (sibling.ahni() == NodeColor.Red)
                    {
                        sibling.ahnd(NodeColor.Black);
                        childParent.ahnd(NodeColor.Red);
                        this.RotateLeft(childParent);
                        sibling = childParent.ahne();
                    }

                    // An empty sibling cannot absorb the deficit, so the deficit moves up one
                    // level.
                    if (sibling.ahnh())
                    {
                        child = childParent;
                        childParent = child.ahng();
                    }
                    else if (sibling.ahnd().ahni() == NodeColor.Black && sibling.ahne().ahni() == NodeColor.Black)
                    {
                        sibling.ahnd(NodeColor.Red);
                        child = childParent;
                        childParent = child.ahng();
                    }
                    else
                    {
                        // When sibling.ahne() is black, sibling.ahnd() is red. Rotating the
                        // sibling moves that red node onto the ahne() side, where the final
                        // rotation needs it.
                        if (sibling.ahne().ahni() == NodeColor.Black)
                        {
                            sibling.ahnd().ahnd(NodeColor.Black);
                            sibling.ahnd(NodeColor.Red);
                            this.RotateRight(sibling);
                            sibling = childParent.ahne();
                        }

                        // The sibling takes childParent's colour, and the two black recolourings
                        // plus the rotation add the missing black to child's path. Nothing more is
                        // needed, hence the break.
                        sibling.ahnd(childParent.ahni());
                        childParent.ahnd(NodeColor.Black);
                        sibling.ahne().ahnd(NodeColor.Black);
                        this.RotateLeft(childParent);
                        break;
                    }
                }
                else
                {
                    // Mirror of the branch above with the ahnd and ahne roles swapped.
                    RedBlackNode sibling = childParent.ahnd();
                    if (sibling.ahni() == NodeColor.Red)
                    {
                        sibling.ahnd(NodeColor.Black);
                        childParent.ahnd(NodeColor.Red);
                        this.RotateRight(childParent);
                        sibling = childParent.ahnd();
                    }

                    if (sibling.ahnh())
                    {
                        child = childParent;
                        childParent = child.ahng();
                    }
                    else if (sibling.ahne().ahni() == NodeColor.Black && sibling.ahnd().ahni() == NodeColor.Black)
                    {
                        sibling.ahnd(NodeColor.Red);
                        child = childParent;
                        childParent = child.ahng();
                    }
                    else
                    {
                        if (sibling.ahnd().ahni() == NodeColor.Black)
                        {
                            sibling.ahne().ahnd(NodeColor.Black);
                            sibling.ahnd(NodeColor.Red);
                            this.RotateLeft(sibling);
                            sibling = childParent.ahnd();
                        }

                        sibling.ahnd(childParent.ahni());
                        childParent.ahnd(NodeColor.Black);
                        sibling.ahnd().ahnd(NodeColor.Black);
                        this.RotateRight(childParent);
                        break;
                    }
                }
            }

            // The loop ends on a red node or at the top, and colouring that node black absorbs the
            // deficit and keeps the top black.
            child.ahnd(NodeColor.Black);
        }

        // This guard stops count from going below zero.
        if (this.count > 0)
        {
            this.count--;
        }
    }

    /// <summary>
    /// Follows ahnd() until the next node tests true with ahnh(). The argument must be a real node.
    /// </summary>
    public static RedBlackNode MinimumNode(RedBlackNode node)
    {
        while (!node.ahnd().ahnh())
        {
            node = node.ahnd();
        }

        return node;
    }

    public static RedBlackNode MaximumNode(RedBlackNode node)
    {
        while (!node.ahne().ahnh())
        {
            node = node.ahne();
        }

        return node;
    }

    /// <summary>
    /// If node has a real ahne() subtree, the answer is that subtree's MinimumNode. Otherwise it
    /// climbs while node is its parent's ahne() child, and the first parent reached any other way,
    /// or the sentinel, is returned.
    /// </summary>
    public static RedBlackNode Successor(RedBlackNode node)
    {
        if (node == null)
        {
            throw new System.ArgumentNullException();
        }

        // The sentinel is returned as its own successor.
        if (node.ahnh())
        {
            return node;
        }

        if (!node.ahne().ahnh())
        {
            return MinimumNode(node.ahne());
        }

        while (true)
        {
            RedBlackNode parent = node.ahng();
            if (parent.ahnh() || node != parent.ahne())
            {
                return parent;
            }

            node = parent;
        }
    }

    /// <summary>
    /// Mirror of Successor: returns the MaximumNode of the ahnd() subtree, or climbs while node is
    /// its parent's ahnd() child. Called on the sentinel, it returns sentinel.ahne().
    /// </summary>
    public static RedBlackNode Predecessor(RedBlackNode node)
    {
        if (node == null)
        {
            throw new System.ArgumentNullException();
        }

        if (node.ahnh())
        {
            return node.ahne();
        }

        if (!node.ahnd().ahnh())
        {
            return MaximumNode(node.ahnd());
        }

        RedBlackNode parent;
        while (!(parent = node.ahng()).ahnh())
        {
            if (node != parent.ahnd())
            {
                return parent;
            }

            node = parent;
        }

        return node;
    }

    /// <summary>
    /// Keeps the last node whose key is &gt;= key whenever it steps to ahnd(), and steps to ahne()
    /// otherwise. With keys 10, 20 and 30, key 15 yields the 20 node and key 35 yields the
    /// sentinel.
    /// </summary>
    protected RedBlackNode LowerBound(object key)
    {
        RedBlackNode current = this.sentinel.ahng();
        RedBlackNode result = this.sentinel;

        while (!current.ahnh())
        {
            if (this.comparer.Compare(current.ahnj(), key) >= 0)
            {
                result = current;
                current = current.ahnd();
            }
            else
            {
                current = current.ahne();
            }
        }

        return result;
    }

    /// <summary>
    /// Same as LowerBound but strict: the first node whose key is greater than key. With keys 10,
    /// 20 and 30, key 20 yields the 30 node.
    /// </summary>
    protected RedBlackNode UpperBound(object key)
    {
        RedBlackNode current = this.sentinel.ahng();
        RedBlackNode result = this.sentinel;

        while (!current.ahnh())
        {
            if (this.comparer.Compare(key, current.ahnj()) >= 0)
            {
                current = current.ahne();
            }
            else
            {
                result = current;
                current = current.ahnd();
            }
        }

        return result;
    }

    /// <summary>
    /// The pivot is node.ahne(). The pivot's ahnd() subtree moves to node, the pivot takes node's
    /// slot under its parent or the sentinel, and node becomes the pivot's ahnd() child, so key
    /// order is unchanged.
    /// </summary>
    protected void RotateLeft(RedBlackNode node)
    {
        RedBlackNode pivot = node.ahne();
        node.ahnf(pivot.ahnd());

        if (!pivot.ahnd().ahnh())
        {
            pivot.ahnd().ahnh(node);
        }

        pivot.ahnh(node.ahng());

        if (node == this.sentinel.ahng())
        {
            this.sentinel.ahnh(pivot);
        }
        else if (node == node.ahng().ahnd())
        {
            node.ahng().ahnd(pivot);
        }
        else
        {
            node.ahng().ahnf(pivot);
        }

        pivot.ahnd(node);
        node.ahnh(pivot);
    }

    /// <summary>
    /// Mirror of RotateLeft, pivoting on node.ahnd().
    /// </summary>
    protected void RotateRight(RedBlackNode node)
    {
        RedBlackNode pivot = node.ahnd();
        node.ahnd(pivot.ahne());

        if (!pivot.ahne().ahnh())
        {
            pivot.ahne().ahnh(node);
        }

        pivot.ahnh(node.ahng());

        if (node == this.sentinel.ahng())
        {
            this.sentinel.ahnh(pivot);
        }
        else if (node == node.ahng().ahne())
        {
            node.ahng().ahnf(pivot);
        }
        else
        {
            node.ahng().ahnd(pivot);
        }

        pivot.ahnf(node);
        node.ahnh(pivot);
    }

    /// <summary>
    /// Recurses into each ahne() subtree and loops down the ahnd() chain, so the recursion depth
    /// follows one side only.
    /// </summary>
    protected void ClearSubtree(RedBlackNode node)
    {
        while (!node.ahnh())
        {
            this.ClearSubtree(node.ahne());
            node = node.ahnd();
        }
    }

    protected void RebalanceInsert(bool insertLeft, RedBlackNode parent, object key, object value)
    {
        // The node gets the sentinel for both empty links and is counted immediately.
        RedBlackNode node = new RedBlackNode(this.sentinel, parent, this.sentinel, key, value);
        this.count++;

        // For the first node in an empty tree, the sentinel's three links all point to it.
        if (parent == this.sentinel)
        {
            this.sentinel.ahnf(node);
            this.sentinel.ahnd(node);
            this.sentinel.ahnh(node);
        }
        else if (insertLeft)
        {
            parent.ahnd(node);
            // Attaching on the ahnd() side of the node cached in sentinel.ahnd() makes the new
            // node the cached one; the ahne() branch does the same for sentinel.ahne().
            if (parent == this.sentinel.ahnd())
            {
                this.sentinel.ahnd(node);
            }
        }
        else
        {
            parent.ahnf(node);
            if (parent == this.sentinel.ahne())
            {
                this.sentinel.ahnf(node);
            }
        }

        RedBlackNode current = node;
        // The loop runs while the parent is red. The sentinel is black, which ends the climb at
        // the top.
        while (current.ahng().ahni() == NodeColor.Red)
        {
            if (current.ahng() == current.ahng().ahng().ahnd())
            {
                RedBlackNode uncle = current.ahng().ahng().ahne();
                // Red uncle: move the black down from the grandparent and continue two levels
                // higher.
                if (uncle.ahni() == NodeColor.Red)
                {
                    current.ahng().ahnd(NodeColor.Black);
                    uncle.ahnd(NodeColor.Black);
                    current.ahng().ahng().ahnd(NodeColor.Red);
                    current = current.ahng().ahng();
                }
                else
                {
                    // Black uncle: an inner child is first rotated to the outer side, then one
                    // recolour and rotation at the grandparent leaves a black parent and ends the
                    // loop.
                    if (current == current.ahng().ahne())
                    {
                        current = current.ahng();
                        this.RotateLeft(current);
                    }

                    current.ahng().ahnd(NodeColor.Black);
                    current.ahng().ahng().ahnd(NodeColor.Red);
                    this.RotateRight(current.ahng().ahng());
                }
            }
            else
            {
                RedBlackNode uncle = current.ahng().ahng().ahnd();
                if (uncle.ahni() == NodeColor.Red)
                {
                    current.ahng().ahnd(NodeColor.Black);
                    uncle.ahnd(NodeColor.Black);
                    current.ahng().ahng().ahnd(NodeColor.Red);
                    current = current.ahng().ahng();
                }
                else
                {
                    if (current == current.ahng().ahnd())
                    {
                        current = current.ahng();
                        this.RotateRight(current);
                    }

                    current.ahng().ahnd(NodeColor.Black);
                    current.ahng().ahng().ahnd(NodeColor.Red);
                    this.RotateLeft(current.ahng().ahng());
                }
            }
        }

        // The top node is always forced black, which settles a red grandparent left at the top by
        // the loop.
        this.sentinel.ahng().ahnd(NodeColor.Black);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        // Enumeration starts from the node cached in sentinel.ahnd(), which insert and remove keep
        // current.
        return new TreeEnumerator(this.sentinel.ahnd());
    }

    internal void Traverse(RedBlackTree.NodeAction action)
    {
        // Starts at the sentinel itself; the recursive overload does not act on the sentinel but
        // still follows its links.
        this.Traverse(this.sentinel, action);
    }

    private void Traverse(RedBlackNode node, RedBlackTree.NodeAction action)
    {
        if (node == null)
        {
            return;
        }

        // Stops at a sentinel whose links all test true with ahnh(), as in an empty tree.
        if (node.ahnh() && node.ahnd().ahnh() && node.ahne().ahnh())
        {
            return;
        }

        if (!node.ahnh())
        {
            // Pre-order: the action sees a node before its ahnd() and then its ahne() subtree.
            action(node);
        }

        this.Traverse(node.ahnd(), action);
        this.Traverse(node.ahne(), action);
    }

    /// <summary>
    /// Callback that Traverse invokes for each node it visits.
    /// </summary>
    internal delegate void NodeAction(RedBlackNode node);
}
