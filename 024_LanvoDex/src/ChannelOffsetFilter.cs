/// <summary>
/// Copies the input, adding ColorMath.ᜂ(255 × this.ᜂ().ᜀ()) to its third component; CreateInstance
/// makes a fresh filter.
/// </summary>
internal class ChannelOffsetFilter : sprḊ
{

  public override sprḐ Transform( sprḐ A_0 )
  {
    return new sprḐ( A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + ColorMath.ᜂ( 255.0 * this.ᜂ().ᜀ() ), A_0.ᜄ() );
  }

  protected override sprḊ CreateInstance()
  {
    return new ChannelOffsetFilter();
  }
}
