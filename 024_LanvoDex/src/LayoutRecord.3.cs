/*
 * Stores six SectionPart children behind a fixed value: ReadBody requires BinaryHelper.hnu to
 * return 24 and throws otherwise, then passes the reader to the six parts, and WriteBody passes 24
 * as a short and then the parts, in the same order.
 */
using System.IO;

internal class LayoutRecord :
      RecordBase
{
    internal SectionPart Header { get; set; }

    internal SectionPart Version { get; set; }

    internal SectionPart Flags { get; set; }

    internal SectionPart Payload { get; set; }

    internal SectionPart Trailer { get; set; }

    internal SectionPart Checksum { get; set; }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        int messageId = 18;
        // No part is touched when this check fails.
        if (BinaryHelper.hnu(reader) != 24)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        Header.__n5feceb66ffc86f38d952786c(reader);
        Version.__n5feceb66ffc86f38d952786c(reader);
        Flags.__n5feceb66ffc86f38d952786c(reader);
        Payload.__n5feceb66ffc86f38d952786c(reader);
        Trailer.__n5feceb66ffc86f38d952786c(reader);
        Checksum.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        // This is the value ReadBody insists on, so the two numbers must change together.
        BinaryHelper.hnu(writer, (short)24);
        Header.__n353767b239099863e13ca954(writer);
        Version.__n353767b239099863e13ca954(writer);
        Flags.__n353767b239099863e13ca954(writer);
        Payload.__n353767b239099863e13ca954(writer);
        Trailer.__n353767b239099863e13ca954(writer);
        Checksum.__n353767b239099863e13ca954(writer);
    }

    /// <summary>
    /// All six parts are created here because both bodies call them without null checks.
    /// </summary>
    public LayoutRecord()
    {
        Header = new SectionPart();
        Version = new SectionPart();
        Flags = new SectionPart();
        Payload = new SectionPart();
        Trailer = new SectionPart();
        Checksum = new SectionPart();
    }
}
