/*
 * Reads and writes a list of segments in two passes. First come all segment entries, then the
 * payloads for the entries that carry one, in list order. On reading, each entry whose
 * aofd().szq() holds and whose aofc() is positive gets a payload object chosen by its property,
 * which then reads itself. Writing follows the same order, all entries first and then the payloads
 * that are present, so both sides share one layout.
 */
using System.Collections;
using System.IO;

internal class SegmentList2 : RecordBase2
{
    private ArrayList segments;
    private byte[] payload;
    private int segmentCount;

    public ArrayList Segments
    {
        get { return this.segments; }
    }

    public byte[] Payload
    {
        get { return this.payload; }
        set { this.payload = value; }
    }

    public SegmentList2(int index, int count)
    {
        this.segments = new ArrayList();
        this.segmentCount = count;
    }

    /// <summary>
    /// With this constructor segmentCount stays 0, so ReadSegments adds no segments.
    /// </summary>
    public SegmentList2()
    {
        this.segments = new ArrayList();
    }

    protected override void ReadSegments(BinaryReader reader)
    {
        // Exactly segmentCount entries are read before any payload. For example, a count of 3
        // reads three entries, then up to three payloads.
        for (int i = 0; i < this.segmentCount; i++)
        {
            Segment segment = new Segment();
            segment.__n5feceb66ffc86f38d952786c(reader);
            this.Segments.Add(segment);
        }

        foreach (Segment segment in this.Segments)
        {
            // Entries with no payload, or with aofc() of zero or less, are skipped and consume no
            // further bytes.
            if (!segment.aofd().szq() || segment.aofc() <= 0L)
            {
                continue;
            }

            spr1548.Properties property = segment.aofd().szn();
            switch (property)
            {
                case spr1548.Properties.pVertices:
                    segment.aofd().szn(new VertexList());
                    break;
                case spr1548.Properties.pSegmentInfo:
                    segment.aofd().szn(new SegmentInfo());
                    break;
                case spr1548.Properties.pConnectionSites:
                    segment.aofd().szn(new ConnectionSites());
                    break;
                case spr1548.Properties.pGuides:
                    segment.aofd().szn(new GuideList());
                    break;
                default:
                    // Any property not listed gets an IndexedSegments sized by aofc(). For
                    // example, aofc() of 12 gives IndexedSegments(12).
                    segment.aofd().szn(new IndexedSegments((int)segment.aofc()));
                    break;
            }
            segment.aofd().szp().__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteSegments(BinaryWriter writer)
    {
        foreach (Segment segment in this.Segments)
        {
            segment.__n06de973bb45531d52cdbd483(writer);
        }

        foreach (Segment segment in this.Segments)
        {
            // Only entries whose szq() holds and whose szp() is set write a payload. This matches
            // the read side, which reads payloads in list order.
            if (segment.aofd().szq() && segment.aofd().szp() != null)
            {
                segment.aofd().szp().__n06de973bb45531d52cdbd483(writer);
            }
        }
    }
}
