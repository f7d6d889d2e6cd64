using System;
using System.Collections.Generic;
using System.IO;

using WelriTec.Core.Escher;

/// <summary>
/// Represents a drawing group record.
/// </summary>
/// <seealso cref="EscherRecord" />
internal class DrawingGroup : EscherRecord
{
    private int maxShapeId;
    private int shapesSaved;
    private int drawingCount;
    private List<EscherShape> clusters;

    #region Properties
    /// <summary>
    /// Gets or sets the number of drawings.
    /// </summary>
    /// <value>
    /// The number of drawings.
    /// </value>
    internal int DrawingCount
    {
        get
        {
            return this.drawingCount;
        }

        set
        {
            this.drawingCount = value;
        }
    }

    /// <summary>
    /// Gets the cluster entries.
    /// </summary>
    /// <value>
    /// The cluster entries.
    /// </value>
    internal List<EscherShape> Clusters
    {
        get
        {
            return this.clusters;
        }
    }

    /// <summary>
    /// Gets or sets the number of saved shapes.
    /// </summary>
    /// <value>
    /// The number of saved shapes.
    /// </value>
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

    /// <summary>
    /// Gets or sets the maximum shape id.
    /// </summary>
    /// <value>
    /// The maximum shape id.
    /// </value>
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
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="DrawingGroup"/> class.
    /// </summary>
    internal DrawingGroup()
        : base(MSOFBT.msofbtDgg, 0)
    {
        this.clusters = new List<EscherShape>();
        this.shapesSaved = 1;
    }

    /// <summary>
    /// Reads a complex structure from specified stream.
    /// </summary>
    /// <param name="stream">The stream to be read from.</param>
    protected override void ReadPayload(Stream stream)
    {
        this.maxShapeId = BinaryIO.b(stream);
        int clusterCount = BinaryIO.b(stream) - 1;

        this.shapesSaved = BinaryIO.b(stream);
        this.drawingCount = BinaryIO.b(stream);

        for (int i = 0; i < clusterCount; i++)
        {
            this.clusters.Add(new EscherShape(stream));
        }
    }

    /// <summary>
    /// Writes a complex structure to a specified stream.
    /// </summary>
    /// <param name="stream">The stream to write to.</param>
    protected override void WritePayload(Stream stream)
    {
        BinaryIO.b(stream, this.maxShapeId);
        BinaryIO.b(stream, this.clusters.Count + 1);
        BinaryIO.b(stream, this.shapesSaved);
        BinaryIO.b(stream, this.drawingCount);
        foreach (EscherShape cluster in this.clusters)
        {
            cluster.a(stream);
        }
    }

    /// <summary>
    /// Clones this instance of the Escher record.
    /// </summary>
    /// <returns>
    /// New cloned instance of this record.
    /// </returns>
    internal override EscherRecord Clone()
    {
        DrawingGroup dgg = (DrawingGroup)this.MemberwiseClone();
        dgg.clusters = new List<EscherShape>(this.clusters.Count);
        for (int i = 0; i < this.clusters.Count; i++)
        {
            dgg.clusters.Add(this.clusters[i]);
        }

        return dgg;
    }
}
