/// <summary>
/// Holds the filter result codes returned by node filters and the bit flags of a whatToShow mask,
/// one bit per node type. ShouldShow decides whether a node's type is selected by such a mask.
/// </summary>
internal static class NodeFilter
{
    public const short FilterAccept = 1;
    public const short FilterReject = 2;
    public const short FilterSkip = 3;
    /// <summary>
    /// -1 has every bit set in two's complement, so it selects every node type.
    /// </summary>
    public const int ShowAll = -1;
    /// <summary>
    /// Each Show constant is a distinct power of two, so masks are combined with |; for example,
    /// ShowElement | ShowText is 5.
    /// </summary>
    public const int ShowElement = 1;
    public const int ShowAttribute = 2;
    public const int ShowText = 4;
    public const int ShowCDataSection = 8;
    public const int ShowEntityReference = 16;
    public const int ShowEntity = 32;
    public const int ShowProcessingInstruction = 64;
    public const int ShowComment = 128;
    public const int ShowDocument = 256;
    public const int ShowDocumentType = 512;
    public const int ShowDocumentFragment = 1024;
    public const int ShowNotation = 2048;
    /// <summary>
    /// Tests the mask bit that belongs to the node's type. For example, a mask of 5 shows an
    /// element (5 &amp; 1 = 1) and text (5 &amp; 4 = 4) but not a comment (5 &amp; 128 = 0).
    /// </summary>
    internal static bool ShouldShow(DomNode node, int whatToShow)
    {
        switch (node.GetNodeType())
        {
            // The switch uses literal bit values that mirror the Show constants (256 here is
            // ShowDocument), so changing a constant means changing the matching literal too.
            case LanvoDex.General.Paper.Dom.NodeType.Document:
                {
                    if ((whatToShow & 256) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.Element:
                {
                    if ((whatToShow & 1) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.Attribute:
                {
                    if ((whatToShow & 2) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.Text:
                {
                    if ((whatToShow & 4) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.DocumentFragment:
                {
                    if ((whatToShow & 1024) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.EntityReference:
                {
                    if ((whatToShow & 16) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.Notation:
                {
                    if ((whatToShow & 2048) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.CDATA:
                {
                    if ((whatToShow & 8) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.DocumentType:
                {
                    if ((whatToShow & 512) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.Entity:
                {
                    if ((whatToShow & 32) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.Comment:
                {
                    if ((whatToShow & 128) != 0)
                    {
                        return true;
                    }
                    break;
                }
            case LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction:
                {
                    if ((whatToShow & 64) != 0)
                    {
                        return true;
                    }
                    break;
                }
        }
        // This line is reached when the type's bit is clear or the type has no case. Since
        // whatToShow & -1 equals whatToShow, it returns true only for a mask of exactly -1, which
        // lets types without a case through under ShowAll.
        return (whatToShow & -1) == -1;
    }
}
