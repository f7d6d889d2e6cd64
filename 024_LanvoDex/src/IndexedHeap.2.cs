/*
 * Adaptive binary code tree over a fixed set of symbols, held in a 1-based array where node i has
 * children 2i and 2i+1. ResolveKey walks down from the root, reading one bit from an IndexKey per
 * level: true goes right and false goes left. Dequeue resolves a symbol and then calls Promote,
 * which raises the weight of each node on that leaf's path. Along the way, a node whose weight was
 * tied with its predecessor is swapped ahead, so array order keeps following weight.
 */
using System;
using System.Collections;

internal class IndexedHeap
{
    public IndexedHeap(int symbolCount)
    {
        // Slot 0 stays empty. With symbolCount 4, nodes 1 to 3 are internal, node 1 is the root,
        // and nodes 4 to 7 are leaves for symbols 0 to 3, each starting at weight 1.
        this.nodes = new HeapNode[2 * symbolCount];
        for (int i = 1; i < 2 * symbolCount; i++)
        {
            var r = new HeapNode();
            r.Index = i;
            this.nodes[i] = r;
        }
        for (int j = 1; j < 2 * symbolCount; j = j + 1)
        {
            HeapNode f = this.nodes[j];
            if (j > 1)
            {
                f.Parent = this.nodes[j / 2];
            }
            if (j >= symbolCount)
            {
                f.Symbol = j - symbolCount;
                f.Weight = 1L;
                this.leaves.Add(f.Symbol, f);
            }
            else
            {
                f.Left = this.nodes[2 * j];
                f.Right = this.nodes[2 * j + 1];
            }
        }
        this.root = this.nodes[1];
        // This runs only after every leaf weight and child link has been set in the loop above.
        this.root.ComputeWeight();
    }

    public void Promote(int symbol)
    {
        HeapNode node = (HeapNode)this.leaves[symbol];
        while (true)
        {
            node.Weight += 1L;
            if (node == this.root)
            {
                return;
            }
            // This compares the predecessor with the node's old weight, which is one less than the
            // new weight. On a tie, the scan below moves to the lowest index whose predecessor
            // weighs at least the new weight, and the node swaps into that slot.
            if (this.nodes[node.Index - 1].Weight == node.Weight - 1L)
            {
                int i = node.Index - 1;
                while (this.nodes[i - 1].Weight < node.Weight)
                {
                    i--;
                }
                this.Swap(node.Index, i);
            }
            node = node.Parent;
        }
    }

    private void Swap(int first, int second)
    {
        HeapNode firstNode = this.nodes[first];
        HeapNode secondNode = this.nodes[second];
        this.nodes[first] = secondNode;
        this.nodes[second] = firstNode;
        this.nodes[first].Index = first;
        this.nodes[second].Index = second;
        // After the array slots and indexes are exchanged, the two nodes are also relinked under
        // each other's parents, so tree walks match the new array order.
        this.Swap(firstNode, secondNode);
    }

    private void Swap(HeapNode first, HeapNode second)
    {
        HeapNode firstParent = first.Parent;
        HeapNode secondParent = second.Parent;
        if (firstParent.Left == first)
        {
            firstParent.SetLeft(second);
        }
        else
        {
            firstParent.SetRight(second);
        }
        if (secondParent.Left == second)
        {
            secondParent.SetLeft(first);
        }
        else
        {
            secondParent.SetRight(first);
        }
    }

    public int Dequeue(IndexKey key)
    {
        int num = this.ResolveKey(key);
        this.Promote(num);
        return num;
    }

    public int ResolveKey(IndexKey key)
    {
        HeapNode spr = this.root;
        while (!spr.IsLeaf())
        {
            bool flag = key.ReadBit();
            if (flag)
            {
                spr = spr.Right;
            }
            else
            {
                spr = spr.Left;
            }
        }
        return spr.Symbol;
    }

    private readonly HeapNode[] nodes;

    private readonly HeapNode root;

    private readonly Hashtable leaves = new Hashtable();
}
