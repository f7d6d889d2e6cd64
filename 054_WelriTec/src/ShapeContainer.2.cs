/*
 * Holds the three tables of a shape container of either the style-table or the list-table kind. It
 * moves them between a binary stream and offset/length pairs kept in context.rdk. The reading
 * constructor loads entries, links and attributes from the pairs of its kind. Save writes the
 * tables back to back and stores fresh pairs in the same slots. Lookups find a frame by key or id,
 * or a link record with its bounding range.
 */
#region using

using WelriTec.Documents;
using WelriTec.Fields.Shape;
using System.IO;

#endregion

// ReSharper disable CheckNamespace
internal class ShapeContainer
{
    private readonly ContainerKind kind;

    private readonly EntryTable entries;

    private readonly RecordList links;

    private readonly AttributeTable attributes;

    internal ShapeContainer(ContainerKind kind)
    {
        // Only these two kinds have their own slots in context.rdk, so any other kind is rejected.
        if ((kind != ContainerKind.StyleTable) && (kind != ContainerKind.ListTable))
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 16));
        }

        this.kind = kind;
        this.entries = new EntryTable();
        this.links = new RecordList();
        this.attributes = new AttributeTable();
    }

    internal ShapeContainer(ContainerKind kind, DocumentContext5 context, System.IO.BinaryReader reader)
        : this(kind)
    {
        // The kind picks which three pairs are read; they are the same slots Save writes to.
        var flag = this.kind == ContainerKind.StyleTable;
        IntPairRecord2 value = flag ? context.rdk.ofk : context.rdk.ofl;
        this.entries.dnl(reader, value);
        IntPairRecord2 value2 = flag ? context.rdk.oga : context.rdk.ogc;
        this.links.dnl(reader, value2);
        IntPairRecord2 value3 = flag ? context.rdk.ogt : context.rdk.ogu;
        this.attributes.dnl(reader, value3);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal EntryTable getEntries()
    {
        return this.entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RecordList getLinks()
    {
        return this.links;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AttributeTable getAttributes()
    {
        return this.attributes;
    }

    internal void Save(DocumentContext5 context, System.IO.BinaryWriter writer)
    {
        // Each pair records where its table starts and the length dnk returns. Tables are written
        // as entries, links, attributes, so each one starts where the one before it ended.
        var position = (int)writer.BaseStream.Position;
        var length = this.entries.dnk(writer);
        IntPairRecord2 entriesRange = new IntPairRecord2(position, length);

        position = (int)writer.BaseStream.Position;
        length = this.links.dnk(writer);

        IntPairRecord2 linksRange = new IntPairRecord2(position, length);
        position = (int)writer.BaseStream.Position;
        length = this.attributes.dnk(writer);

        IntPairRecord2 attributesRange = new IntPairRecord2(position, length);

        if (this.kind == ContainerKind.StyleTable)
        {
            context.rdk.ofk = entriesRange;
            context.rdk.oga = linksRange;
            context.rdk.ogt = attributesRange;
        }
        else
        {
            context.rdk.ofl = entriesRange;
            context.rdk.ogc = linksRange;
            context.rdk.ogu = attributesRange;
        }
    }

    internal ShapeFrame GetShapeAt(int key)
    {
        // A negative index from dmu means no entry for the key, reported as null.
        int index = this.entries.dmu(key);

        if (index < 0)
        {
            return null;
        }

        return this.entries.kul(index);
    }

    internal ShapeFrame FindShapeById(int shapeId)
    {
        // Linear scan. An id that is not found throws, unlike the other two lookups, which return
        // null.
        for (int i = 0; i < this.entries.dmy(); i++)
        {
            ShapeFrame frame = this.entries.kul(i);

            if (frame.id == shapeId)
            {
                return frame;
            }
        }

        throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 5));
    }

    internal ListItemRange FindItemByKey(int key)
    {
        for (int i = 0; i < this.links.dmy(); i++)
        {
            BinaryRecord2 record = this.links.ahjl(i);

            if (record.kui == key)
            {
                // The range runs from the offset of record i to that of record i + 1, so for the
                // last record dnf is called with an index equal to dmy().
                return new ListItemRange(this.links.dnf(i), this.links.dnf(i + 1), record);
            }
        }

        return null;
    }
}
