internal partial class XmlParagraph : WelriTec.Fields.ParagraphBase, FieldSource, WelriTec.Interface.IDocumentObject
{
    protected override void CreateLayoutInfo()
    {
        m_layoutInfo = new LayoutContainer();
        // A paragraph carrying a picture or a frame gets a hidden layout container. Otherwise the
        // container keeps its default visibility.
        if (Picture() != null)
        {
            m_layoutInfo.SetVisible(false);
            return;
        }
        if (Frame() != null)
        {
            m_layoutInfo.SetVisible(false);
            return;
        }
    }
}
