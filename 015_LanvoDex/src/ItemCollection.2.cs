/*
 * Reads and writes item groups in two passes: first a 16-bit count and every group header, then
 * the elements of each group, group by group in list order. Writing follows the same two-pass
 * layout so headers precede all element data.
 */
using System.Collections;
using System.IO;

internal class ItemCollection : BinaryRecord
{
    private ArrayList items = new ArrayList();
    /// <summary>
    /// Set only by ReadItems; WriteItems writes this stored value, not items.Count.
    /// </summary>
    private short itemCount;

    public ArrayList Items
    {
        get { return items; }
        set { items = value; }
    }

    protected override void ReadItems(BinaryReader reader)
    {
        itemCount = reader.ReadInt16();
        for (int i = 0; i < itemCount; i++)
        {
            ItemGroup group = new ItemGroup();
            group.Deserialize(reader);
            items.Add(group);
        }
        // Each group's Elements array must already exist with its final length after the header
        // pass, because this loop only fills its slots.
        foreach (ItemGroup group in items)
        {
            for (int j = 0; j < group.Elements.Length; j++)
            {
                ItemElement element = new ItemElement();
                element.Deserialize(reader);
                group.Elements[j] = element;
            }
        }
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        writer.Write(itemCount);
        foreach (ItemGroup group in items)
        {
            group.Serialize(writer);
        }
        foreach (ItemGroup group in items)
        {
            for (int j = 0; j < group.Elements.Length; j++)
            {
                group.Elements[j].Serialize(writer);
            }
        }
    }
}
