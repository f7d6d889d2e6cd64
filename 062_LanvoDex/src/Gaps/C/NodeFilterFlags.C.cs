using LanvoDex.General.Paper.Dom;

// The whatToShow test of the Get*-method DOM (015 NodeWalker/FilteredNodeWalker call ShouldShow on DomNode2): the same test
// as Accepts (the property-naming DomNode half) over DomNode2.GetNodeType(), as 015 NodeFilterFlags.cs, the other copy of
// this class, writes it.
internal static partial class NodeFilterFlags
{
    internal static bool ShouldShow(DomNode2 node, int whatToShow)
    {
        if ((whatToShow & ShowAll) == ShowAll)
            return true;
        switch (node.GetNodeType())
        {
            case NodeType.Element: return (whatToShow & ShowElement) == ShowElement;
            case NodeType.Attribute: return (whatToShow & ShowAttribute) == ShowAttribute;
            case NodeType.Text: return (whatToShow & ShowText) == ShowText;
            case NodeType.CDATA: return (whatToShow & ShowCdataSection) == ShowCdataSection;
            case NodeType.EntityReference: return (whatToShow & ShowEntityReference) == ShowEntityReference;
            case NodeType.Entity: return (whatToShow & ShowEntity) == ShowEntity;
            case NodeType.ProcessingInstruction: return (whatToShow & ShowProcessingInstruction) == ShowProcessingInstruction;
            case NodeType.Comment: return (whatToShow & ShowComment) == ShowComment;
            case NodeType.Document: return (whatToShow & ShowDocument) == ShowDocument;
            case NodeType.DocumentType: return (whatToShow & ShowDocumentType) == ShowDocumentType;
            case NodeType.DocumentFragment: return (whatToShow & ShowDocumentFragment) == ShowDocumentFragment;
            case NodeType.Notation: return (whatToShow & ShowNotation) == ShowNotation;
            default: return false;
        }
    }
}
