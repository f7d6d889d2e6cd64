/*
 * Holds a link area and its target for the element visitor; a string target becomes either an
 * internal marker name or an external destination, while the other two constructors make jump
 * links to a jump kind or to a page number.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class HyperlinkAnnotation : IElement
{
    private readonly RectangleF bounds = System.Drawing.RectangleF.Empty;
    private readonly bool isInternal;
    private string destination;

    private readonly ApsHyperlinkType linkType;
    private readonly ApsJumpType jumpType;
    private readonly int pageNumber;

    /// <summary>
    /// linkType, jumpType and pageNumber keep their default values here; only this string-target
    /// form sets destination.
    /// </summary>
    public HyperlinkAnnotation(RectangleF area, string target)
    {
        bounds = area;
        if (LinkHelper.IsInternalLink(target))
        {
            isInternal = true;
            // The first character is dropped before normalizing, so only the name after it is
            // kept.
            destination = MarkerElement.NormalizeName(target.Substring(1));
        }
        else
        {
            isInternal = false;
            destination = target;
        }
    }

    public HyperlinkAnnotation(RectangleF area, ApsJumpType jump)
    {
        linkType = ApsHyperlinkType.JumpLink;
        jumpType = jump;
        bounds = area;
        isInternal = true;
        pageNumber = -1;
    }

    public HyperlinkAnnotation(RectangleF area, int page)
    {
        linkType = ApsHyperlinkType.JumpLink;
        jumpType = ApsJumpType.PageNum;
        bounds = area;
        isInternal = true;
        pageNumber = page;
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitHyperlink(this);
    }

    public RectangleF Bounds
    {
        get { return bounds; }
    }

    public bool IsInternal
    {
        get { return isInternal; }
    }

    public string Destination
    {
        get { return destination; }
        // Destination is the only value that can change after construction.
        set { destination = value; }
    }
}
