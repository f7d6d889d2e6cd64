/// <summary>
/// Builds an offset-type shadow from an outer shadow effect, with all work done once in the
/// constructor. The constructor resolves the effect colour against the parent context into a
/// one-item brush list. It turns the polar distance and angle into X and Y offsets, turns skew
/// angles into tangent factors and copies the scale values. GetAlignmentOffset maps the alignment
/// enum to fractional anchor offsets. Blur and spread are fixed at zero, and IsOffsetEnabled always
/// reports true.
/// </summary>
class OffsetShadow : ShadowEffectBase
{
internal OffsetShadow(OuterShadowEffect effect, ParentContext context)
{
ShadowType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Shadow.BasicShadowType.Offset;
brushes = new System.Collections.ArrayList();
brushes.Add(effect.Color().Resolve(context, null));
// Polar to Cartesian, using the angle returned by OffsetX(): distance 10 at angle 0 gives (10, 0),
// and at π/2 it gives roughly (0, 10).
double a = effect.Distance() * System.Math.Cos(effect.OffsetX().Radians());
double b = effect.Distance() * System.Math.Sin(effect.OffsetX().Radians());
offsetX = ShapeFactory2.Create();
offsetY = ShapeFactory2.Create();
offsetX.SetValue(a);
offsetY.SetValue(b);
scaleX = effect.ScaleX().Value();
// Tangent turns a skew angle into a shear factor, so 45° gives 1 and 0° gives 0.
skewX = System.Math.Tan(effect.SkewX().Radians());
skewY = System.Math.Tan(effect.OffsetY().Radians());
scaleY = effect.ScaleY().Value();
System.Drawing.PointF c = GetAlignmentOffset(effect.Alignment());
alignmentX = c.X;
alignmentY = c.Y;
Blur = 0;
spread = 0;
}
/// <summary>
/// Offsets run from -0.5 to 0.5 per axis, as fractions of the shape size, e.g. TopLeft gives (-0.5,
/// -0.5).
/// </summary>
private System.Drawing.PointF GetAlignmentOffset(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment alignment)
{
switch (alignment)
{
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft:
return new System.Drawing.PointF(-0.5f, -0.5f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Top:
return new System.Drawing.PointF(0f, -0.5f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopRight:
return new System.Drawing.PointF(0.5f, -0.5f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Left:
return new System.Drawing.PointF(-0.5f, 0f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Center:
return new System.Drawing.PointF(0f, 0f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Right:
return new System.Drawing.PointF(0.5f, 0f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomLeft:
return new System.Drawing.PointF(-0.5f, 0.5f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom:
return new System.Drawing.PointF(0f, 0.5f);
case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight:
return new System.Drawing.PointF(0.5f, 0.5f);
}
// Any alignment not matched above falls back to (0, 0), the same as Center.
return System.Drawing.PointF.Empty;
}
[System.Runtime.CompilerServices.SpecialName]
public override bool IsOffsetEnabled()
{
return true;
}
}
