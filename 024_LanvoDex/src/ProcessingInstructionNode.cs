/// <summary>
/// Represents a processing instruction node that reports the ProcessingInstruction node type. Its
/// string value is read from the object returned by igy(), and copying asks that same object to
/// create a new processing instruction.
/// </summary>
internal class ProcessingInstructionNode : NodeBase
{
    internal ProcessingInstructionNode(string name, DocumentNode document)
        : base(name, document)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string __n5feceb66ffc86f38d952786c()
    {
        return igy().afnw;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType NodeType()
    {
        return LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction;
    }

    public override DomNode __n5feceb66ffc86f38d952786c(bool deep)
    {
        return igy().CreateProcessingInstruction(__nef2d127de37b942baad06145());
    }
}
