/// <summary>
/// Turns metafile records from the image's stream into a document node, leaving per-record handling
/// and the result to subclasses. CreateDecoder creates the readers, calls BeginPlayback once, then
/// EndPlayback for each record, and returns BuildResult; Dispose releases those readers.
/// </summary>
internal abstract class RecordReader2 : DrawingSessionBase, System.IDisposable {
    protected MetafileReader Input;
    protected EmfRecordReader Records;
    protected abstract void BeginPlayback();

    protected abstract void EndPlayback();

    protected abstract DocumentNode BuildResult();

    protected RecordReader2(MetafileImage A_0, DrawingHost A_1)
         : base(A_0, A_1) { }

    public override void Dispose() {
        base.Dispose();
        Input.ReleaseResources();
        Records.Dispose();
    }

    protected override DocumentNode CreateDecoder() {
        System.IO.Stream at;

        at = Stream().GetStream();
        at.Position = Stream().GetDataOffset();

        Input = new MetafileReader(at);
        Records = new EmfRecordReader(Input);

        BeginPlayback();

        while (at.Position < at.Length)
        {
            if (Host().CanStopEarly() && IsReady()) break;

            // Fewer than 8 bytes cannot hold a record header, so trailing bytes end playback.
            if (at.Position + 8 > at.Length) break;

            Records.ReadHeader();

            // A size below the 8-byte header cannot move past it, so such records stop the loop.
            if (Records.RecordSize() < 8) break;

            if (Records.RecordType() == 0) break;

            if (Records.RecordType() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfEOF)
            {
                break;
            }

            EndPlayback();

            // Moves to the end given by the header, whatever EndPlayback consumed.
            Records.SeekToRecordEnd();
        }
        return BuildResult();
    }
}
