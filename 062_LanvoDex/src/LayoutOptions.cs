/// <summary>
/// Stores layout options as a label, a float width and visible and locked flags, each exposed
/// through a getter and setter method pair with no validation.
/// </summary>
internal class LayoutOptions
{
  private string label;
  private float width;
  private bool visible;
  private bool locked;

  public string Label()
  {
    return this.label;
  }

  public void Label(string A_0)
  {
    this.label = A_0;
  }

  public float Width()
  {
    return this.width;
  }

  public void Width(float A_0)
  {
    this.width = A_0;
  }

  public bool IsVisible()
  {
    return this.visible;
  }

  public void IsVisible(bool A_0)
  {
    this.visible = A_0;
  }

  public bool IsLocked()
  {
    return this.locked;
  }

  public void IsLocked(bool A_0)
  {
    this.locked = A_0;
  }
}
