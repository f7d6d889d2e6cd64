/// <summary>
/// Holds a start index, an end index and a clip path together as one mutable value.
/// </summary>
internal struct ClipRegionRecord {
    public int StartIndex;
    public int EndIndex;
    public ClipPath Clip;
}
