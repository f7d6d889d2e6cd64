/// <summary>
/// Groups fixed sizes for a Type 1 segment layout and has no behavior.
/// </summary>
internal class Type1SegmentLayout {
    public const int SegmentHeaderLength = 6;
    public const int SegmentTypeFlag = 2;
    public const int MaxChunkSize = 1000;
    public Type1SegmentLayout() {
    }
}
