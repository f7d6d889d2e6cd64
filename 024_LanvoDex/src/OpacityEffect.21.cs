/// <summary>
/// Keeps a color's red, green and blue but replaces its alpha with the effect's opacity times 255.
/// </summary>
internal class OpacityEffect:Effect{

  public override Color ApplyOpacity(Color A_0)
  {    
    // Opacity 0.5 gives 127.5, which ColorMath.ToByte turns into the alpha byte.
    return new Color(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), ColorMath.ToByte(255.0 * GetOpacity().GetValue()));
            
  }
  
  protected override Effect Clone()
  {
  
    return new OpacityEffect();
           

  }

}
