// The chart data-tree node interface IValueHolder (MellaRio.Wpf.32.cs) on its two node classes, forwarded to what each holds
// under its own name: TreeNode3 keeps the value as the property Value where its twin ModelNode has GetValue/SetValue (same
// field order: value, hasValue, name, items, parent, ...), and both hold their one ItemList2 as Info / Children().
// IValueHolder.IsEmpty() is in another partial among the written files.
internal partial class TreeNode3
{
    object IValueHolder.GetValue()
    {
        return Value;
    }

    void IValueHolder.SetValue(object value)
    {
        Value = value;
    }

    ItemList2 IValueHolder.GetItems()
    {
        return Info;
    }
}

internal partial class ModelNode
{
    ItemList2 IValueHolder.GetItems()
    {
        return Children();
    }
}
