// The font cache of the metafile image under its callers' names: Owner (024 PdfToImageConverter, 062 PdfDocumentBase:
// bounds.Owner = DocumentFontCache), Target (062 RenderContext) and FontProvider() (015 EmfPlusRecordReader2), all for CreateFont.
internal partial class MetafileImage
{
    internal PdfFontCache Owner
    {
        get { return GetOwner(); }
        set { SetOwner(value); }
    }

    internal PdfFontCache Target
    {
        get { return GetOwner(); }
    }

    internal PdfFontCache FontProvider()
    {
        return GetOwner();
    }
}
