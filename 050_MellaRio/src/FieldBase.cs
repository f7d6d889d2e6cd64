/// <summary>
/// Empty base class with only a public parameterless constructor; HeaderFooterField derives from
/// it.
/// </summary>
internal class FieldBase {
  public FieldBase() { }
}
