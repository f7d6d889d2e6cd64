/*
 * Reads and writes a record made of a header, up to two 16-byte blocks, a ResourceStore and a
 * trailing byte payload. The header's length field counts the payload plus a fixed size from
 * GetLength(). WriteTo therefore writes the header first and patches its length once the payload
 * has been written.
 */
using System;

internal class PageAction : ActionBase2
{
    private ResourceStore store;
    
    internal ResourceStore Store()
    {
        return store;
    }

    internal PageAction()
    {
        ᜀ(new sprṕ());
        store = new ResourceStore();
    }

    public static ActionRecord BuildTable()
    {
        ActionRecord Header = new ActionRecord();
        Header.ᜃ(0);
        Header.ᜀ((short)980);
        Header.ᜀ((short)981);
        Header.ᜁ(61466);
        return Header;
    }
    protected override void ReadFrom(System.IO.BinaryReader A_0)
    {
        ValidateHeader(A_0);
        ᜈ().ᜉ(A_0);
        ᜀ(A_0.ReadBytes(16));
        // The second 16-byte block is read only when IsExtended() accepts the header code just
        // read.
        if (IsExtended())
        {
            ᜂ(A_0.ReadBytes(16));
        }
        Store().ᜉ(A_0);
        // Payload size is the header length minus the fixed part; for example, a length of 70 with
        // GetLength() of 50 reads 20 bytes.
        ᜁ(A_0.ReadBytes((int)(ᜈ().ᜁ() - GetLength())));
    }

    protected override void WriteTo(System.IO.BinaryWriter A_0)
    {
        ActionRecord Header = BuildTable();
        Header.ᜁ(GetCode());
        ᜀ(Header.ᜁ());
        // Saved so the header can be rewritten after the payload length is known, which requires a
        // seekable stream.
        long num = A_0.BaseStream.Position;
        ᜈ().ᜉ(A_0);
        if (ᜇ() != null)
        {
            A_0.Write(ᜇ());
        }
        if (ᜆ() != null)
        {
            A_0.Write(ᜆ());
        }
        Store().ᜉ(A_0);
        long start = A_0.BaseStream.Position;
        A_0.Write(ᜉ());
        long end = A_0.BaseStream.Position;
        // Seeks back, stores payload length plus fixed size in the header, and rewrites it in
        // place. It then returns to the end so later writes follow this record.
        A_0.BaseStream.Position = num;
        ᜈ().ᜀ(end - start + GetLength());
        ᜈ().ᜉ(A_0);
        A_0.BaseStream.Position = end;
    }

    protected virtual short GetCode()
    {
        // Code 981 is chosen only when both 16-byte blocks are set; any other case gives 980.
        if (ᜇ() != null && ᜆ() != null)
        {
            return 981;
        }

        return 980;
    }

    protected virtual int GetLength()
    {
        return ᜈ().ᜃ() == 980 ? 50 : 66;
    }

    protected override bool IsExtended()
    {
        return ᜈ().ᜃ() == 981;
    }

    protected override void ValidateHeader(System.IO.BinaryReader A_0)
    {
        if (ActionRecord.ᜀ(BuildTable(), A_0))
        {
            return;
        }

        throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }
}
