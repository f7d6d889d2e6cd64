/*
 * Drawing group record whose body holds a maximum shape id, two saved counts and a list of cluster
 * entries. The read and write overrides mirror each other field for field, and the cluster count
 * is stored as one more than the list length. ᜄ renders the same values as text, after the base
 * record's own text.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class DrawingGroupRecord : sprᯋ
{
    internal DrawingGroupRecord() : base(EscherRecordType.Dgg, 0)
    {
    }

    /// <summary>
    /// Output is a header line, one summary line, then one line per cluster built from each
    /// element's ToString.
    /// </summary>
    public override string ᜄ()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("\r\n\r\nDocument group:{0}", base.ᜄ());
        stringBuilder.AppendFormat("\r\nSpidMax: {0}; ClusterCount: {1}; ShapesSaved: {2}; DrawingsSaved: {3}", new object[]
        {
            this.maxShapeId,
            this.clusters.Count,
            this.shapesSaved,
            this.drawingsSaved
        });
        for (int i = 0; i < this.clusters.Count; i++)
        {
            stringBuilder.AppendFormat("\r\nCluster[{0}]: {1}", i, this.clusters[i].ToString());
        }
        return stringBuilder.ToString();
    }

    protected override void ᜀ(BinaryReader reader)
    {
        this.maxShapeId = reader.ReadInt32();
        // The stored value is the cluster count plus one, so a stored 4 reads 3 clusters and a
        // stored 0 or 1 reads none.
        int count = reader.ReadInt32() - 1;
        this.shapesSaved = reader.ReadInt32();
        this.drawingsSaved = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            // Clusters come after the four fixed fields, in the order the writer emits them.
            this.clusters.Add(new aeh(reader));
        }
    }

    protected override void ᜀ(BinaryWriter writer)
    {
        writer.Write(this.maxShapeId);
        // Adds the one back, so 3 clusters are written as 4.
        writer.Write(this.clusters.Count + 1);
        writer.Write(this.shapesSaved);
        writer.Write(this.drawingsSaved);
        for (int i = 0; i < this.clusters.Count; i++)
        {
            // Every element of Clusters must be an aeh, or this cast throws InvalidCastException.
            aeh cluster = (aeh)this.clusters[i];
            cluster.ᜀ(writer);
        }
    }

    internal int MaxShapeId
    {
        get
        {
            return this.maxShapeId;
        }
        set
        {
            this.maxShapeId = value;
        }
    }

    internal int ShapesSaved
    {
        get
        {
            return this.shapesSaved;
        }
        set
        {
            this.shapesSaved = value;
        }
    }

    internal int DrawingsSaved
    {
        get
        {
            return this.drawingsSaved;
        }
        set
        {
            this.drawingsSaved = value;
        }
    }

    internal ArrayList Clusters
    {
        get
        {
            return this.clusters;
        }
    }

    private int maxShapeId;

    private int shapesSaved;

    private int drawingsSaved;

    private ArrayList clusters = new ArrayList();
}
