/*
 * Keeps a Huffman code tree whose leaf weights count how often each symbol has been seen, and
 * decodes symbols bit by bit from a BitReader. Nodes live in an array in heap order, and each node
 * stores its own array index. Update raises weights from a leaf up to the root and swaps nodes
 * toward lower indices as their weight grows. ReadSymbol calls Decode and then Update, so the tree
 * changes after every symbol it reads.
 */
using System.Collections;

internal class AdaptiveHuffmanTree
{
    private readonly HuffmanNode[] nodes;

    private readonly HuffmanNode root;

    private readonly Hashtable leaves = new Hashtable();

    public AdaptiveHuffmanTree(int symbolCount)
    {
        // Heap layout: node i has children 2i and 2i+1 and parent i/2, and slot 0 stays empty.
        // With symbolCount 4, slots 1 to 3 are internal nodes and slots 4 to 7 are leaves for
        // symbols 0 to 3.
        int count = 2 * symbolCount;
        this.nodes = new HuffmanNode[count];
        for (int i = 1; i < count; i++)
        {
            this.nodes[i] = new HuffmanNode
            {
                Index = i
            };
        }
        for (int i = 1; i < count; i++)
        {
            HuffmanNode node = this.nodes[i];
            if (i > 1)
            {
                node.Parent = this.nodes[i / 2];
            }
            if (i < symbolCount)
            {
                node.Left = this.nodes[2 * i];
                node.Right = this.nodes[2 * i + 1];
            }
            else
            {
                node.Symbol = i - symbolCount;
                node.Weight = 1L;
                // Maps each symbol to its leaf node, so Update can start there without searching
                // the tree.
                this.leaves.Add(node.Symbol, node);
            }
        }
        this.root = this.nodes[1];
        this.root.UpdateWeight();
    }

    public void Update(int symbol)
    {
        HuffmanNode node = (HuffmanNode)this.leaves[symbol];
        for (;;)
        {
            node.Weight++;
            if (node == this.root)
            {
                return;
            }
            // The left neighbour had this node's weight before the increment. The loop moves left
            // past every slot that is still lighter than the node, and the node is swapped into
            // that slot before the walk goes on to its parent.
            if (this.nodes[node.Index - 1].Weight == node.Weight - 1L)
            {
                int target = node.Index - 1;
                while (this.nodes[target - 1].Weight < node.Weight)
                {
                    target--;
                }
                this.Swap(node.Index, target);
            }
            node = node.Parent;
        }
    }

    private void Swap(int first, int second)
    {
        HuffmanNode firstNode = this.nodes[first];
        HuffmanNode secondNode = this.nodes[second];
        this.nodes[first] = secondNode;
        this.nodes[second] = firstNode;
        this.nodes[first].Index = first;
        this.nodes[second].Index = second;
        this.SwapParentLinks(firstNode, secondNode);
    }

    private void SwapParentLinks(HuffmanNode first, HuffmanNode second)
    {
        HuffmanNode firstParent = first.Parent;
        HuffmanNode secondParent = second.Parent;
        if (firstParent.Left != first)
        {
            firstParent.SetRight(second);
        }
        else
        {
            firstParent.SetLeft(second);
        }
        if (secondParent.Left != second)
        {
            secondParent.SetRight(first);
        }
        else
        {
            secondParent.SetLeft(first);
        }
    }

    public int ReadSymbol(BitReader reader)
    {
        int symbol = this.Decode(reader);
        this.Update(symbol);
        return symbol;
    }

    public int Decode(BitReader reader)
    {
        HuffmanNode node = this.root;
        while (!node.IsLeaf())
        {
            if (reader.ReadBit())
            {
                node = node.Right;
            }
            else
            {
                node = node.Left;
            }
        }
        return node.Symbol;
    }
}
