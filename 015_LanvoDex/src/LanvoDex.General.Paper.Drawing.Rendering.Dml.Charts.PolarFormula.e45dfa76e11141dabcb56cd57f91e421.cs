/// <summary>
/// Returns radius times the sine of the angle of point (x, y), which equals radius*y/√(x²+y²); at
/// the origin Atan2 gives 0, so the result is 0.
/// </summary>
internal class PolarFormula : IInterpolator
{
   public double __n5feceb66ffc86f38d952786c( double radius, double x, double y )
   {
      return radius*System.Math.Sin(System.Math.Atan2(y, x));
   }
   public PolarFormula(  )
   {
   }
}
