/*
 * Reads and writes a count-prefixed list of shape groups, storing all group records first and then
 * every group's children, group by group in list order.
 */
using System.Collections;
using System.IO;

internal partial class PropertyList2 : RecordBase
{
    public ArrayList Groups
    {
        get
        {
            return wzk;
        }
        set
        {
            wzk = value;
        }
    }

    protected override void Read(BinaryReader reader)
    {
        wzj = reader.ReadInt16();
        // wzj holds the count from the stream; Write emits wzj rather than Groups.Count, so the
        // two must agree for the output to read back.
        for (int i = 0; i < wzj; i++)
        {
            ShapeGroupRecord group = new ShapeGroupRecord();
            group.Read(reader);
            wzk.Add(group);
        }
        foreach (ShapeGroupRecord group in wzk)
        {
            // Each group's Children array already has its length once the group is read, and it is
            // filled slot by slot here.
            for (int j = 0; j < group.Children.Length; j++)
            {
                ChildRecord child = new ChildRecord();
                child.Read(reader);
                group.Children[j] = child;
            }
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(wzj);
        foreach (ShapeGroupRecord group in wzk)
        {
            group.Write(writer);
        }
        foreach (ShapeGroupRecord group in wzk)
        {
            for (int i = 0; i < group.Children.Length; i++)
            {
                group.Children[i].Write(writer);
            }
        }
    }

    public PropertyList2()
    {
        wzk = new ArrayList();
    }
}
