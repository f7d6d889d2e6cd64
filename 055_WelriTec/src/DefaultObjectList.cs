/// <summary>
/// An ObjectList that adds nothing but passing 0 to the base constructor.
/// </summary>
internal class DefaultObjectList : ObjectList
{
  internal DefaultObjectList()
    : base(0)
  {
  }
}
