/// <summary>
/// NodeFilter holds DOM-style filter result codes and whatToShow bit flags, one power of two for
/// each node type from 1 to 2048. AcceptNode returns true when whatToShow has the bit for the
/// node's type. A value of exactly -1, with every bit set, is accepted before the node type is
/// looked at. Otherwise each flag is tested together with its matching NodeType, and the method
/// returns false when none matches. For example, whatToShow 5 (1 | 4) accepts element and text
/// nodes but rejects a comment, since bit 128 is clear. AcceptNode returns a bool and does not use
/// the FilterAccept, FilterReject or FilterSkip codes.
/// </summary>
internal static class NodeFilter {
    public const short FilterAccept = 1;
    public const short FilterReject = 2;
    public const short FilterSkip = 3;
    public const int ShowAll = -1;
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
    internal static bool AcceptNode(Node3 node, int whatToShow) {
        if ((whatToShow & -1) == -1) {
            return true;
        }
        if (((whatToShow & 1) == 1)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element))
        {
            return true;
        }
        if (((whatToShow & 2) == 2)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Attribute))
        {
            return true;
        }
        if (((whatToShow & 4) == 4)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Text))
        {
            return true;
        }
        if (((whatToShow & 8) == 8)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.CDATA))
        {
            return true;
        }
        if (((whatToShow & 16) == 16)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.EntityReference))
        {
            return true;
        }
        if (((whatToShow & 32) == 32)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Entity))
        {
            return true;
        }
        if (((whatToShow & 64) == 64)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction))
        {
            return true;
        }
        if (((whatToShow & 128) == 128)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Comment))
        {
            return true;
        }
        if (((whatToShow & 256) == 256)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Document))
        {
            return true;
        }
        if (((whatToShow & 512) == 512)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.DocumentType))
        {
            return true;
        }
        if (((whatToShow & 1024) == 1024)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.DocumentFragment))
        {
            return true;
        }
        if (((whatToShow & 2048) == 2048)
                    && (node.GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Notation))
        {
            return true;
        }
        return false;
    }
}
