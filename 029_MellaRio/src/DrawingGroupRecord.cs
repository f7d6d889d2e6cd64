/*
 * Drawing-group record holding a maximum shape id, a cluster count, counts of saved shapes and
 * drawings, and a list of id clusters that each pair a cluster id with a shape count. The first
 * WriteContent overload reads these fields from a stream, and the second writes them back and
 * recomputes m_iLength as 16 header bytes plus 8 per cluster. clusterCount runs one above the
 * number of stored clusters: reading takes clusterCount - 1 entries, and AddIdCluster sets it to
 * the list size plus one. CloneImpl copies the cluster list entry by entry, so a clone's clusters
 * can change independently.
 */
using System;
using System.IO;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecord(TMsofbt.msofbtDgg)]
internal class DrawingGroupRecord : MsoRecordBase
{
    private uint maxShapeId;
    private uint clusterCount;
    private uint shapesSaved;
    private uint drawingsSaved;

    /// <summary>
    /// Initialized here so AddIdCluster and reading work on a new record; CloneImpl replaces it
    /// with the copied list.
    /// </summary>
    private List<IdCluster> idClusters = new List<IdCluster>();
    #region Constructors
    public DrawingGroupRecord(MsoRecordBase parent) : base(parent)
    {

    }

    public DrawingGroupRecord(MsoRecordBase parent, byte[] data, int iOffset)
        : base(parent, data, iOffset)
    {
    }
    #endregion

    #region Properties

    public uint MaxShapeId
    {
        get { return maxShapeId; }
        set { maxShapeId = value; }
    }

    public uint ClusterCount
    {
        get { return clusterCount; }
    }

    public uint ShapesSaved
    {
        get { return shapesSaved; }
        set { shapesSaved = value; }
    }

    public uint DrawingsSaved
    {
        get { return drawingsSaved; }
        set { drawingsSaved = value; }
    }

    public IdCluster[] IdClusters
    {
        // Returns a new array on each access, so changing the array does not change the list,
        // though the IdCluster objects in it are shared.
        get { return idClusters.ToArray(); }
    }

    #endregion

    #region Methods
    public override void WriteContent(System.IO.Stream stream)
    {
        maxShapeId = ReadUInt32(stream);
        clusterCount = ReadUInt32(stream);
        shapesSaved = ReadUInt32(stream);
        drawingsSaved = ReadUInt32(stream);

        // The header is four 32-bit values, 16 bytes.
        int length = 16;
        // Needed because clusterCount is unsigned: with 0, clusterCount - 1 would wrap to
        // uint.MaxValue and the loop would be bounded only by m_iLength.
        if (clusterCount > 0)
        {
            // Reads clusterCount - 1 clusters while they fit within m_iLength. Example:
            // clusterCount 3 and m_iLength 32 read one cluster (length 24), then a second (24 + 8
            // = 32 ≤ 32), and then stop with two clusters.
            for (int i = 0; i < clusterCount - 1 && length + IdCluster.SerializedSize <= m_iLength; i++)
            {
                IdCluster fidcl = new IdCluster(stream);
                idClusters.Add(fidcl);
                length += IdCluster.SerializedSize;
            }
        }
    }

    public override void WriteContent(System.IO.Stream stream, int nSize, List<int> recordOffsets, List<List<BiffRecordRaw>> continueRecords)
    {
        WriteUInt32(stream, maxShapeId);
        WriteUInt32(stream, clusterCount);
        WriteUInt32(stream, shapesSaved);
        WriteUInt32(stream, drawingsSaved);
        // m_iLength is rebuilt from what is actually written: 16 plus 8 for each cluster.
        m_iLength = 16;

        for(int i = 0; i < IdClusters.Length; i++)
        {
            IdCluster id_Cluste = IdClusters[i];
            id_Cluste.WriteTo(stream);
            m_iLength += IdCluster.SerializedSize;
        }
    }

    protected override object CloneImpl()
    {
        DrawingGroupRecord cloneObj = (DrawingGroupRecord)base.CloneImpl();

        if(idClusters != null)
        {
            int count = idClusters.Count;
            List<IdCluster> newDList = new List<IdCluster>(count);
            for (int i = 0; i < count; i++)
            {
                IdCluster newObj = (IdCluster)idClusters[i].Clone();
                newDList.Add(newObj);
            }
            cloneObj.idClusters = newDList;
        }
        return cloneObj;
    }

    public void AddIdCluster(uint nClusterId, uint nShapeCountInCluster)
    {
        IdCluster idcl = new IdCluster(nClusterId, nShapeCountInCluster);

        idClusters.Add(idcl);

        // Keeps the count one above the list size, matching the clusterCount - 1 entries that
        // reading expects.
        clusterCount = (uint)(idClusters.Count + 1);

        // drawingsSaved is overwritten with the number of clusters on every add.
        drawingsSaved = (uint)idClusters.Count;
    }
    #endregion

    internal class IdCluster : ICloneable // Id Cluster
    {
        private uint clusterId;
        private uint shapesUsed;

        public IdCluster(uint clusterID, uint shapeCount)
        {
            clusterId = clusterID;
            shapesUsed = shapeCount;
        }

        /// <summary>
        /// Reads two consecutive 32-bit values at iPos and iPos + 4, in the same order as ToBytes
        /// and WriteTo lay them out.
        /// </summary>
        public IdCluster(byte[] rgData, int iPos)
        {
            ClusterId = BitConverter.ToUInt32(rgData, iPos);
            iPos += 4;
            ShapesUsed = BitConverter.ToUInt32(rgData, iPos);
        }

        public IdCluster(Stream stream)
        {
            ClusterId = MsoRecordBase.ReadUInt32(stream);
            ShapesUsed = MsoRecordBase.ReadUInt32(stream);
        }

        #region Properties

        public uint ClusterId
        {
            get
            {
                return clusterId;
            }
            set
            {
                clusterId = value;
            }
        }

        public uint ShapesUsed
        {
            get
            {
                return shapesUsed;
            }
            set
            {
                shapesUsed = value;
            }
        }

        /// <summary>
        /// Two 32-bit fields take 8 bytes.
        /// </summary>
        public static int SerializedSize
        {
            get
            {
                return 8;
            }
        }

        #endregion

        #region Methods
        public byte[] ToBytes()
        {
            byte[] data = new byte[SerializedSize];

            BitConverter.GetBytes(clusterId).CopyTo(data, 0);
            BitConverter.GetBytes(shapesUsed).CopyTo(data, 4);

            return data;
        }

        public void WriteTo(Stream stream)
        {
            MsoRecordBase.WriteUInt32(stream, clusterId);
            MsoRecordBase.WriteUInt32(stream, shapesUsed);
        }

        #region ICloneable Members

        /// <summary>
        /// A memberwise copy is enough because the class holds only value fields.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion

        #endregion
    }
}
