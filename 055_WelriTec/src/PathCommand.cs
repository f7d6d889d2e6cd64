/*
 * Holds an immutable path kind and integer value, and derives from them how many entries the
 * command takes: one for a MoveTo, plus PointCount times the value.
 */
using System;
using WelriTec;
using WelriTec.Fields.Shape;

/// <summary>
/// 座標系列の成分を表現します。
/// </summary>
internal class PathCommand
{
  private readonly PathType kind;
  private readonly int value;

  /// <summary>
  /// The default Unknown kind matches no PointCount case, so PointCount and ByteLength throw for
  /// such an instance, while ToString still works.
  /// </summary>
  internal PathCommand() : this(PathType.Unknown, 0) {
  }

  internal PathCommand(PathType kind, int value) {
    this.kind = kind;
    this.value = value;
  }

  internal PathType Kind() {
    return kind;
  }

  internal int Value() {
    return value;
  }

  /// <summary>
  /// 現在のインスタンスを表す <see cref="T:System.String"/> を返します。
  /// </summary>
  /// <returns>
  /// 現在のインスタンスを表す <see cref="T:System.String"/>。
  /// </returns>
  public override string ToString() {
    return string.Format("{0}      {1}", Kind(), Value());
  }

  internal int ByteLength() {
    // For example, CurveTo with value 2 gives 0 + 3 * 2 = 6, and MoveTo with value 5 gives 1 + 0 *
    // 5 = 1.
    return MoveCount() + PointCount() * Value();
  }

  internal int MoveCount() {
    PathType pathType = Kind();
    if (pathType != PathType.MoveTo) {
      return 0;
    }

    return 1;
  }

  /// <summary>
  /// LineTo, the arc, ellipse and quadratic kinds and both colour kinds count one point, CurveTo
  /// counts three, and the other listed kinds count none.
  /// </summary>
  internal int PointCount() {
    switch (Kind()) {
      case PathType.LineTo:
        return 1;
      case PathType.CurveTo:
        return 3;
      case PathType.MoveTo:
      case PathType.Close:
      case PathType.End:
        return 0;
      case PathType.AngleEllipseTo:
      case PathType.AngleEllipse:
      case PathType.ArcTo:
      case PathType.Arc:
      case PathType.ClockwiseArcTo:
      case PathType.ClockwiseArc:
      case PathType.EllipticalQuadrantX:
      case PathType.EllipticalQuadrantY:
      case PathType.QuadraticBezier:
        return 1;
      case PathType.NoFill:
      case PathType.NoLine:
      case PathType.EscapeAutoLine:
      case PathType.EscapeAutoCurve:
      case PathType.EscapeCornerLine:
      case PathType.EscapeCornerCurve:
      case PathType.EscapeSmoothLine:
      case PathType.EscapeSmoothCurve:
      case PathType.EscapeSymmetricLine:
      case PathType.EscapeSymmetricCurve:
      case PathType.EscapeFreeForm:
        return 0;
      case PathType.FillColor:
      case PathType.LineColor:
        return 1;
    }
    // Reached for any kind not listed above, including Unknown.
    throw new InvalidOperationException(BookmarkStart.b("", 15));
  }
}
