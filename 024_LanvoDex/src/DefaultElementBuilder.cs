/// <summary>
/// Builds elements whose CreateElement result is a LayoutElement given a new LabelLocation owner,
/// and stores a Theme that is only set and returned.
/// </summary>
class DefaultElementBuilder : ElementBuilder {
  private Theme style;

  public Theme Style() {
    return this.style;
  }

  public void SetStyle(Theme value) {
    this.style = value;
  }

  protected override Element CreateElement() {
    LayoutElement element = new LayoutElement();
    element.SetOwner(new LabelLocation());
    return element;
  }

  public DefaultElementBuilder() {
  }
}
