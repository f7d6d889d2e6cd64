internal partial class BodyLayouter
{
    /// <summary>
    /// Returns false for a non-paragraph or a paragraph node without laid-out children.
    /// </summary>
    internal bool HasTextOrColumnBreak()
    {
        if (currentNode.GetItem() is WelriTec.Documents.Paragraph)
        {
            if (currentNode.GetChildren().Count > 0)
            {
                WelriTec.Documents.Paragraph paragraph = currentNode.GetItem() as WelriTec.Documents.Paragraph;
                WelriTec.Interface.IDocumentObjectCollection widgets = paragraph.WidgetCollection;
                foreach (object widget in widgets)
                {
                    if (widget as WelriTec.Fields.TextRange != null)
                    {
                        // The first TextRange whose type is TextRange answers true, wherever it
                        // sits among the widgets.
                        if ((widget as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
                            return true;
                    }
                    // A break counts only as the paragraph's sole widget. A column break next to
                    // other widgets never answers true by itself.
                    if (widgets.Count == 1 && widget as WelriTec.Break != null)
                    {
                        if ((widget as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
                            return true;
                    }
                }
            }
        }
        return false;
    }
}
