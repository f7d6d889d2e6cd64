/*
 * Reads and writes a record made of a frame, a resource body and a switch trailer, always in that
 * order. The trailer cannot be read on its own: before reading it, Deserialize sets it up from the
 * kind and option in the header just read.
 */
using System.IO;
using LanvoDex;

internal partial class StateRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordFrame GetHeader()
    {
        return header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeader(RecordFrame A_0)
    {
        header = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ResourceRecord GetBody()
    {
        return body;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBody(ResourceRecord A_0)
    {
        body = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SwitchRecord GetTrailer()
    {
        return trailer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTrailer(SwitchRecord A_0)
    {
        trailer = A_0;
    }

    protected override void Deserialize(System.IO.BinaryReader A_0)
    {
        header.Read(A_0);
        GetBody().Read(A_0);
        // This must follow header.Read, because the trailer's kind and short value come from the
        // freshly read header.
        GetTrailer().Kind(header.Header().GetKind());
        (GetTrailer().Payload() as IShortSink).SetValue((short)header.Header().GetOption());
        GetTrailer().Read(A_0);
    }

    protected override void Serialize(System.IO.BinaryWriter A_0)
    {
        // Writes in the same order Deserialize reads. The trailer's kind is not written here;
        // reading rebuilds it from the header.
        header.Write(A_0);
        GetBody().Write(A_0);
        GetTrailer().Write(A_0);
    }

    public StateRecord()
    {
        // Every part is created here so Deserialize can fill them in place.
        header = new RecordFrame();
        body = new ResourceRecord();
        trailer = new SwitchRecord();
    }
}
