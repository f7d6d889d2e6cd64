// A node of the property tree (024 ElementContainer2 and officeToPdf LabeledText derive from it; NamedActionItem points at its owner node and counts a node's filled entries): its attributes (named values) and its child items.
internal abstract class PropertyBase
{
    public abstract ActionInfo[] __n5feceb66ffc86f38d952786c();

    public abstract NamedActionItem[] GetChildren();

    // The name 024 NamedActionItem.CountNodes calls for the child items.
    public NamedActionItem[] __n6b86b273ff34fce19d6b804e()
    {
        return GetChildren();
    }
}
