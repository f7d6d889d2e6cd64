/// <summary>
/// Overrides Create so that each call returns a new, separate DefaultNode instance.
/// </summary>
internal class DefaultNode : sprẎ {
  public override sprḃ Create() {
    return new DefaultNode();
  }
}
