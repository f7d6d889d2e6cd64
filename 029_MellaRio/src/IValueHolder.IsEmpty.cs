// The node's IsEmpty(): the one bool getter both node classes hold between the name and the lock flag (same field order:
// value, hasValue, name, items, parent, then ModelNode.isEnabled / TreeNode3.isStandard, then isLocked), as the interface
// lists it between SetName and IsLocked.
internal partial class TreeNode3
{
    bool IValueHolder.IsEmpty()
    {
        return IsStandard;
    }
}

internal partial class ModelNode
{
    bool IValueHolder.IsEmpty()
    {
        return IsEnabled();
    }
}
