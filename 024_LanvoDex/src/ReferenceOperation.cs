/*
 * Reads and writes a reference operation as a leading byte 2, a reference id, then the data of a
 * Handle built from that id. WriteTo emits fields in the order ReadFrom consumes them.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class ReferenceOperation : OperationBase
{
    internal long GetReferenceId()
    {
        return this.ajlu;
    }

    internal void SetReferenceId(long number)
    {
        this.ajlu = number;
    }

    internal Handle GetHandle()
    {
        return this.ajlv;
    }

    internal void SetHandle(Handle node)
    {
        this.ajlv = node;
    }

    public ReferenceOperation()
        : base()
    {
        // A default Handle is set so that WriteTo, which rejects a null handle, works before any
        // handle is assigned.
        this.ajlv = new Handle();
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        const int ief = 2;

        // The leading byte must be 2, the value WriteTo emits. Any other value throws before the
        // id is read.
        if (reader.ReadByte() != ief)
        {
            throw new Exception(global::LanvoDex.Actions.PdfNamedAction.b(
            "K`aj{gqvnwspprHvszmrigksmx|sdA}lpaajl", ief));
        }
        this.SetReferenceId(BinaryHelper.hlx(reader));

        // The handle is rebuilt from the id just read and replaces any earlier one, so the id must
        // be read first.
        this.SetHandle(new Handle(this.GetReferenceId()));

        GetHandle().__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        const int ief = 3;
        // A null handle, as left by SetHandle(null), aborts the write before any byte is emitted.
        if (GetHandle() == null)
        {
            throw new Exception(global::LanvoDex.Actions.PdfNamedAction.b(
                "K`aj{gqvnwspprHvszmrigksmx|sdA}lpaajl",
                ief));
        }

        writer.Write((byte)2);
        BinaryHelper.hlw(writer, this.GetReferenceId());
        GetHandle().__n353767b239099863e13ca954(writer);
    }
}
