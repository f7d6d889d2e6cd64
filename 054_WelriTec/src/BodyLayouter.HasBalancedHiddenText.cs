internal partial class BodyLayouter
{
    /// <summary>
    /// Requires a non-null currentNode. Returns false for a non-paragraph or a node without
    /// laid-out children.
    /// </summary>
    internal bool HasBalancedHiddenText()
    {
        if (currentNode.GetItem() is WelriTec.Documents.Paragraph)
        {
            if (currentNode.GetChildren().Count > 0)
            {
                WelriTec.Documents.Paragraph paragraph = currentNode.GetItem() as WelriTec.Documents.Paragraph;
                WelriTec.Interface.IDocumentObjectCollection widgets = paragraph.WidgetCollection;
                int hiddenCount = 0;
                int textRangeCount = 0;
                foreach (object widget in widgets)
                {
                    if (widget as WelriTec.Fields.TextRange != null)
                    {
                        if ((widget as WelriTec.Fields.TextRange).CharacterFormat.Hidden)
                            hiddenCount++;
                        textRangeCount++;
                    }
                }
                // A paragraph with no TextRange widgets gives 0 == 0 and so counts as balanced.
                // With one visible and one hidden range, 1 != 2 gives false.
                return hiddenCount == textRangeCount;
            }
        }
        return false;
    }
}
