/// <summary>
/// Holds one replaceable label string, set first by the constructor and stored as given, null
/// included.
/// </summary>
internal class LabelHolder {
  private string label;

  [global::System.Runtime.CompilerServices.SpecialName]
  public string Label() {
    return label;
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  public void Label(string value) {label = value;}

  public LabelHolder(string label) {
    this.label = label;
  }
}
