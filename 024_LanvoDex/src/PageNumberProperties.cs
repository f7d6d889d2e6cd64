/*
 * Wraps a signed twips value as a leaf node whose single property is the text of annl() and which
 * has no children.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
internal class PageNumberProperties : SignedTwips
{
    internal PageNumberProperties(int value) : base(value)
    {
    }

    public override ActionItem[] GetProperties()
    {
        ActionItem[] baseElements = new ActionItem[] { new ActionItem(PdfNamedAction.b("", 18), annl().ToString()) };
        return baseElements;
    }

    public override ActionEntry[] GetChildren()
    {
        return new ActionEntry[0];
    }
}
