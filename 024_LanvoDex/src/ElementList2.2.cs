/*
 * Abstract indexed, counted sequence of TreeNode values; the non-generic enumerator forwards to
 * the generic one, which subclasses supply.
 */
using System.Collections;
using System.Collections.Generic;

internal abstract class ElementList2 : IEnumerable<TreeNode>
{
    protected ElementList2()
    {
    }

    public abstract TreeNode this[int index] { get; }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public abstract int Count { get; }

    public abstract IEnumerator<TreeNode> GetEnumerator();
}
