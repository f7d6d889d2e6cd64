// The 024 names of the three flags of the metafile playback host 015 PageRecorder (024 calls the host PageTextState): the converters
// (024 PdfToImageConverter, 062 PdfDocumentBase.PageContext) set IsSuppressed before they play a page, and 024 EmfPagePlayer reads IsClipped and
// ORs the record handler's transparency into IsTransparent where its 015 twin MetafileRenderer2 reads IsFrozen and ORs warnings into IsHidden.
partial class PageRecorder
{
    public bool IsSuppressed
    {
        get { return IsCollecting; }
        set { IsCollecting = value; }
    }

    public bool IsClipped
    {
        get { return IsFrozen; }
        set { IsFrozen = value; }
    }

    public bool IsTransparent
    {
        get { return IsHidden; }
        set { IsHidden = value; }
    }
}
