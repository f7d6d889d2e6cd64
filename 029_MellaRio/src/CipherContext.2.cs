/// <summary>
/// Pairs a cipher's parameters with the RC4 state that Rc4Cipher advances across calls.
/// </summary>
internal class CipherContext
{
  public CipherParameters Parameters = new CipherParameters();
  public Rc4State State = new Rc4State();
}
