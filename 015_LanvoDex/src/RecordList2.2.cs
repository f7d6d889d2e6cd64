/*
 * Reads a table of count PageNode entries, then reads a further record for each locked node whose
 * akvl() is positive, with the record type chosen by the node's Attributes. These extra records
 * follow the whole node table in node order, and WriteBody writes them back in the same layout.
 */
using System.Collections;
using System.IO;

internal partial class RecordList2 : RecordBase
{
    public ArrayList Records
    {
        get { return records; }
    }

    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    public RecordList2(int recordType, int recordCount)
    {
        records = new ArrayList();
        count = recordCount;
    }

    public RecordList2()
    {
        records = new ArrayList();
    }

    protected override void ReadBody(BinaryReader reader)
    {
        long start = reader.BaseStream.Position;
        int index = 0;

        // count is set by the two-argument constructor, and nodes are appended to Records without
        // clearing the list first.
        for (; index < count; index++)
        {
            PageNode node = new PageNode();
            node.__n5feceb66ffc86f38d952786c(reader);
            Records.Add(node);
        }

        // This second pass reads body records only after every node, because they sit after the
        // node table in the stream.
        foreach (PageNode node in Records)
        {
            if (node.akvm().IsLocked && node.akvl() > 0)
            {
                AttributeRecord.Properties property = node.akvm().Attributes;

                if (property == AttributeRecord.Properties.pVertices)
                {
                    node.akvm().Parent = new VerticesRecord();
                }
                else if (property == AttributeRecord.Properties.pSegmentInfo)
                {
                    node.akvm().Parent = new SegmentInfoRecord();
                }
                else if (property == AttributeRecord.Properties.pConnectionSites)
                {
                    node.akvm().Parent = new ConnectionSitesRecord();
                }
                else if (property == AttributeRecord.Properties.pGuides)
                {
                    node.akvm().Parent = new GuideRecord();
                }
                else
                {
                    // Any other property gets a CountRecord sized by akvl(), cast to int.
                    node.akvm().Parent = new CountRecord((int) node.akvl());
                }

                node.akvm().Parent.__n5feceb66ffc86f38d952786c(reader);
            }
        }
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        foreach (PageNode node in Records)
        {
            node.__nf747870ae666c39b589f5778(writer);
        }

        foreach (PageNode node in Records)
        {
            // Only locked nodes that hold a Parent record write one, matching the records created
            // during reading.
            if (node.akvm().IsLocked && node.akvm().Parent != null)
            {
                node.akvm().Parent.__nf747870ae666c39b589f5778(writer);
            }
        }
    }
}
