/*
 * Reads and writes a body of four integers followed by a list of IdCluster entries, and makes
 * copies of itself. The second integer on disk is one more than the number of clusters, so
 * ReadBody subtracts one and WriteBody adds one. clusterCount is a separate field that the
 * constructor starts at 1.
 */
using System.Collections.Generic;
using System.IO;
using WelriTec.Core.Escher;


internal class DrawingGroupContainer : EscherRecord {
    private int maxShapeId;

    private int clusterCount;

    private int shapeCount;

    private List<IdCluster> idClusters;

    internal int ShapeCount() {
        return shapeCount;
    }

    internal void ShapeCount(int value) {
        shapeCount = value;
    }

    internal List<IdCluster> IdClusters() {
        return idClusters;
    }

    internal int ClusterCount() {
        return clusterCount;
    }

    internal void ClusterCount(int value) {
        clusterCount = value;
    }

    internal int MaxShapeId() {
        return maxShapeId;
    }

    internal void MaxShapeId(int value) {
        maxShapeId = value;
    }

    internal DrawingGroupContainer()
        : base(MSOFBT.msofbtDgg, 0) {
        idClusters = new List<IdCluster>();
        clusterCount = 1;
    }

    protected override void ReadBody(Stream stream) {
        maxShapeId = BinaryHelper.b(stream);
        // Example: a stored 3 reads two clusters; a stored 0 or 1 gives a count of -1 or 0, so no
        // cluster is read.
        int count = BinaryHelper.b(stream) - 1;
        clusterCount = BinaryHelper.b(stream);
        shapeCount = BinaryHelper.b(stream);
        for (int i = 0; i < count; i++) {
            idClusters.Add(new IdCluster(stream));
        }
    }

    protected override void WriteBody(Stream stream) {
        BinaryHelper.b(stream, maxShapeId);
        BinaryHelper.b(stream, idClusters.Count + 1);
        BinaryHelper.b(stream, clusterCount);
        BinaryHelper.b(stream, shapeCount);
        for (int i = 0; i < idClusters.Count; i++) {
            IdCluster cluster = idClusters[i];
            cluster.a(stream);
        }
    }

    internal override EscherRecord Duplicate() {
        // MemberwiseClone copies the three integers; the copy then gets its own list holding the
        // same entries, so adding or removing clusters on one does not change the other.
        DrawingGroupContainer copy = (DrawingGroupContainer)MemberwiseClone();
        copy.idClusters = new List<IdCluster>(idClusters.Count);
        int count = idClusters.Count;
        for (int i = 0; i < count; i++) {
            copy.idClusters.Add(idClusters[i]);
        }

        return copy;
    }
}
