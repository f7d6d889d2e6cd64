using LanvoDex.General.Paper.Dom;

/// <summary>
/// Represents CDATASection 
/// </summary>
internal class CharacterDataNode : MutableText
{

    #region Constructors

    internal CharacterDataNode(string text, DomDocument doc)
        : base(text, doc)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the qualified name of the node
    /// </summary>
    public override string GetNodeName()
    {
        // The name comes from the owner document, so every node in one document reports the same
        // name.
        return GetOwnerDocument().CDataName;
    }

    /// <summary>
    /// Gets type of the node
    /// </summary>
    public override NodeType GetNodeType()
    {
        return NodeType.CDATA;
    }
    #endregion

    #region Methods
    /// <summary>
    /// The deep flag is ignored; the copy is built from the current text by the owner document.
    /// </summary>
    public override DomNode2 CloneNode(bool deep)
    {
        return GetOwnerDocument().CreateProcessingNode(this.Text);
    }
    #endregion
}
