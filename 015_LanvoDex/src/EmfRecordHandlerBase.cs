/*
 * Plays the records of an embedded metafile from the resource's stream. PlayRecords seeks to the
 * payload offset, creates the readers and calls OnBegin. It then reads headers one record at a
 * time, calling OnEnd for each record before seeking past it, and finally returns BuildResult.
 * Dispose2 releases the readers, which exist only once PlayRecords has run.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal abstract class EmfRecordHandlerBase : CaptureBase, IDisposable
{
    protected MetafileReader StreamReader;
    protected EmfRecordReader RecordReader;

    protected abstract void OnBegin();
    protected abstract void OnEnd();

    protected EmfRecordHandlerBase(MetafileImage image, PageRecorder recorder) : base(image, recorder)
    {
    }

    public override void Dispose2()
    {
        base.Dispose();
        StreamReader?.DisposeStreams();
        RecordReader?.Dispose();
    }

    protected override ChartSeriesElement PlayRecords()
    {
        System.IO.Stream stream = GetResource().GetBaseStream();
        stream.Position = GetResource().GetPayloadOffset();
        StreamReader = new MetafileReader(stream);
        RecordReader = new EmfRecordReader(StreamReader);
        OnBegin();
        while (stream.Position < stream.Length)
        {
            if (GetHost().IsHidden && IsFrozen())
                break;
            // An EMF record header is two 4-byte fields, so fewer than 8 remaining bytes cannot
            // hold one.
            if (stream.Position + 8L > stream.Length)
                break;
            RecordReader.ReadHeader();
            if (RecordReader.RecordSize() < 8L)
                break;
            if (RecordReader.RecordType() == 0 || RecordReader.RecordType() == GdiEmfRecordType.EmfEOF)
                break;
            OnEnd();
            RecordReader.SeekToRecordEnd();
        }
        return BuildResult();
    }
}
