// Written from its caller (EntryIndexer Reset, the category labels): the setter of IsEmpty(), the blank
// flag of a category node, which both node classes hold (ModelNode IsEnabled(bool), TreeNode3 IsStandard; see
// the other IValueHolder partials). The second rendering (CellRecordWriter.5 CollectGroups, out) sets it on each category entry from
// the value's blank flag.
internal partial interface IValueHolder
{
    void IsEmpty(bool value);
}

internal partial class ModelNode
{
    void IValueHolder.IsEmpty(bool value)
    {
        IsEnabled(value);
    }
}

internal partial class TreeNode3
{
    void IValueHolder.IsEmpty(bool value)
    {
        IsStandard = value;
    }
}
