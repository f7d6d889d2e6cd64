/*
 * Holds three byte arrays and a drawing record header for a binary record, exposed through plain
 * get/set properties. Subclasses report through HasExtra whether the extra block applies and
 * supply ReadPayload to parse their body from a BinaryReader. Header reads and writes the mnn
 * field.
 */
using System.IO;

abstract partial class BlipBinaryRecord : SerializableBase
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

    internal DrawingRecordHeader Header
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
