/// <summary>
/// Adds no members; the constructor passes factory and parent to NameRangeCollection.
/// </summary>
internal class RecordWrapper2 : NameRangeCollection
{
  internal RecordWrapper2(ExcelObjectFactory factory, object parent)
    : base(factory, parent)
  {
  }
}
