/*
 * Shows the children of a node as a list without storing them. Indexing and counting both walk the
 * sibling chain from parent.GetFirstChild, so each call sees the current children and takes time
 * linear in their number.
 */
using System.Collections;
using System.Collections.Generic;
internal partial class NodeSequence : NodeCollectionBase {
    public NodeSequence(Node parentNode) {
        parent = parentNode;
    }
    public override Node this[int index] {
        get {
            // A negative index, like one past the end, returns null instead of throwing.
            if (index < 0) {
                return null;
            }
            Node node = parent.GetFirstChild();
            while (node != null) {
                if (index == 0) {
                    return node;
                }
                node = node.GetNextSibling();
                index--;
            }
            return null;
        }
    }
    public override int Count {
        get {
            int count = 0;
            Node node = parent.GetFirstChild();
            while (node != null) {
                count++;
                node = node.GetNextSibling();
            }
            return count;
        }
    }
    public override IEnumerator<Node> GetEnumerator() {
        return new NodeEnumerator(parent);
    }
}
