using LanvoDex.General.Paper.Dom;

/// <summary>
/// Represents the processing instruction node
/// </summary>
internal partial class NamedTextNode : DomNode2
{
    private readonly string name;
    private string data;

    #region Constructors

    /// <summary>
    /// The target is fixed at construction; only the data can change later through Text.
    /// </summary>
    protected internal NamedTextNode(string target, string data, DomDocument doc)
        : base(doc)
    {
        this.name = target;
        this.data = data;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the target
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
    }

    /// <summary>
    /// Gets or sets the content
    /// </summary>
    public string Text
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    /// <summary>
    /// Gets name of the current node 
    /// </summary>
    public override string GetNodeName()
    {
        // A null target is reported as an empty name rather than null.
        if (name != null)
        {
            return name;
        }
        return string.Empty;
    }

    /// <summary>
    /// The value reported is the node name, not the instruction's data.
    /// </summary>
    public override string GetNodeValue()
    {
        return this.GetNodeName();
    }

    /// <summary>
    /// Gets type of the current node
    /// </summary>
    public override NodeType GetNodeType()
    {
        return NodeType.ProcessingInstruction;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Creates a duplicate of this node
    /// </summary>
    /// <returns>The cloned node</returns>
    public override DomNode2 CloneNode(bool deep)
    {
        // The deep flag is ignored; a clone always carries the same target and data and belongs to
        // the same owner document.
        return GetOwnerDocument().CreateNamespaceNode(name, data);
    }
    #endregion
}
