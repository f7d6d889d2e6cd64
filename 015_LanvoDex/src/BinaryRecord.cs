using System.IO;

abstract partial class BinaryRecord : SerializableBase
{
    private byte[] data;
    private byte[] extra;
    private byte[] trailer;

    protected abstract bool HasExtra
    {
        get;
    }

    protected abstract void ReadPayload(BinaryReader reader);

    internal byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    internal byte[] Extra
    {
        get
        {
            return extra;
        }
        set
        {
            extra = value;
        }
    }

    internal byte[] Trailer
    {
        get
        {
            return trailer;
        }
        set
        {
            trailer = value;
        }
    }

    internal PackedHeader Header
    {
        get
        {
            return mnn;
        }
        set
        {
            mnn = value;
        }
    }
}
