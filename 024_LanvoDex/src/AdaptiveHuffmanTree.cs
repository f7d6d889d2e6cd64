/*
 * Decodes symbols with an adaptive Huffman tree kept in an array, where slot i has children at 2i
 * and 2i+1 and the root sits at slot 1. ReadSymbol follows bits down from the root to a leaf.
 * Decode then calls IncrementWeight, which raises weights from that leaf up to the root.
 * IncrementWeight reorders slots through SwapIndices, which keeps each node's recorded slot in
 * step and relinks both parents through SwapSubTreePositions.
 */
using System.Collections;

internal class AdaptiveHuffmanTree
{
    /// <summary>
    /// Maps each symbol number to its leaf node object; the object stays the same across swaps, so
    /// lookups still hold after reordering.
    /// </summary>
    private readonly Hashtable fontSelectionValues = new Hashtable();
    private readonly HuffmanNode[] usageHashtable;
    private readonly HuffmanNode sentinelNode;

    public AdaptiveHuffmanTree(int symbolCount)
    {
        // For symbolCount 4 the array has 8 slots: slot 0 stays empty, slots 1–3 are inner nodes,
        // and slots 4–7 are the leaves for symbols 0–3 (slot minus symbolCount).
        int num1 = 2 * symbolCount;
        this.usageHashtable = new HuffmanNode[num1];
        for (int index = 1; index < num1; ++index)
        {
            HuffmanNode node = new HuffmanNode();
            node.apes = index;
            this.usageHashtable[index] = node;
        }
        for (int index = 1; index < num1; ++index)
        {
            HuffmanNode node = this.usageHashtable[index];
            if (index > 1)
                node.apeu = this.usageHashtable[index / 2];
            if (index < symbolCount)
            {
                node.apet = this.usageHashtable[2 * index];
                node.apev = this.usageHashtable[2 * index + 1];
            }
            else
            {
                node.apew = index - symbolCount;
                node.apex = 1L;
                this.fontSelectionValues.Add(node.apew, node);
            }
        }
        this.sentinelNode = this.usageHashtable[1];
        this.sentinelNode.apez();
    }

    public void IncrementWeight(int symbol)
    {
        // The symbol must be in 0..symbolCount-1; any other key makes the Hashtable indexer return
        // null.
        HuffmanNode node = (HuffmanNode)this.fontSelectionValues[symbol];
        while (true)
        {
            ++node.apex;
            if (node == this.sentinelNode)
                return;
            // A node moves only when its left neighbour held the node's pre-increment weight;
            // target then scans left to the start of that equal-weight run, and the node swaps
            // there before the walk continues at its parent.
            if (this.usageHashtable[node.apes - 1].apex == node.apex - 1L)
            {
                int target = node.apes - 1;
                while (this.usageHashtable[target - 1].apex < node.apex)
                    --target;
                this.SwapIndices(node.apes, target);
            }
            node = node.apeu;
        }
    }

    private void SwapIndices(int index1, int index2)
    {
        HuffmanNode node1 = this.usageHashtable[index1];
        HuffmanNode node2 = this.usageHashtable[index2];
        this.usageHashtable[index1] = node2;
        this.usageHashtable[index2] = node1;
        this.usageHashtable[index1].apes = index1;
        this.usageHashtable[index2].apes = index2;
        this.SwapSubTreePositions(node1, node2);
    }

    private void SwapSubTreePositions(HuffmanNode a, HuffmanNode b)
    {
        HuffmanNode a1 = a.apeu;
        HuffmanNode a2 = b.apeu;
        if (a1.apet == a)
            a1.apez(b);
        else
            a1.apey(b);
        if (a2.apet == b)
            a2.apez(a);
        else
            a2.apey(a);
    }

    public int Decode(BitReader reader)
    {
        // The read uses the current tree and the update follows, so each decoded symbol changes
        // how later bits are read.
        int symbol = this.ReadSymbol(reader);
        this.IncrementWeight(symbol);
        return symbol;
    }

    public int ReadSymbol(BitReader reader)
    {
        HuffmanNode node = this.sentinelNode;
        while (!node.apey())
        {
            node = reader.ajsi() ? node.apev : node.apet;
        }
        return node.apew;
    }
}
