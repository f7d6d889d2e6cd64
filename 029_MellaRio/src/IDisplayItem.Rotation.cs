// The display item's rotation getter (Height() in the interface): it stands between Width() and the Depth(int) setter, where
// both implementers hold the getter of the same depth field (TextStyle.GetDepth, ItemTextFormat.Depth(); 0 while automatic).
internal partial class TextStyle
{
    int IDisplayItem.Height()
    {
        return GetDepth();
    }
}

internal partial class ItemTextFormat
{
    int IDisplayItem.Height()
    {
        return Depth();
    }
}
