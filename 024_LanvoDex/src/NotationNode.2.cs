/// <summary>
/// Holds a notation's name and its public and system identifiers, and reports NodeType.Notation.
/// The stored name is the value returned by oc.ajlt().Add(name_), not name_ itself; both
/// identifiers are kept exactly as passed, null included.
/// </summary>
internal class NotationNode : Node3 {
    private string m_sName;
    private string m_sPublicId;
    private string m_sSystemId;

    internal NotationNode(string name_, string publicId_, string systemId_,
                          Document2 oc) : base(oc) {
        this.m_sName = oc.ajlt().Add(name_);
        this.m_sPublicId = publicId_;
        this.m_sSystemId = systemId_;
    }

    public string PublicId {
        get { return this.m_sPublicId; }
    }

    public string SystemId {
        get { return this.m_sSystemId; }
    }

    public override string Name {
        get { return this.m_sName; }
    }

    public override LanvoDex.General.Paper.Dom.NodeType NodeType {
        get { return LanvoDex.General.Paper.Dom.NodeType.Notation; }
    }
}
