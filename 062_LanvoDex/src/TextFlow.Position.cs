// The flow's current place as the element groups read it (ElementFlow, the twin of TextFlow, names it
// Cursor): the line and item the flow stands on.
internal partial class TextFlow
{
    internal ItemLocation Cursor
    {
        get { return new ItemLocation(lineIndex, itemIndex, this); }
    }
}
