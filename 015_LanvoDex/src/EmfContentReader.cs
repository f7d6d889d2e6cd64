/*
 * Walks the EMF records that start at the source's offset and hands each one to a subclass, which
 * then builds the result. Read creates both readers, calls ResetState, calls ProcessRecord once
 * per record and returns CreateResult.
 */
using System;
using System.IO;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal abstract class EmfContentReader : ElementWriter, IDisposable
{
    protected EmfBinaryReader Reader;

    protected EmfRecordReader Records;

    protected abstract void ResetState();

    protected abstract void ProcessRecord();

    protected abstract ContentStream CreateResult();

    protected EmfContentReader(ByteReader source, PageCache cache)
        : base(source, cache)
    {
    }

    public override void Dispose()
    {
        base.Dispose();
        Reader.Close();
        Records.Dispose();
    }

    protected override ContentStream Read()
    {
        Stream stream = GetSource().GetStream();
        stream.Position = (long)GetSource().GetOffset();

        Reader = new EmfBinaryReader(stream);
        Records = new EmfRecordReader(Reader);

        ResetState();

        while (stream.Position < stream.Length)
        {
            // Cancellation is honoured only when the cache reports dirty; breaking still falls
            // through to CreateResult, so a partial result is returned.
            if (GetCache().IsDirty() && IsCancelled())
            {
                break;
            }

            // Fewer than 8 bytes left cannot hold a record header.
            if (stream.Position + 8L > stream.Length)
            {
                break;
            }

            Records.ReadHeader();

            // A size below 8 cannot cover its own header, so reading stops instead of skipping by
            // it.
            if (Records.RecordSize() < 8L)
            {
                break;
            }

            // A zero type or an EOF record ends the stream.
            if (Records.RecordType() == default(GdiEmfRecordType)
                || Records.RecordType() == GdiEmfRecordType.EmfEOF)
            {
                break;
            }

            ProcessRecord();
            Records.SkipRecord();
        }

        return CreateResult();
    }
}
