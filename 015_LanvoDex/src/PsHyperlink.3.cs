/// <summary>
/// Drawable hyperlink area for the Ps rendering path, handed to an ElementVisitor2 through Accept.
/// A link built from a string target is internal or external depending on
/// UriHelper.IsSpecialScheme. Links built from a jump type or a page number are always internal
/// jump links. Those two constructors leave the destination unset.
/// </summary>
internal class PsHyperlink : IDrawable
{
    public System.Drawing.RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    public bool IsInternal
    {
        get
        {
            return isInternal;
        }
    }

    public string Destination
    {
        get
        {
            return destination;
        }

        set
        {
            destination = value;
        }
    }

    public PsHyperlink(System.Drawing.RectangleF bounds, string target)
    {
        this.bounds = bounds;
        // For an internal target, the first character is dropped and the rest goes through
        // ScriptAction.Sanitize. A target of n characters therefore yields a destination built
        // from its last n − 1 characters. Any other target is kept exactly as given.
        if (UriHelper.IsSpecialScheme(target))
        {
            isInternal = true;
            destination = ScriptAction.Sanitize(target.Substring(1));
            return;
        }

        isInternal = false;
        destination = target;
    }

    private readonly bool isInternal;
    private string destination;
    /// <summary>
    /// Destination stays public and settable, so it can replace the value chosen at construction.
    /// </summary>
    private readonly System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType hyperlinkType;
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType jumpType;
    private readonly int pageNumber;
    /// <summary>
    /// Page number −1 marks a jump given by type rather than by page. This constructor, like the
    /// page one, leaves destination null.
    /// </summary>
    public PsHyperlink(System.Drawing.RectangleF bounds, LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType jumpType)
    {
        hyperlinkType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType.JumpLink;
        this.jumpType = jumpType;
        this.bounds = bounds;
        isInternal = true;
        pageNumber = -1;
    }

    public PsHyperlink(System.Drawing.RectangleF bounds, int pageNumber)
    {
        hyperlinkType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType.JumpLink;
        // Storing PageNum as the jump type ties this link to the given page number.
        jumpType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType.PageNum;
        this.bounds = bounds;
        isInternal = true;
        this.pageNumber = pageNumber;
    }

    public override void Accept(ElementVisitor2 visitor)
    {
        visitor.__n785f3ec7eb32f30b90cd0fcf(this);
    }
}
