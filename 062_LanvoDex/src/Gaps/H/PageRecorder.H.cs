// The 024 name of the first flag of the metafile playback host 015 PageRecorder (024 calls the host PageTextState): the converters
// (024 PdfToImageConverter, Gaps/C PdfDocumentBase.C) set IsSuppressed before they play a page; 015's name for it is IsCollecting.
partial class PageRecorder
{
    public bool IsSuppressed
    {
        get { return IsCollecting; }
        set { IsCollecting = value; }
    }
}
