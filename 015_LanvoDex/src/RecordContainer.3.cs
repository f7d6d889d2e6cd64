/// <summary>
/// Reads and writes its RecordBody through the content hooks only while version is above zero.
/// Version starts at 1; calling SetVersion with zero or a negative value makes both reading and
/// writing skip the body.
/// </summary>
internal class RecordContainer : RecordBase, IRecord
{
    public RecordBody Body
    {
        get { return body; }
        set { body = value; }
    }

    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        if (version > 0)
        {
            body.Read(reader);
        }
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        if (version > 0)
        {
            body.Write(writer);
        }
    }

    public void SetVersion(short value)
    {
        version = value;
    }

    private short version = 1;

    private RecordBody body = new RecordBody();
}
