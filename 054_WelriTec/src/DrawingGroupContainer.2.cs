/*
 * Keeps the shape ID bookkeeping of a drawing group record: the maximum shape ID, the drawing
 * count, the last shape ID and a list of ID clusters. ReadContent fills these from four 32-bit
 * integers followed by RangePair entries, and WriteContent writes them back in the same order, so
 * the two must change together. Clone gives the copy its own cluster list, so adding or removing
 * clusters on one object leaves the other unchanged.
 */
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class DrawingGroupContainer : DrawingGroupRecord2
{
    private int _maxShapeId;
    private int _drawingCount;
    private int _lastShapeId;
    private List<RangePair> _idClusters;

    internal int LastShapeId
    {
        get
        {
            return _lastShapeId;
        }
        set
        {
            _lastShapeId = value;
        }
    }

    internal List<RangePair> IdClusters
    {
        get
        {
            return _idClusters;
        }
    }

    internal int DrawingCount
    {
        get
        {
            return _drawingCount;
        }
        set
        {
            _drawingCount = value;
        }
    }

    internal int MaxShapeId
    {
        get
        {
            return _maxShapeId;
        }
        set
        {
            _maxShapeId = value;
        }
    }

    internal DrawingGroupContainer(Document document)
        : base(MSOFBT.msofbtDgg, 0, document)
    {
        _idClusters = new List<RangePair>();
        // A new container starts with a drawing count of 1, not 0.
        _drawingCount = 1;
    }

    protected override void ReadContent(Stream stream)
    {
        _maxShapeId = BinaryHelper.ReadInt32(stream);
        // The stored count is one more than the number of clusters that follow, so one is taken
        // off here and WriteContent adds it back; a stored 3 means two RangePair entries, and a
        // stored 0 or 1 means none.
        int num = BinaryHelper.ReadInt32(stream) - 1;
        _drawingCount = BinaryHelper.ReadInt32(stream);
        _lastShapeId = BinaryHelper.ReadInt32(stream);
        int num2 = 0;
        // On a seekable stream, reading stops at its end, so a stored count larger than the data
        // gives fewer clusters rather than a read past the end.
        while (num2 < num && (!stream.CanSeek || stream.Position < stream.Length))
        {
            _idClusters.Add(new RangePair(stream));
            num2++;
        }
    }

    protected override void WriteContent(Stream stream)
    {
        BinaryHelper.WriteInt32(stream, _maxShapeId);
        BinaryHelper.WriteInt32(stream, _idClusters.Count + 1);
        BinaryHelper.WriteInt32(stream, _drawingCount);
        BinaryHelper.WriteInt32(stream, _lastShapeId);
        int num = 0;
        while (num < _idClusters.Count)
        {
            RangePair current = _idClusters[num];
            current.Save(stream);
            num++;
        }
    }

    internal override DrawingGroupRecord2 Clone()
    {
        DrawingGroupContainer o = (DrawingGroupContainer)MemberwiseClone();
        // The copy gets a new list that holds the same RangePair items in the same order.
        o._idClusters = new List<RangePair>(_idClusters.Count);
        for (int i = 0; i < _idClusters.Count; i++)
        {
            o._idClusters.Add(_idClusters[i]);
        }
        o._document = _document;
        return o;
    }
}
