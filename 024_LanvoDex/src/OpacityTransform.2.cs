/// <summary>
/// Builds a new ArgbColor from the input color and ColorMath.giw of 255 times this.fqs().urz(); the
/// protected overload returns a fresh instance.
/// </summary>
internal class OpacityTransform:ColorTransform
{
 public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
 {
  return new ArgbColor(ColorMath.giw(255.0*this.fqs().urz()),color);
 }
 protected override ColorTransform __n4e07408562bedb8b60ce05c1()
 {
  return new OpacityTransform();
 }
}
