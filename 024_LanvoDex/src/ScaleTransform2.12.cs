/*
 * A scale-only 2D transform with separate x and y factors that can be changed through setters.
 */
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
internal class ScaleTransform2 : Transform2
{
  private float scaleX;
  private float scaleY;

  /// <summary>
  /// A single factor scales both axes, so 2 gives (2, 2).
  /// </summary>
  public ScaleTransform2(float scale)
    : this(scale, scale)
  {
  }

  public ScaleTransform2(float scaleX, float scaleY)
  {
    this.scaleX = scaleX;
    this.scaleY = scaleY;
  }

  [SpecialName]
  internal override Matrix ToMatrix()
  {
    // A new Matrix is built on each call from the current factors, so setter changes take effect
    // on the next call.
    Matrix matrix = new Matrix();
    matrix.Scale(this.ScaleX(), this.ScaleY());
    return matrix;
  }

  [SpecialName]
  public float ScaleX()
  {
    return this.scaleX;
  }

  [SpecialName]
  public void ScaleX(float value)
  {
    this.scaleX = value;
  }

  [SpecialName]
  public float ScaleY()
  {
    return this.scaleY;
  }

  [SpecialName]
  public void ScaleY(float value)
  {
    this.scaleY = value;
  }
}
