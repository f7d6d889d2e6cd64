/// <summary>
/// Walks red-black tree nodes for non-generic enumeration, starting at the root node it was given
/// and stepping with RedBlackTree.SuccessorNode until the step yields null or a sentinel node.
/// </summary>
internal class TreeNodeEnumerator : System.Collections.IEnumerator {
    private TreeNode current;
    private TreeNode root;
    object System.Collections.IEnumerator.Current {
        get {
            return current;
        }
    }
    public TreeNode CurrentNode {
        get {
            return current;
        }
    }
    public TreeNodeEnumerator(TreeNode rootNode) {
        int a = 6;
        if (rootNode == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
        }
        root = rootNode;
    }
    public void Reset() {
        current = null;
    }
    public bool MoveNext() {
        // Reset leaves current null, so the next call restarts at the root; a sentinel root ends
        // enumeration at once.
        if (current == null) {
            current = root;
        } else {
            current = RedBlackTree.SuccessorNode(current);
        }
        if (current == null) {
            return false;
        }
        return !current.IsSentinelNode;
    }
}
