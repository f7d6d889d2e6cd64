using LanvoDex.General.Paper.Dom;

/// <summary>
/// 表示文档中注释类型的节点。
/// </summary>
internal class DocumentTypeNode : PaperNodeBase
{
    /// <summary>
    /// 初始化 <see cref="DocumentTypeNode"/> 类的新实例。
    /// </summary>
    /// <param name="value">节点的值。</param>
    /// <param name="doc">用于创建节点的 <see cref="DocumentNode"/>。</param>
    internal DocumentTypeNode(string value, DomDocument doc) : base(value, doc)
    { }

    /// <summary>
    /// 获取节点的名称。
    /// </summary>
    public override string Title
    {
        get
        {
            // The name follows the owning document's prefix, not this node's value.
            return GetOwnerDocument().prefix;
        }
    }

    /// <summary>
    /// 获取表示节点类型的 <see cref="NodeType"/> 。
    /// </summary>
    public override NodeType Kind
    {
        get
        {
            return NodeType.Comment;
        }
    }

    /// <summary>
    /// 创建当前节点的副本。
    /// </summary>
    /// <param name="deep">
    /// true 用于复制当前节点及其下面的完整子树;否则为 false，用于只复制当前节点。 对于 <see cref="DocumentTypeNode"/> 节点，
    /// 该参数将被忽略，因为该节点没有子节点。
    /// </param>
    /// <returns>新的 <see cref="DomNode"/> 节点。</returns>
    public override DomNode NodeAt(bool deep)
    {
        // Ignores deep; the owner document builds the copy from this node's value only, so the
        // copy belongs to the same document.
        return GetOwnerDocument().CreateDocumentType(GetValue());
    }
}
