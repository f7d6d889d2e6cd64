// Class held by no folder: a node of the red-black trees RedBlackTree and SortedMap keep their entries in,
// written from them (one names the links as properties Up/Left/Right, the other as Get/Set methods; both
// reach the same fields). The header (sentinel) node has no key; new nodes are red, as insertion needs.
using Spire.CompoundFile.XLS.Net;

internal class TreeNode
{
    private TreeNode left;
    private TreeNode right;
    private TreeNode up;
    private object key;
    private object value;
    private NodeColor color;
    private bool isHeader;

    internal TreeNode(TreeNode left, TreeNode parent, TreeNode right, object key, object value)
        : this(left, parent, right, key, value, NodeColor.Red)
    {
    }

    internal TreeNode(TreeNode left, TreeNode parent, TreeNode right, object key, object value, NodeColor color)
    {
        this.left = left;
        this.up = parent;
        this.right = right;
        this.key = key;
        this.value = value;
        this.color = color;
    }

    internal TreeNode Left
    {
        get { return left; }
        set { left = value; }
    }

    internal TreeNode Right
    {
        get { return right; }
        set { right = value; }
    }

    // The parent link.
    internal TreeNode Up
    {
        get { return up; }
        set { up = value; }
    }

    internal NodeColor Color
    {
        get { return color; }
        set { color = value; }
    }

    internal object Key
    {
        get { return key; }
        set { key = value; }
    }

    internal object Value
    {
        get { return value; }
        set { this.value = value; }
    }

    internal bool IsSentinelNode
    {
        get { return isHeader; }
        set { isHeader = value; }
    }

    internal TreeNode GetLeft()
    {
        return left;
    }

    internal void SetLeft(TreeNode node)
    {
        left = node;
    }

    internal TreeNode GetRight()
    {
        return right;
    }

    internal void SetRight(TreeNode node)
    {
        right = node;
    }

    internal TreeNode GetParent()
    {
        return up;
    }

    internal void SetParent(TreeNode node)
    {
        up = node;
    }

    internal NodeColor GetColor()
    {
        return color;
    }

    internal void SetColor(NodeColor value)
    {
        color = value;
    }

    internal object GetKey()
    {
        return key;
    }

    internal object GetValue()
    {
        return value;
    }

    internal void SetValue(object value)
    {
        this.value = value;
    }

    internal bool IsHeader()
    {
        return isHeader;
    }

    internal void SetHeader(bool value)
    {
        isHeader = value;
    }
}
