/*
 * Walks a sequence of TreeNode values that starts at root.ivd() and follows ivg() from each node
 * until it yields null; the isFirst flag makes the first MoveNext land on the starting node
 * instead of stepping past it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class NodeEnumerator : IEnumerator<TreeNode> {
    internal TreeNode current;
    internal TreeNode root;
    internal bool isFirst;
    internal NodeEnumerator(TreeNode node) {
        this.root = node;
        this.current = node.ivd();
        this.isFirst = true;
    }

    /// <summary>
    /// Once current is null it is never advanced again, so every later call keeps returning false.
    /// </summary>
    internal bool MoveNextNode() {
        if (this.isFirst) {
            this.current = this.root.ivd();
            this.isFirst = false;
        } else if (this.current != null) {
            this.current = this.current.ivg();
        }
        return this.current != null;
    }

    bool IEnumerator.MoveNext() {
        return MoveNextNode();
    }

    void IEnumerator.Reset() {
        this.isFirst = true;
        this.current = this.root.ivd();
    }

    TreeNode IEnumerator<TreeNode>.Current {
        get {
            // Current has no value before the first MoveNext or after the walk ends, so both cases
            // throw.
            if (this.isFirst || this.current == null)
                throw new InvalidOperationException();
            return this.current;
        }
    }

    object IEnumerator.Current {
        get {
            return ((IEnumerator<TreeNode>)this).Current;
        }
    }

    public void Dispose() {
        this.root = null;
        this.current = null;
    }
}
