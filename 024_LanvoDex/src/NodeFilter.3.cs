/// <summary>
/// Holds bit-mask constants for choosing node kinds and a test of whether a node's type is selected
/// by such a mask. Each Show constant other than ShowAll is a single bit that pairs with one node
/// type checked in AcceptsNode. Masks are built by OR-ing these bits, and ShowAll (-1) has every
/// bit set.
/// </summary>
internal static class NodeFilter
{
    public const short ShortCodeOne = 1;

    public const short ShortCodeTwo = 2;

    public const short ShortCodeThree = 3;

    /// <summary>
    /// With all bits set, AcceptsNode accepts a node of any type, including types not listed here.
    /// </summary>
    public const int ShowAll = -1;

    /// <summary>
    /// The bits combine with bitwise OR; for example, ShowElement | ShowText gives 5.
    /// </summary>
    public const int ShowElement = 1;

    public const int ShowAttribute = 2;

    public const int ShowText = 4;

    public const int ShowCdata = 8;

    public const int ShowEntityReference = 0x10;

    public const int ShowEntity = 0x20;

    public const int ShowProcessingInstruction = 0x40;

    public const int ShowComment = 0x80;

    public const int ShowDocument = 0x100;

    public const int ShowDocumentType = 0x200;

    public const int ShowDocumentFragment = 0x400;

    public const int ShowNotation = 0x800;

    /// <summary>
    /// Returns true when the bit for the node's type is set in whatToShow, or when whatToShow is
    /// -1. For example, a Text node with whatToShow 5 passes because 5 &amp; 4 == 4, while a
    /// Comment node with the same mask fails because 5 &amp; 0x80 == 0.
    /// </summary>
    internal static bool AcceptsNode(DomNode node, int whatToShow)
    {
        // The condition negates an OR of per-type tests and is false as soon as one type test
        // succeeds. The last term, (whatToShow & -1) != -1, is false only when whatToShow equals
        // -1, so a type outside the list still passes in that case.
        if ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Attribute) && ((whatToShow & 2) == 2))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Text) && ((whatToShow & 4) == 4))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.CDATA) && ((whatToShow & 8) == 8))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.EntityReference) && ((whatToShow & 0x10) == 0x10))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Entity) && ((whatToShow & 0x20) == 0x20))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction) && ((whatToShow & 0x40) == 0x40))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Comment) && ((whatToShow & 0x80) == 0x80))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Document) && ((whatToShow & 0x100) == 0x100))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.DocumentType) && ((whatToShow & 0x200) == 0x200))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.DocumentFragment) && ((whatToShow & 0x400) == 0x400))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Notation) && ((whatToShow & 0x800) == 0x800))) && ((!((node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Element) && ((whatToShow & 1) == 1))) && ((whatToShow & -1) != -1)))))))))))))
        {
            return false;
        }
        return true;
    }
}
