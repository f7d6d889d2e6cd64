/*
 * Records a clickable link region on the page. A link may point to a named target, which can be
 * internal or external, to a jump of a given kind, or to a page number. The string constructor
 * decides whether the link is internal, and for an internal link it decodes the bookmark name.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class HyperlinkNode : RenderNode
{
	public HyperlinkNode(RectangleF bounds, string target)
	{
		this.bounds = bounds;
		// For an internal link the first character is dropped before BookmarkNode.DecodeName is
		// applied. An external target is stored unchanged.
		if (LinkUtil.IsInternalLink(target))
		{
			this.isInternal = true;
			this.target = BookmarkNode.DecodeName(target.Substring(1));
			return;
		}
		this.isInternal = false;
		this.target = target;
	}

	public HyperlinkNode(RectangleF bounds, ApsJumpType jumpType)
	{
		this.hyperlinkType = ApsHyperlinkType.JumpLink;
		this.jumpType = jumpType;
		this.bounds = bounds;
		this.isInternal = true;
		// -1 marks that this jump has no page number.
		this.pageNumber = -1;
	}

	public HyperlinkNode(RectangleF bounds, int pageNumber)
	{
		this.hyperlinkType = ApsHyperlinkType.JumpLink;
		this.jumpType = ApsJumpType.PageNum;
		this.bounds = bounds;
		this.isInternal = true;
		this.pageNumber = pageNumber;
	}

	public override void Accept(NodeVisitor visitor)
	{
		// The visitor's Exit overload handles this node. Enter is not called.
		visitor.Exit(this);
	}

	public RectangleF Bounds()
	{
		return this.bounds;
	}

	public bool IsInternal()
	{
		return this.isInternal;
	}

	public string Target()
	{
		return this.target;
	}

	/// <summary>
	/// This is the only field that can change after construction.
	/// </summary>
	public void Target(string value)
	{
		this.target = value;
	}

	private readonly RectangleF bounds = RectangleF.Empty;

	private readonly bool isInternal;

	private string target;

	private readonly ApsHyperlinkType hyperlinkType;

	private readonly ApsJumpType jumpType;

	private readonly int pageNumber;
}
