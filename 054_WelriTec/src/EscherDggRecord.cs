/*
 * Holds a record's header counts and a list of cluster entries, and serializes them in a fixed
 * order: maxShapeId, cluster count plus one, savedShapeCount, savedDrawingCount, then each
 * cluster. Reading and writing must keep that same order. ᜄ builds a text dump from the base text,
 * the counts and each cluster's ToString.
 */
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class EscherDggRecord : sprᯇ
{
    // Fields
    private int maxShapeId;
    private int savedShapeCount;
    private int savedDrawingCount;
    private ArrayList clusters = new ArrayList();

    // Methods
    internal EscherDggRecord() : base(EscherRecordType.Dgg, 0)
    {
    }

    public override string ᜄ()
    {
        int index = 0;
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat(BookmarkStart.b(0xc62, false), base.ᜄ());
        builder.AppendFormat(BookmarkStart.b(0xc62, false), new object[] { this.maxShapeId, this.clusters.Count, this.savedShapeCount, this.savedDrawingCount });
        while (index < this.clusters.Count)
        {
            builder.AppendFormat(BookmarkStart.b(0xc62, false), this.clusters[index].ToString());
            index++;
        }
        return builder.ToString();
    }

    protected override void ᜀ(BinaryReader reader)
    {
        this.maxShapeId = reader.ReadInt32();
        // The stored count is one more than the number of cluster entries: a stored 4 reads 3
        // clusters, and a stored 0 or 1 reads none.
        int count = reader.ReadInt32() - 1;
        this.savedShapeCount = reader.ReadInt32();
        this.savedDrawingCount = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            this.clusters.Add(new aeb(reader));
        }
    }

    protected override void ᜀ(BinaryWriter writer)
    {
        writer.Write(this.maxShapeId);
        // Writes the count with the same +1 offset, so 3 clusters store 4 and a later read gets 3
        // back.
        writer.Write((int) (this.clusters.Count + 1));
        writer.Write(this.savedShapeCount);
        writer.Write(this.savedDrawingCount);
        for (int i = 0; i < this.clusters.Count; i++)
        {
            aeb cluster = (aeb) this.clusters[i];
            cluster.ᜀ(writer);
        }
    }

    // Properties
    internal int MaxShapeId()
    {
        return this.maxShapeId;
    }

    internal void MaxShapeId(int value)
    {
        this.maxShapeId = value;
    }

    internal int SavedShapeCount()
    {
        return this.savedShapeCount;
    }

    internal void SavedShapeCount(int value)
    {
        this.savedShapeCount = value;
    }

    internal int SavedDrawingCount()
    {
        return this.savedDrawingCount;
    }

    internal void SavedDrawingCount(int value)
    {
        this.savedDrawingCount = value;
    }

    /// <summary>
    /// Returns the live list, not a copy; entries added through it are written by the next
    /// serialization and must be aeb instances, since writing casts each one.
    /// </summary>
    internal ArrayList Clusters()
    {
        return this.clusters;
    }
}
