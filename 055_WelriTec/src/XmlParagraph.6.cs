internal partial class XmlParagraph : WelriTec.Fields.ParagraphBase, FieldSource, WelriTec.Interface.IDocumentObject
{
    internal WelriTec.Fields.DocPicture AddPicture(bool flag)
    {
        // Only a PictureShape frame creates a picture. It first gets this paragraph's owner and
        // has this paragraph set as its parent. Any other frame, or no frame, returns null.
        if (Frame() is PictureShape)
        {
            ((WelriTec.OwnerHolder)Frame()).SetOwner(Owner);
            (Frame() as PictureShape).ParentObject = this;
            return (Frame() as PictureShape).CreatePicture(flag);
        }
        return null;
    }
}
