// Interface held by no folder: a row or column as the outline (grouping) code of the ranges sees it - the
// row storage (RecordTableWriter) and the column record (ColumnInfoRecord) - with the members the ranges call.
internal interface IOutlineItem
{
    ushort GetOutlineLevel();

    void SetOutlineLevel(ushort value);

    bool GetHidden();

    void SetHidden(bool value);

    bool GetCollapsed();

    void SetCollapsed(bool value);
}
