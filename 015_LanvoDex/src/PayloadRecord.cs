/*
 * Reads and writes a record made of a flag word, a header block and, only when bit 0 of the flags
 * is clear, a payload whose concrete type is picked while reading.
 */
using LanvoDex.General.Paper.Word;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class PayloadRecord : RecordBase
{
    internal bool IsConditional
    {
        get
        {
            return wzm;
        }
        set
        {
            wzm = value;
        }
    }
    internal HeaderBlock Header
    {
        get
        {
            return wzn;
        }
        set
        {
            wzn = value;
        }
    }
    internal PayloadBase Payload
    {
        get
        {
            return wzo;
        }
        set
        {
            wzo = value;
        }
    }

    protected override void Read(BinaryReader reader)
    {
        int flags;
        flags = BinaryHelper.hmg(reader);
        Header = new HeaderBlock();
        Header.Read(reader);
        // With bit 0 set nothing more is read, and IsConditional and Payload keep their current
        // values.
        if ((flags & 1) == 1)
        {
            return;
        }
        IsConditional = true;
        Payload = new ConditionalPayload();
        // When zbd returns false the ConditionalPayload is replaced by a PlainPayload, and
        // whichever remains reads the rest.
        if (!((ConditionalPayload)Payload).zbd(reader))
        {
            Payload = new PlainPayload();
        }
        Payload.Read(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        int flags;
        // 0 is written for a record with a payload and 1 for one without, so other bits of the
        // read flags are not carried over.
        if (IsConditional)
        {
            flags = 0;
        }
        else
        {
            flags = 1;
        }
        BinaryHelper.hme(writer, flags);
        Header.Write(writer);
        if (IsConditional)
        {
            Payload.Write(writer);
        }
    }

    public bool HasSameHeader(PayloadRecord other)
    {
        // Compares only the headers' pcb values; other and both headers must be non-null.
        return Header.pcb == other.Header.pcb;
    }
}
