/// <summary>
/// Stores the horizontal and vertical factors of a CSS scale function, tags the base with the SCALE
/// type, and formats both factors in ToString.
/// </summary>
internal class ScaleFunction : sprᣩ
{
 private float scaleX;
 private float scaleY;
 public ScaleFunction(float A_0, float A_1)
 : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.SCALE)
 {
  scaleX = A_0;
  scaleY = A_1;
 }
 /// <summary>
 /// One factor scales both axes evenly, so 2 gives an X factor of 2 and a Y factor of 2.
 /// </summary>
 public ScaleFunction(float A_0)
 : this(A_0, A_0)
 {
 }
 public float GetScaleX()
 {
  return scaleX;
 }
 public float GetScaleY()
 {
  return scaleY;
 }
 public override string ToString()
 {
  int num = 8;
  return string.Format(sprể.ᜂ, LanvoDex.Actions.PdfNamedAction.b("", num), GetScaleX(), GetScaleY());
 }
}
