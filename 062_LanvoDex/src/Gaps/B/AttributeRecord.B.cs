// The shape property ids of the drawing property entry 015 AttributeRecord (Attributes = its 14-bit id): those whose
// complex data 015 RecordList2 reads into its own record; values from the public Office drawing format (geometry group).
// With the fields behind its Index, IsHidden, IsLocked and Parent properties (declared nowhere).
internal partial class AttributeRecord
{
    private int rte;
    private bool rth;
    private bool rti;
    private RecordBase rtg;

    public enum Properties
    {
        pVertices = 0x0145,
        pSegmentInfo = 0x0146,
        pConnectionSites = 0x0151,
        pGuides = 0x0156
    }
}
