/// <summary>
/// Immutable pairing of a DocumentModel with BindingOptions; both are set in the constructor and
/// only read afterwards.
/// </summary>
internal class ResourcePair
{
  private DocumentModel primary;
  private BindingOptions secondary;

  public ResourcePair(DocumentModel primary, BindingOptions secondary)
  {
    this.primary = primary;
    this.secondary = secondary;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public DocumentModel Primary()
  {
    return this.primary;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public BindingOptions Secondary()
  {
    return this.secondary;
  }
}
