/*
 * Bundles a GraphicsPath with three curve points named start, control and end.
 */
using System.Drawing.Drawing2D;
internal class GlyphPath
{
  internal GraphicsPath Path;
  internal CurvePoint StartPoint;
  internal CurvePoint ControlPoint;
  internal CurvePoint EndPoint;
}
