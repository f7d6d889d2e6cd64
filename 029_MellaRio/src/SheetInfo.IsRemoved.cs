// Drawing anchor info: the flag a shape copy reads to skip an anchor that was taken out.
internal partial class SheetInfo
{
    internal bool IsRemoved;
}
