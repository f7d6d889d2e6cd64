/// <summary>
/// Represents a clickable rectangle in a rendered page, visited through a Dispatcher. There are
/// three kinds. A string destination is either an external link or, when protocol-relative, an
/// internal jump with the leading character removed. A jump type gives a jump with page number -1.
/// A page number gives a PageNum jump. Only the string constructor sets destination, and only the
/// other two set the hyperlink and jump types.
/// </summary>
internal class PsHyperlink : PathElement2 {
    private readonly bool isJump;
    private string destination;
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType hyperlinkType;
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType jumpType;
    private readonly int pageNumber;
    public PsHyperlink(System.Drawing.RectangleF bounds, string destination) {
        this.bounds = System.Drawing.RectangleF.Empty;
        this.bounds = bounds;
        // For a protocol-relative destination, the first character is dropped and the rest is
        // passed through LocatedText.Sanitize before storing. Other destinations are stored
        // unchanged.
        if (UriResolver.IsProtocolRelative(destination)) {
            isJump = true;
            this.destination = LocatedText.Sanitize(destination.Substring(1));
            return;
        }
        isJump = false;
        this.destination = destination;
    }
    private readonly System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
    public PsHyperlink(System.Drawing.RectangleF bounds, LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType jumpType) {
        hyperlinkType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType.JumpLink;
        this.jumpType = jumpType;
        this.bounds = bounds;
        isJump = true;
        pageNumber = -1;
    }
    public PsHyperlink(System.Drawing.RectangleF bounds, int pageNumber) {
        hyperlinkType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType.JumpLink;
        jumpType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType.PageNum;
        this.bounds = bounds;
        isJump = true;
        this.pageNumber = pageNumber;
    }
    public override void Accept(Dispatcher dispatcher) {
        // Calls the dispatcher's Process overload, whereas PsLine uses Visit.
        dispatcher.Process(this);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.RectangleF Bounds() {
        return bounds;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsJump() {
        return isJump;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Destination() {
        return destination;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Destination(string value) {
        destination = value;
    }
}
