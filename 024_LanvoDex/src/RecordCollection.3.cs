/*
 * Holds a list of Shape items that are read and written in two passes: first the fixed part of
 * every shape, then an extra record for each shape that carries one. On reading, the record type
 * is chosen from the shape's property value. The item count must come from the two-argument
 * constructor, because ReadItems reads exactly that many shapes.
 */
using System.Collections;
using System.IO;

internal partial class RecordCollection : RecordBase2
{
    public ArrayList GetItems()
    {
        return items;
    }

    public byte[] GetPayload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    public RecordCollection(int instance, int itemCount)
    {
        this.items = new ArrayList();
        this.count = itemCount;
    }

    public RecordCollection()
    {
        this.items = new ArrayList();
    }

    protected override void ReadItems(BinaryReader reader)
    {
        // With the parameterless constructor count stays 0, so no shapes are read.
        for (int i = 0; i < this.count; i++)
        {
            Shape shape = new Shape();
            shape.__n19581e27de7ced00ff1ce50b(reader);
            this.GetItems().Add(shape);
        }

        // Trailing records come after all shapes in the stream, in the same order as the shapes.
        foreach (Shape rect in this.GetItems())
        {
            if (!rect.akzc().rwh())
            {
                continue;
            }
            // Shapes whose akzb() is zero or negative have no trailing record to read.
            if (rect.akzb() <= 0L)
            {
                continue;
            }

            ShapeData.Properties property = rect.akzc().rwe();
            switch (property)
            {
                case ShapeData.Properties.pVertices:
                    rect.akzc().rwe(new VerticesRecord());
                    break;
                case ShapeData.Properties.pSegmentInfo:
                    rect.akzc().rwe(new SegmentInfoRecord());
                    break;
                case ShapeData.Properties.pConnectionSites:
                    rect.akzc().rwe(new ConnectionSitesRecord());
                    break;
                case ShapeData.Properties.pGuides:
                    rect.akzc().rwe(new GuidesRecord());
                    break;
                default:
                    // Unrecognised properties get a BinaryBlobField built from akzb() cast to int.
                    rect.akzc().rwe(new BinaryBlobField((int)rect.akzb()));
                    break;
            }
            // Reads the record that was just attached, fetched back through rwg().
            rect.akzc().rwg().__n19581e27de7ced00ff1ce50b(reader);
        }
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        foreach (Shape rect in this.GetItems())
        {
            rect.__n19581e27de7ced00ff1ce50b(writer);
        }

        // On writing, the presence of a trailing record is decided by whether one is attached, not
        // by akzb() as in ReadItems.
        foreach (Shape rect in GetItems())
        {
            if (!rect.akzc().rwh())
            {
                continue;
            }
            if (rect.akzc().rwg() == null)
            {
                continue;
            }
            rect.akzc().rwg().__n19581e27de7ced00ff1ce50b(writer);
        }
    }
}
