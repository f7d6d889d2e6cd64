/// <summary>
/// Text node whose override wraps the given text in a new TextNode2 and passes it to mix.
/// </summary>
internal class PlainTextNode : TextNodeBase
{
  public PlainTextNode(string text)
    : base(text)
  {
  }

  protected override void __n5feceb66ffc86f38d952786c(string text)
  {
    this.mix(new TextNode2(text));
  }
}
