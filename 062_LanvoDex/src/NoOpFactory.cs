/// <summary>
/// Overrides Create to return a fresh NoOpFactory instance cast to sprḧ.
/// </summary>
internal class NoOpFactory : BaseTransform
{
  public override sprḧ Create()
  {
    return ((sprḧ) new NoOpFactory());
  }
}
