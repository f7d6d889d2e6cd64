/// <summary>
/// Holds label and hint strings, and a getter turns a null field into an empty string. CreateValue
/// returns ArgbColor.ទ for an empty hint and otherwise returns sprᩭ.ᜀ applied to the hint. Clone
/// copies both strings into a new ValueItem and then passes it to the inherited ᜀ.
/// </summary>
internal class ValueItem : ElementBase
{
  private string hint;
  private string label;

  public string Label
  {
    get
    {
      if (this.label == null)
        this.label = string.Empty;
      return this.label;
    }
    set
    {
      this.label = value;
    }
  }

  public string Hint
  {
    get
    {
      if (this.hint == null)
        this.hint = string.Empty;
      return this.hint;
    }
    set
    {
      this.hint = value;
    }
  }

  protected override ArgbColor CreateValue(sprὐ context)
  {
    if (this.Hint.Length == 0)
      return ArgbColor.ទ;
    return sprᩭ.ᜀ(this.Hint);
  }

  public override Element Clone()
  {
    ValueItem item = new ValueItem();
    item.Label = this.Label;
    item.Hint = this.Hint;
    this.ᜀ((ElementBase) item);
    return (Element) item;
  }
}
