using System.IO;

internal class SessionState : RecordBase
{
    private HeaderInfo header;
    private PayloadData payload;

    internal HeaderInfo Header
    {
        get
        {
            return header;
        }
        set
        {
            header = value;
        }
    }

    internal PayloadData Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }

    /// <summary>
    /// Reads the header before the payload, the same order Serialize writes them in.
    /// </summary>
    protected override void Deserialize(BinaryReader reader)
    {
        this.Header.aaf4(reader);

        // The reader must be a FlagReader2, because with any other reader the cast yields null and
        // the next line throws.
        FlagReader2 flagReader = (reader as FlagReader2);
        // Payload.lqg receives the value from zdn before the payload reads its own data.
        this.Payload.lqg(flagReader.zdn());
        this.Payload.aaf4(reader);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        this.Header.aaf4(writer);
        this.Payload.aaf4(writer);
    }

    /// <summary>
    /// Both parts are created here so Serialize and Deserialize can call into them without null
    /// checks.
    /// </summary>
    public SessionState()
    {
        header = new HeaderInfo();
        payload = new PayloadData();
        return;
    }
}
