internal partial class BodyLayouter
{
    /// <summary>
    /// Returns false unless currentNode is a paragraph that has laid-out children.
    /// </summary>
    internal bool HasIfFieldEndingInParagraph()
    {
        if (currentNode.GetItem() is WelriTec.Documents.Paragraph)
        {
            if (currentNode.GetChildren().Count > 0)
            {
                WelriTec.Documents.Paragraph paragraph = currentNode.GetItem() as WelriTec.Documents.Paragraph;
                WelriTec.Interface.IDocumentObjectCollection widgets = paragraph.WidgetCollection;
                foreach (object widget in widgets)
                {
                    // The first IfField that is typed as a Field and whose end mark belongs to
                    // this same paragraph makes the method return true. Fields that end in another
                    // paragraph, or that have no end, are skipped.
                    if (widget as WelriTec.Fields.IfField != null)
                    {
                        if ((widget as WelriTec.Fields.IfField).DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field)
                        {
                            if ((widget as WelriTec.Fields.IfField).End != null)
                            {
                                if ((widget as WelriTec.Fields.IfField).End.Owner == paragraph)
                                    return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
}
