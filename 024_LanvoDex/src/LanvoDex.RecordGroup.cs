/*
 * Groups a header, body and trailer and reads or writes only as many of them, in that order, as
 * partCount allows. The constructor creates all three and sets partCount to 3. Call SetPartCount
 * before Deserialize or Serialize to limit the group, and use the same count on both sides so the
 * stream layout matches.
 */
using System.IO;

internal class RecordGroup : RecordBase2, IBinarySerializable
{
    private short partCount;
    private SectionBody header;
    private BodyBlock body;
    private TrailerBlock trailer;

    public SectionBody Header
    {
        get { return header; }
        set { header = value; }
    }

    public BodyBlock Body
    {
        get { return body; }
        set { body = value; }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // A count of zero or less processes nothing. A count of 1 handles only the header, 2
        // handles the header and body, and 3 or more handles all three.
        if (partCount > 0)
        {
            header.__n5feceb66ffc86f38d952786c(reader);
        }
        if (partCount > 1)
        {
            body.__n5feceb66ffc86f38d952786c(reader);
        }
        if (partCount > 2)
        {
            trailer.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        if (partCount > 0)
        {
            header.__n353767b239099863e13ca954(writer);
        }
        if (partCount > 1)
        {
            body.__n353767b239099863e13ca954(writer);
        }
        if (partCount > 2)
        {
            trailer.__n353767b239099863e13ca954(writer);
        }
    }

    /// <summary>
    /// No range check is made: any short is accepted, and values above 3 act like 3.
    /// </summary>
    public void SetPartCount(short count)
    {
        partCount = count;
    }

    public RecordGroup()
    {
        partCount = 3;
        header = new SectionBody();
        body = new BodyBlock();
        trailer = new TrailerBlock();
    }
}
