/// <summary>
/// Ways to combine values: None (zero), Merge or Replace.
/// </summary>
internal enum MergeStrategy
{
    None,
    Merge,
    Replace,
}
