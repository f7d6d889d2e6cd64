/*
 * Defines the result codes a node filter returns and the whatToShow bit flags, and tests a node
 * against such a mask. ShouldShow checks each bit in turn against the node's type and returns true
 * at the first bit that is set and matches.
 */
using LanvoDex.General.Paper.Dom;

internal static class NodeFilterFlags
{
	/// <summary>
	/// Accept, reject and skip are the values a filter returns; NodeNameFilter returns 1 and 2.
	/// </summary>
	public const short FilterAccept = 1;

	public const short FilterReject = 2;

	public const short FilterSkip = 3;

	/// <summary>
	/// With all bits set, the shortcut in ShouldShow fires only when the mask is exactly -1,
	/// because masking with -1 leaves the mask unchanged.
	/// </summary>
	public const int ShowAll = -1;

	/// <summary>
	/// In ShouldShow this lowest bit selects element nodes.
	/// </summary>
	public const int ShowAllFlag = 1;

	public const int ShowAttribute = 2;

	public const int ShowText = 4;

	public const int ShowCdataSection = 8;

	public const int ShowEntityReference = 16;

	public const int ShowEntity = 32;

	public const int ShowProcessingInstruction = 64;

	public const int ShowComment = 128;

	public const int ShowDocument = 256;

	public const int ShowDocumentTypeBit = 512;

	public const int ShowDocumentFragment = 1024;

	public const int ShowNotation = 2048;

	/// <summary>
	/// For example, mask 132 (4 plus 128) on a comment node fails the text test, then passes the
	/// comment test and returns true. Mask 0 returns false for every node.
	/// </summary>
	internal static bool ShouldShow(DomNode2 node, int whatToShow)
	{
		if ((whatToShow & ShowAll) == ShowAll)
		{
			return true;
		}
		if ((whatToShow & ShowAllFlag) == ShowAllFlag && node.GetNodeType() == NodeType.Element)
		{
			return true;
		}
		if ((whatToShow & ShowAttribute) == ShowAttribute && node.GetNodeType() == NodeType.Attribute)
		{
			return true;
		}
		if ((whatToShow & ShowText) == ShowText && node.GetNodeType() == NodeType.Text)
		{
			return true;
		}
		if ((whatToShow & ShowCdataSection) == ShowCdataSection && node.GetNodeType() == NodeType.CDATA)
		{
			return true;
		}
		if ((whatToShow & ShowEntityReference) == ShowEntityReference && node.GetNodeType() == NodeType.EntityReference)
		{
			return true;
		}
		if ((whatToShow & ShowEntity) == ShowEntity && node.GetNodeType() == NodeType.Entity)
		{
			return true;
		}
		if ((whatToShow & ShowProcessingInstruction) == ShowProcessingInstruction && node.GetNodeType() == NodeType.ProcessingInstruction)
		{
			return true;
		}
		if ((whatToShow & ShowComment) == ShowComment && node.GetNodeType() == NodeType.Comment)
		{
			return true;
		}
		if ((whatToShow & ShowDocument) == ShowDocument && node.GetNodeType() == NodeType.Document)
		{
			return true;
		}
		if ((whatToShow & ShowDocumentTypeBit) == ShowDocumentTypeBit && node.GetNodeType() == NodeType.DocumentType)
		{
			return true;
		}
		if ((whatToShow & ShowDocumentFragment) == ShowDocumentFragment && node.GetNodeType() == NodeType.DocumentFragment)
		{
			return true;
		}
		if ((whatToShow & ShowNotation) == ShowNotation && node.GetNodeType() == NodeType.Notation)
		{
			return true;
		}
		return false;
	}
}
