internal partial class XmlParagraph : WelriTec.Fields.ParagraphBase, FieldSource, WelriTec.Interface.IDocumentObject
{
    public System.Drawing.SizeF GetSize(LayoutContext context)
    {
        // The size comes only from the frame shape. Without a frame, SizeF.Empty is returned.
        if (Frame() != null)
        {
            return Frame().GetSizeF();
        }
        return System.Drawing.SizeF.Empty;
    }
}
