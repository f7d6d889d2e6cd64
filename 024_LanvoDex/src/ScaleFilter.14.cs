/// <summary>
/// Multiplies only the blue channel by the parameter's value and clamps it, keeping red, green and
/// alpha unchanged.
/// </summary>
internal class ScaleFilter : ParameterFilter
{
   public override Color Scale(Color color)
   {
      return new Color(color.Red(), color.Green(), ColorMath.Clamp(color.Blue() * Parameter().Value()), color.Alpha());
   }

   protected override ParameterFilter CreateClone()
   {
      return new ScaleFilter();
   }
}
