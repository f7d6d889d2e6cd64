internal partial class ProcessingInstructionNode : DomNode
{
    protected internal ProcessingInstructionNode(string A_0, string A_1, Document A_2) : base(A_2)
    {
        // The target is set only here, while the data can be replaced later through Data(string).
        target = A_0;
        data = A_1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Target()
    {
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(string A_0)
    {
        data = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Name()
    {
        // A null target yields an empty name rather than null.
        if (target != null)
        {
            return (target);
        }
        return (string.Empty);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Value()
    {
        // Value comes from TextContent() rather than from the data field directly.
        return (this.TextContent());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType Kind()
    {
        return LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction;
    }

    public override DomNode Clone(bool A_0)
    {
        // The deep flag is ignored, and the owner document builds a new node with the current
        // target and data.
        return OwnerDocument().CreateProcessingInstruction(target, data);
    }
}
