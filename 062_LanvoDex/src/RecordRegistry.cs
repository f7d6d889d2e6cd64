/// <summary>
/// Holds the records, handles and brushes collections, each created on first access, so the getters
/// never return null. AddRecord calls ApplyPlacement on the record with this registry before
/// appending it. If that call throws, the record is not added.
/// </summary>
internal class RecordRegistry
{
    private System.Collections.ArrayList records;
    private TextBodyProperties handles;
    private SegmentRing brushes;

    public SegmentRing Brushes()
    {
        if (brushes == null)
        {
            brushes = new SegmentRing();
        }
        return brushes;
    }

    public TextBodyProperties Handles()
    {
        if (handles == null)
        {
            handles = new TextBodyProperties();
        }
        return handles;
    }

    public System.Collections.ArrayList Records()
    {
        if (records == null)
        {
            records = new System.Collections.ArrayList();
        }
        return records;
    }

    public void AddRecord(ShapeContainer2 record)
    {
        record.ApplyPlacement(this);
        Records().Add(record);
    }
}
