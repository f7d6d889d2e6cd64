/// <summary>
/// Records the algorithm, scope and padding a cipher context was set up with.
/// </summary>
internal class CipherParameters
{
  public CipherAlgorithm Algorithm;
  public NameScope Scope;
  public PaddingMode Padding;
}
