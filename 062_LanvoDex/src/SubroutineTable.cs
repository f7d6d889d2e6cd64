/// <summary>
/// Holds a public array of Subroutine items, which starts with length zero.
/// </summary>
internal class SubroutineTable
{
  public Subroutine[] Items;

  public SubroutineTable()
  {
    this.Items = new Subroutine[0];
  }
}
