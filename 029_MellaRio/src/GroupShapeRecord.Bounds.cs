// Written from GroupShapeRecord.cs, the only part of the class: the group's bounds (MS-ODRAW OfficeArtFSPGR xLeft,
// yTop, xRight, yBottom), which its properties and both WriteContent overloads read and write; no part declares them.
internal partial class GroupShapeRecord
{
    private int m_iLeft;
    private int m_iTop;
    private int m_iRight;
    private int m_iBottom;
}
