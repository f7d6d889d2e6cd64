/// <summary>
/// Overrides Create to return a new AltFactory instance cast to sprḧ.
/// </summary>
internal class AltFactory : BaseTransform
{
  public override sprḧ Create()
  {
    return (sprḧ) new AltFactory();
  }
}
