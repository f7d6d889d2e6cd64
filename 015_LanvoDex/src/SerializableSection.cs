/*
 * Serializes a SerializedRecord followed by a FooterSection.
 */
using System.IO;

internal class SerializableSection : SerializableBase
{
    private SerializedRecord record = new SerializedRecord();
    private FooterSection footer = new FooterSection();

    protected override void SerializeBody(BinaryReader reader)
    {
        // Reading and writing use the same order, record first and then footer, so the two stay in
        // step.
        this.record.Read(reader);
        this.footer.Read(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        this.record.Write(writer);
        this.footer.Write(writer);
    }
}
