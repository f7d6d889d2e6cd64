/// <summary>
/// Enumerates red-black nodes, starting from a first node that must not be null. The first MoveNext
/// yields that node, and later calls step on through RedBlackMap.SuccessorOf. MoveNext returns
/// false at a null successor, or when the node's ahml() is true. Reset clears the position, so
/// enumeration restarts at the first node.
/// </summary>
internal class NodeEnumerator : System.Collections.IEnumerator {
    private RedBlackNode current;
    private RedBlackNode first;
    object System.Collections.IEnumerator.Current {
        get {
            return current;
        }
    }
    public RedBlackNode CurrentNode {
        get {
            return current;
        }
    }
    public NodeEnumerator(RedBlackNode first) {
        if (first == null) {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 4));
        }
        this.first = first;
    }
    public void Reset() {
        current = null;
    }
    public bool MoveNext() {
        if (current == null) {
            current = first;
        } else {
            current = RedBlackMap.SuccessorOf(current);
        }
        if (current == null) {
            return false;
        }
        return !current.ahml();
    }
}
