// Written from its callers: the check state of a check box or option button drawn as a ShapeStyle5
// (ShapeStyle5.Formatting, set by the converter ImageRecordFactory from PriorityKind, read by PointGeometry's check-box and
// radio painters); values as the check state of the MS-XLS FtCblsData structure (0 unchecked, 1 checked, 2 mixed).
internal enum SelectionMode
{
    Unchecked = 0,
    Checked = 1,
    Mixed = 2
}
