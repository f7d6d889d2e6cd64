internal partial class XmlParagraph : WelriTec.Fields.ParagraphBase, FieldSource, WelriTec.Interface.IDocumentObject
{
    void IDrawable.Draw(LayoutContext context, RenderTarget target)
    {
        // Drawing is delegated entirely to the frame shape, so nothing is drawn without one.
        if (Frame() != null)
        {
            Frame().DrawImpl(context, target);
        }
    }
    /// <summary>
    /// Overlay drawing does nothing for this item.
    /// </summary>
    void IDrawable.DrawOverlay(LayoutContext context, RenderTarget target)
    {
    }
}
