/// <summary>
/// A record holding a list of short values and a list of sub-records.
/// </summary>
internal class ShortRecordBlock : RecordBase
{

    /// <summary>
    /// Length of the content in bytes.
    /// </summary>
    private int ContentLength
    {
        get { return 3 + ShortValues.Count * 2 + Records.Count * 20; }
    }

    internal short ShortCount
    {
        get { return shortCount; }
        set { shortCount = value; }
    }

    internal System.Collections.ArrayList ShortValues
    {
        get { return shortValues; }
        set { shortValues = value; }
    }

    internal System.Collections.ArrayList Records
    {
        get { return records; }
        set { records = value; }
    }

    /// <summary>
    /// Load the specified data.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader stream)
    {
        ShortValues.Clear();
        Records.Clear();
        int mlength = BinaryHelper.fim(stream);
        long start = stream.BaseStream.Position;
        long end = start + mlength - 1;
        ShortCount = BinaryHelper.fik(stream);
        int counter = 0;
        while (counter <= ShortCount)
        {
            ShortValues.Add(stream.ReadInt16());
            counter++;
        }

        while (stream.BaseStream.Position < end)
        {
            StreamRecord packetInfo = new StreamRecord();
            packetInfo.__n19581e27de7ced00ff1ce50b(stream);
            Records.Add(packetInfo);
        }
    }

    /// <summary>
    /// Saves the specified data.
    /// </summary>
    protected override void WriteContent(System.IO.BinaryWriter stream)
    {
        short data;
        // Write the length of the content
        BinaryHelper.fik(stream, ContentLength - 1);
        // Write the count
        BinaryHelper.fik(stream, ShortCount);
        // Write the short values
        foreach (short packetLength in ShortValues)
        {
            data = (short)packetLength;
            stream.Write(data);
        }
        // Write the sub-records
        foreach (StreamRecord packetInfo in Records)
        {
            packetInfo.__n19581e27de7ced00ff1ce50b(stream);
        }
    }

    private short shortCount;

    private System.Collections.ArrayList shortValues;

    private System.Collections.ArrayList records;


    public ShortRecordBlock()
    {
        shortValues = new System.Collections.ArrayList();
        records = new System.Collections.ArrayList();
    }
}
