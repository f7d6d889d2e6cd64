/// <summary>
/// Holds a single string through the Text property; it is null until assigned.
/// </summary>
internal class TextHolder
{
  private string text;

  public string Text
  {
    get
    {
      return this.text;
    }
    set
    {
      this.text = value;
    }
  }
}
