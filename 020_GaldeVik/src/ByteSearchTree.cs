/*
 * Keeps a multiset of bytes in an unbalanced binary search tree, with one node per distinct value
 * and a count in ᜁ for repeats. Smaller values go down the ᜂ side and larger ones down the ᜃ side,
 * so Minimum and Maximum just walk to the far end of one side. A node is unlinked only when its
 * count drops to zero.
 */
using System;

internal class ByteSearchTree
{
    private cz root;
    private Random random;

    public ByteSearchTree()
    {
        this.root = null;
        this.random = new Random();
    }

    public void Insert(byte value)
    {
        cz node = new cz();
        node.ᜀ = value;
        node.ᜁ = 1;
        if (this.root == null)
        {
            this.root = node;
            return;
        }
        cz current = this.root;
        while (true)
        {
            cz parent = current;
            // A duplicate bumps the existing node's count, and the freshly built node is dropped.
            if (value == current.ᜀ)
            {
                current.ᜁ++;
                return;
            }
            if (value < current.ᜀ)
            {
                current = current.ᜂ;
                if (current == null)
                {
                    parent.ᜂ = node;
                    return;
                }
            }
            else
            {
                current = current.ᜃ;
                if (current == null)
                {
                    parent.ᜃ = node;
                    return;
                }
            }
        }
    }

    public void Delete(byte value)
    {
        if (this.root == null)
        {
            return;
        }
        cz current = this.root;
        cz parent = null;
        // Follows the same left/right rule as Insert, remembering the parent so the node can be
        // unlinked afterwards.
        while (value != current.ᜀ)
        {
            parent = current;
            if (value >= current.ᜀ)
            {
                current = current.ᜃ;
            }
            else
            {
                current = current.ᜂ;
            }
        }
        current.ᜁ--;
        if (current.ᜁ > 0)
        {
            return;
        }
        // The left child takes the node's place if there is one, otherwise the right child, or
        // null for a leaf.
        cz replacement = (current.ᜂ != null) ? current.ᜂ : current.ᜃ;
        if (parent == null)
        {
            this.root = replacement;
        }
        else if (parent.ᜀ <= value)
        {
            parent.ᜃ = replacement;
        }
        else
        {
            parent.ᜂ = replacement;
        }
        // When both children existed, the right subtree is hung off the rightmost node of the left
        // subtree; every value there is smaller, so the ordering holds. E.g. deleting 5 with
        // children 3 and 8 leaves 3 in its place and puts 8 under 3's rightmost node.
        if (current.ᜂ != null && current.ᜃ != null)
        {
            cz rightmost = current.ᜂ;
            while (rightmost.ᜃ != null)
            {
                rightmost = rightmost.ᜃ;
            }
            rightmost.ᜃ = current.ᜃ;
        }
    }

    public byte Minimum()
    {
        cz node = this.root;
        while (node.ᜂ != null)
        {
            node = node.ᜂ;
        }
        return node.ᜀ;
    }

    public byte Maximum()
    {
        cz node = this.root;
        while (node.ᜃ != null)
        {
            node = node.ᜃ;
        }
        return node.ᜀ;
    }
}
