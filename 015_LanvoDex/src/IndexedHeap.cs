/// <summary>
/// Keeps a complete binary tree in an array, where node i has its parent at i/2 and its children at
/// 2i and 2i+1, and the leaves carry integer keys and counts. SelectMin walks from the root,
/// steered by bits from a BitReader2, until it reaches a leaf. Dequeue then calls Touch, which
/// raises the counts along that leaf's path and swaps nodes into lower array slots as counts grow,
/// so the bit path for a key changes with the keys seen.
/// </summary>
internal class IndexedHeap {
    private readonly HeapNode[] nodes;
    private readonly HeapNode root;
    private readonly System.Collections.Hashtable lookup = new System.Collections.Hashtable();
    public IndexedHeap(int leafCount) {
        // Slot 0 stays empty so the index arithmetic works. For leafCount 4, slots 1 to 3 are
        // inner nodes and slots 4 to 7 are leaves with keys 0 to 3, each starting at count 1.
        int size = 2 * leafCount;
        nodes = new HeapNode[size];
        for (int i = 1; i < size; i++) {
            HeapNode node = new HeapNode();
            node.akdz = i;
            nodes[i] = node;
        }
        for (int i = 1; i < size; i++) {
            HeapNode node = nodes[i];
            if (i > 1) {
                node.akeb = nodes[i / 2];
            }
            if (i < leafCount) {
                node.akea = nodes[2 * i];
                node.akec = nodes[2 * i + 1];
            } else {
                node.aked = i - leafCount;
                node.akee = 1;
                lookup.Add(node.aked, node);
            }
        }
        root = nodes[1];
        root.akeg();
    }
    public void Touch(int key) {
        int target;
        // The key must be one of the leaf keys 0 to leafCount-1, since only those are in lookup.
        HeapNode node = (HeapNode)lookup[key];
        while (true) {
            node.akee++;
            if (node == root) {
                return;
            }
            // The slot just before the node held the node's old count. The node therefore moves to
            // the first slot of the run of lower slots whose counts are now below its own, which
            // keeps it ahead of smaller counts.
            if (nodes[node.akdz - 1].akee == node.akee - 1) {
                target = node.akdz - 1;
                while (nodes[target - 1].akee < node.akee) {
                    target--;
                }
                Swap(node.akdz, target);
            }
            node = node.akeb;
        }
    }
    private void Swap(int first, int second) {
        HeapNode firstNode = nodes[first];
        HeapNode secondNode = nodes[second];
        nodes[first] = secondNode;
        nodes[second] = firstNode;
        nodes[first].akdz = first;
        nodes[second].akdz = second;
        Relink(firstNode, secondNode);
    }
    private void Relink(HeapNode first, HeapNode second) {
        HeapNode firstParent = first.akeb;
        HeapNode secondParent = second.akeb;
        if (firstParent.akea != first) {
            firstParent.akeg(second);
        } else {
            firstParent.akef(second);
        }
        if (secondParent.akea != second) {
            secondParent.akeg(first);
        } else {
            secondParent.akef(first);
        }
    }
    public int Dequeue(BitReader2 reader) {
        int key = SelectMin(reader);
        Touch(key);
        return key;
    }
    public int SelectMin(BitReader2 reader) {
        HeapNode node = root;
        while (!node.akef()) {
            bool bit = reader.afsz();
            if (bit) {
                node = node.akec;
            } else {
                node = node.akea;
            }
        }
        return node.aked;
    }
}
