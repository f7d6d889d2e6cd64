/*
 * Stores a child anchor as four 32-bit integers, exposed as Left, Top, Right and Bottom.
 * ReadContents and WriteContents move those integers to and from a stream in the same fixed order,
 * so a record that is written and then read back fills the same four properties.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordsAttribute(MsoRecords.msofbtChildAnchor)]
[CLSCompliant(false)]
internal partial class ChildAnchorRecord : EscherRecord
{
    public int Left
    {
        get
        {
            return this.apxt;
        }
        set
        {
            this.apxt = value;
        }
    }

    public int Top
    {
        get
        {
            return this.apxu;
        }
        set
        {
            this.apxu = value;
        }
    }

    public int Right
    {
        get
        {
            return this.apxv;
        }
        set
        {
            this.apxv = value;
        }
    }

    public int Bottom
    {
        get
        {
            return this.apxw;
        }
        set
        {
            this.apxw = value;
        }
    }

    public ChildAnchorRecord(EscherRecord parent)
      : base(parent)
    {
    }

    public ChildAnchorRecord(EscherRecord parent, byte[] data, int offset)
      : base(parent, data, offset)
    {
    }

    public override void WriteContents(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // The content length is always 16 bytes, four 4-byte integers, whatever the field values.
        // It is set before any bytes are written.
        this.m_iLength = 16;
        EscherRecord.WriteInt32(stream, this.apxt);
        EscherRecord.WriteInt32(stream, this.apxu);
        EscherRecord.WriteInt32(stream, this.apxv);
        EscherRecord.WriteInt32(stream, this.apxw);
    }

    public override void ReadContents(Stream stream)
    {
        // The read order must stay the same as the write order in WriteContents. Swapping two
        // lines here would quietly swap edges, for example Top and Right.
        this.apxt = EscherRecord.ReadInt32(stream);
        this.apxu = EscherRecord.ReadInt32(stream);
        this.apxv = EscherRecord.ReadInt32(stream);
        this.apxw = EscherRecord.ReadInt32(stream);
    }
}
