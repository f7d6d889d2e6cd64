/*
 * Models a clickable rectangle on a page whose target is either a destination string or a jump,
 * set up by one of three constructors and passed to a shape visitor through Accept. Getters expose
 * the bounds, the internal flag and the destination; the destination is the only field that can
 * change after construction.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class HyperlinkAnnotation : ContentElement
{
    readonly bool isInternal;
    string destination;
    private readonly ApsHyperlinkType hyperlinkType;
    private readonly ApsJumpType jumpType;
    private readonly int pageNumber;
    readonly RectangleF bounds = RectangleF.Empty;

    public HyperlinkAnnotation(RectangleF bounds, string uri)
    {
        this.bounds = bounds;
        // When DestinationHelper.ᜇ accepts the uri, the link is internal and the uri's first
        // character is dropped before normalizing. Otherwise the uri is stored unchanged as an
        // external target. This constructor leaves hyperlinkType, jumpType and pageNumber at their
        // defaults.
        if (DestinationHelper.ᜇ(uri))
        {
            this.isInternal = true;
            this.destination = DestinationNormalizer.ᜀ(uri.Substring(1));
        }
        else
        {
            this.isInternal = false;
            this.destination = uri;
        }
    }

    public HyperlinkAnnotation(RectangleF bounds, ApsJumpType jumpType)
    {
        this.hyperlinkType = ApsHyperlinkType.JumpLink;
        this.jumpType = jumpType;
        this.bounds = bounds;
        this.isInternal = true;
        // Unlike the page-number constructor, which stores its argument with PageNum, this one
        // stores -1.
        this.pageNumber = -1;
    }

    public HyperlinkAnnotation(RectangleF bounds, int pageNum)
    {
        this.hyperlinkType = ApsHyperlinkType.JumpLink;
        this.jumpType = ApsJumpType.PageNum;
        this.bounds = bounds;
        this.isInternal = true;
        this.pageNumber = pageNum;
    }

    public override void Accept(IShapeVisitor context)
    {
        context.ᜁ(this);
    }

    public RectangleF Bounds()
    {
        return this.bounds;
    }

    public bool IsInternal()
    {
        return this.isInternal;
    }

    public string Destination()
    {
        return this.destination;
    }

    public void SetDestination(string value)
    {
        this.destination = value;
    }
}
