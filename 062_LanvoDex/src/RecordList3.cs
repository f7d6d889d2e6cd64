/*
 * Reads a 16-bit count, then that many entry headers, then every entry's containers in a second
 * pass, so all headers come before any container data; writing repeats that layout.
 */
using System.Collections;

internal class RecordList3 : BinaryRecord
{
    private ArrayList records = new ArrayList();
    private short count;

    public ArrayList Records
    {
        get { return this.records; }
        set { this.records = value; }
    }

    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        this.count = reader.ReadInt16();
        for (int i = 0; i < this.count; i++)
        {
            RecordEntry item = new RecordEntry();
            item.Load(reader);
            this.records.Add(item);
        }
        foreach (RecordEntry entry in this.records)
        {
            // The number of containers per entry is the length of the array that the entry's Load
            // set up; slots are filled in entry order.
            for (int j = 0; j < entry.Containers.Length; j++)
            {
                ContainerRecord2 container = new ContainerRecord2();
                container.Load(reader);
                entry.Containers[j] = container;
            }
        }
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        // Writes the count kept from reading, not Records.Count, so the two must agree for the
        // output to read back.
        writer.Write(this.count);
        foreach (RecordEntry entry in this.records)
        {
            entry.Save(writer);
        }
        foreach (RecordEntry entry in this.records)
        {
            for (int j = 0; j < entry.Containers.Length; j++)
            {
                entry.Containers[j].Save(writer);
            }
        }
    }
}
