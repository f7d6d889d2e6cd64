/// <summary>
/// Indexed, countable collection of CellValue2 with single and bulk adding.
/// </summary>
internal interface INodeCollection
{
    CellValue2 this[int index] { get; }
    int Count { get; }
    CellValue2 Add(object value);
    void AddRange(params object[] values);
}
