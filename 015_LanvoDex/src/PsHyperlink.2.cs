/*
 * Holds a rectangular link area that either points at a string target or jumps by jump type or
 * page number, and passes itself to IElementVisitor.VisitHyperlink.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class PsHyperlink : ContentElement
{
    private readonly bool isJump;
    private string target;

    private readonly RectangleF bounds = RectangleF.Empty;

    private readonly ApsHyperlinkType hyperlinkType;
    private readonly ApsJumpType jumpType;
    private readonly int pageNumber;

    /// <summary>
    /// A reference accepted by UriPathHelper.StartsWithLongScheme becomes a jump whose target is
    /// MarkerElement.Decode of the text after its first character. Any other reference is stored
    /// unchanged. This constructor leaves hyperlinkType, jumpType and pageNumber at their defaults.
    /// </summary>
    public PsHyperlink(RectangleF dimensions, string reference)
    {
        this.bounds = dimensions;
        if (UriPathHelper.StartsWithLongScheme(reference))
        {
            isJump = true;
            target = MarkerElement.Decode(reference.Substring(1));
        }
        else
        {
            isJump = false;
            target = reference;
        }
    }

    public PsHyperlink(RectangleF dimensions, ApsJumpType jumpType)
    {
        this.hyperlinkType = ApsHyperlinkType.JumpLink;
        this.jumpType = jumpType;
        this.bounds = dimensions;
        this.isJump = true;
        // The page number is -1 here, whereas the page-number constructor stores its argument.
        this.pageNumber = -1;
    }

    public PsHyperlink(RectangleF dimensions, int pageNumber)
    {
        this.hyperlinkType = ApsHyperlinkType.JumpLink;
        this.jumpType = ApsJumpType.PageNum;
        this.bounds = dimensions;
        this.isJump = true;
        this.pageNumber = pageNumber;
    }

    public override void Accept(IElementVisitor processor)
    {
        processor.VisitHyperlink(this);
    }


    public RectangleF Bounds
    {
        get { return bounds; }
    }

    public bool IsJump
    {
        get { return isJump; }
    }

    public string Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }
}
