/*
 * Holds the body of a drawing-group record: four 32-bit values followed by a list of IdCluster
 * entries. Read and Write use the same layout. The second stored integer is one more than the
 * cluster count, so Read reads that value minus one clusters and Write stores Count + 1. Clone
 * makes a memberwise copy with its own cluster list.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using System.Collections.Generic;

internal partial class DrawingGroupInfoRecord : EscherRecord
{
    #region member properties

    /// <summary>
    /// ID of largest shape in group.
    /// Gets or sets idmax for word "0xf006"
    /// </summary>
    internal int Idmax
    {
        get
        {
            return _idmax;
        }
        set
        {
            _idmax = value;
        }
    }

    internal int IdclsCount
    {
        get
        {
            return _idclsCount;
        }
        set
        {
            _idclsCount = value;
        }
    }

    /// <summary>
    /// Gets or sets cidcl for word "0xf006"
    /// </summary>
    internal int Cidcl
    {
        get
        {
            return _cidcl;
        }
        set
        {
            _cidcl = value;
        }
    }

    /// <summary>
    /// Gets the members for words "0xf006"
    /// </summary>
    internal List<IdCluster> IdClusters
    {
        get
        {
            return _idClusters;
        }
    }
    #endregion

    #region constructors and finailizers

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc"></param>
    internal DrawingGroupInfoRecord(Document doc)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtDgg, 0, doc)
    {
        _idClusters = new List<IdCluster>();
        // New records start with IdclsCount at 1; Read overwrites it.
        _idclsCount = 1;
    }

    #endregion

    #region methods

    protected override void Read(Stream reader)
    {
        Idmax = RecordIO.ReadInt32(reader);
        // For example, a stored 3 means two clusters follow, and a stored 0 or 1 means none,
        // because the loop never runs for a count of zero or less.
        int numOfCidcls = RecordIO.ReadInt32(reader) - 1;
        IdclsCount = RecordIO.ReadInt32(reader);
        Cidcl = RecordIO.ReadInt32(reader);

        int count = 0;
        while (count < numOfCidcls)
        {
            // Clusters are appended without clearing the list first, so the list only matches the
            // stream when Read runs on a fresh instance.
            _idClusters.Add(new IdCluster(reader));
            count++;
        }
    }

    /// <summary>
    /// Methos to write back the escher strctures.
    /// </summary>
    protected override void Write(Stream writer)
    {
        RecordIO.WriteInt32(writer, Idmax);
        // This mirrors the minus one in Read: two clusters are written as 3.
        RecordIO.WriteInt32(writer, _idClusters.Count + 1);
        RecordIO.WriteInt32(writer, IdclsCount);
        RecordIO.WriteInt32(writer, Cidcl);

        int index = 0;
        while (index < _idClusters.Count)
        {
            IdCluster cluster = _idClusters[index];
            cluster.Write(writer);
            index++;
        }
    }

    /// <summary>
    /// Clone the corresponding record.
    /// </summary>
    /// <returns></returns>
    internal override EscherRecord Clone()
    {
        DrawingGroupInfoRecord dgg = (DrawingGroupInfoRecord)this.MemberwiseClone();
        // Because the list is new, adding or removing clusters on the clone leaves the original's
        // list unchanged, but the elements are added as they are, without cloning.
        dgg._idClusters = new List<IdCluster>(_idClusters.Count);
        int count = 0;
        int total = _idClusters.Count;
        while (count < total)
        {
            dgg._idClusters.Add(_idClusters[count]);
            count++;
        }
        dgg.Owner = Owner;
        return dgg;
    }
    #endregion
}
