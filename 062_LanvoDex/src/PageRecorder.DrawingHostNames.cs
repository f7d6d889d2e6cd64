// The 062 member names of the metafile playback host 015 PageRecorder (062 calls it DrawingHost).
/// <summary>
/// The names the 062 metafile sessions (DrawingSessionBase, BoundsCalculator2, RecordReader2) call on
/// their host. The 015 copies of those sessions (CaptureBase, MetafilePlayer2, EmfRecordHandlerBase)
/// read and set IsHidden in the same three places: stop early when set and the session is ready,
/// set on a failed load, set on an unsupported raster operation.
/// </summary>
partial class PageRecorder
{
    public bool CanStopEarly()
    {
        return IsHidden;
    }

    public void SetFailed(bool value)
    {
        IsHidden = value;
    }

    public void SetHasCompressedImage(bool value)
    {
        IsHidden = value;
    }
}
