/*
 * Holds the node-filter return codes and one whatToShow bit per node kind, and Accepts tests a
 * node against such a mask. Each kind owns one power-of-two bit, so masks are combined with
 * bitwise OR. Accepts returns true as soon as the bit for the node's Kind is set.
 */
using System;
using NodeType = LanvoDex.General.Paper.Dom.NodeType;

internal static partial class NodeFilterFlags
{
    /// <summary>
    /// These are the codes a filter's AcceptNode returns; NameNodeFilter returns the first two.
    /// </summary>
    public const short FilterAccept = 1;
    public const short FilterReject = 2;
    public const short FilterSkip = 3;
    /// <summary>
    /// All bits are set, so this mask includes every kind, even bits beyond the listed ones.
    /// </summary>
    public const int ShowAll = -1;
    public const int ShowElement = 1;
    public const int ShowAttribute = 2;
    public const int ShowText = 4;
    public const int ShowCdataSection = 8;
    public const int ShowEntityReference = 16;
    public const int ShowEntity = 32;
    public const int ShowProcessingInstruction = 64;
    public const int ShowComment = 128;
    public const int ShowDocument = 256;
    public const int ShowDocumentType = 512;
    public const int ShowDocumentFragment = 1024;
    public const int ShowNotation = 2048;

    internal static bool Accepts(DomNode node, int whatToShow)
    {
        // Because ShowAll is -1, this holds only when whatToShow is exactly -1. Any other mask,
        // even 4095 with all twelve listed bits, goes to the per-kind tests below.
        if ((whatToShow & ShowAll) == ShowAll)
        {
            return true;
        }
        else if ((whatToShow & ShowElement) == ShowElement && node.Kind == NodeType.Element)
        {
            return true;
        }
        else if ((whatToShow & ShowAttribute) == ShowAttribute && node.Kind == NodeType.Attribute)
        {
            return true;
        }
        else if ((whatToShow & ShowText) == ShowText && node.Kind == NodeType.Text)
        {
            return true;
        }
        else if ((whatToShow & ShowCdataSection) == ShowCdataSection && node.Kind == NodeType.CDATA)
        {
            return true;
        }
        else if ((whatToShow & ShowEntityReference) == ShowEntityReference && node.Kind == NodeType.EntityReference)
        {
            return true;
        }
        else if ((whatToShow & ShowEntity) == ShowEntity && node.Kind == NodeType.Entity)
        {
            return true;
        }
        else if ((whatToShow & ShowProcessingInstruction) == ShowProcessingInstruction && node.Kind == NodeType.ProcessingInstruction)
        {
            return true;
        }
        else if ((whatToShow & ShowComment) == ShowComment && node.Kind == NodeType.Comment)
        {
            return true;
        }
        else if ((whatToShow & ShowDocument) == ShowDocument && node.Kind == NodeType.Document)
        {
            return true;
        }
        else if ((whatToShow & ShowDocumentType) == ShowDocumentType && node.Kind == NodeType.DocumentType)
        {
            return true;
        }
        else if ((whatToShow & ShowDocumentFragment) == ShowDocumentFragment && node.Kind == NodeType.DocumentFragment)
        {
            return true;
        }
        else if ((whatToShow & ShowNotation) == ShowNotation && node.Kind == NodeType.Notation)
        {
            return true;
        }
        else
        {
            // Reached when the node's Kind has no bit in the mask. Examples are an Attribute with
            // whatToShow 5 (ShowElement|ShowText), or any node with whatToShow 0.
            return false;
        }
    }
}
