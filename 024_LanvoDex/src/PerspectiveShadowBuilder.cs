/*
 * Builds coloured shadow copies of a shape group's paths and images by projecting every point
 * through a perspective divide and a shadow matrix. BuildShadows derives the group's linear
 * transform and the origin and shadow matrices from the group bounds, then walks the tree as a
 * visitor. Group and path visits push accumulated transforms that CollectShapes and Leave pop.
 * Path and figure visits open one or two empty shadow paths and figures, one per shadow in double
 * mode. Curve and point visits fill those figures with projected, offset points, and CollectShapes
 * appends recoloured copies to the results list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shadow;

internal class PerspectiveShadowBuilder : IShapeVisitor
{
 private readonly ShadowEffectBase shadow;
 /// <summary>
 /// Holds one shadow path per shadow (two for the double type), rebuilt for each visited path or
 /// image and indexed in step with shadowFigures.
 /// </summary>
 private ArrayList shadowPaths;
 private ArrayList shadowFigures;
 private TransformMatrix3 originTransform;
 private TransformMatrix3 shadowTransform;
 /// <summary>
 /// Recomputed per path or image by UpdateShadowTransform, and read last in ProjectPoint.
 /// </summary>
 private TransformMatrix3 currentShadowTransform;
 private TransformMatrix3 groupTransform;
 private ArrayList results;
 /// <summary>
 /// Set per group by DetectFilledPaths; when true, open figures in that group produce no shadow.
 /// </summary>
 private bool hasFilledPath;
 private readonly Stack transformStack = new Stack();
 private readonly Stack filledFlags = new Stack();

 public PerspectiveShadowBuilder(ShadowEffectBase effect)
 {
  shadow = effect;
 }

 public ArrayList BuildShadows(ShapeGroup2 group)
 {
  if (TransformMatrix3.NotEqual(group.GetTransform(), null))
  {
   // Only the scale, rotation and skew entries are kept, so the group's translation never moves
   // the shadow.
   groupTransform = new TransformMatrix3(group.GetTransform().M11(), group.GetTransform().M12(), group.GetTransform().M21(), group.GetTransform().M22(), 0f, 0f);
  }

  results = new ArrayList();
  SetupTransforms(group);
  ((ContentElement) group).Accept(this);
  return results;
 }

 public override void Visit(ShapeGroup2 group)
 {
  PushTransform(group.GetTransform());
  // Saves the parent group's flag so Leave can restore it after this group's children are done.
  filledFlags.Push(hasFilledPath);
  DetectFilledPaths(group);
  base.Visit(group);
 }

 public override void Leave(ShapeGroup2 group)
 {
  PopTransform();
  hasFilledPath = (bool) filledFlags.Pop();
  base.Leave(group);
 }

 private void DetectFilledPaths(ShapeGroup2 group)
 {
  hasFilledPath = false;
  // Groups with zero or one item keep the flag false, so their open figures still cast shadows.
  if (group.Count() <= 1)
  {
   return;
  }

  for (int i = 0; i < group.Count(); i++)
  {
   PdfPath2 path = group.GetItem(i) as PdfPath2;
   if (path != null)
   {
    if (path.GetBrush() != null)
    {
     hasFilledPath = true;
     break;
    }
   }
  }
 }

 private void SetupTransforms(ShapeGroup2 group)
 {
  RectangleF bounds = GetGroupBounds(group);
  originTransform = new TransformMatrix3();
  // OriginX of 0 puts the origin at the horizontal centre; with bounds X=10, Width=100 and
  // OriginX=0, originX is 50 and the origin sits at x=60.
  float originX = bounds.Width * (0.5f + (float) shadow.OriginX());
  float originY = bounds.Height * (0.5f + (float) shadow.OriginY());
  // Moves the chosen origin to (0,0) so the perspective divide in ProjectPoint is measured from
  // it.
  originTransform.Translate((0f - originX) - bounds.X, (0f - originY) - bounds.Y, MatrixOrder.Append);
  shadowTransform = new TransformMatrix3((float) shadow.ScaleX(), (float) shadow.SkewY(), (float) shadow.SkewX(), (float) shadow.ScaleY(), 0f, 0f);
  // Translates back by the same amount after the scale and skew, returning the origin to its
  // place.
  shadowTransform.Translate(originX + bounds.X, originY + bounds.Y, MatrixOrder.Append);
 }

 private RectangleF GetGroupBounds(ShapeGroup2 group)
 {
  BoundsCalculator2 calculator = new BoundsCalculator2();
  RectangleF bounds = calculator.GetBounds(group);
  PdfPath2 firstPath = ((group.Count() <= 0) ? null : (group.GetItem(0) as PdfPath2));
  float penWidth = ((firstPath == null || firstPath.GetPen() == null) ? 0f : firstPath.GetPen().Width());
  // Shrinks the bounds by half the first path's pen width on each side; pen width 2 turns
  // (0,0,100,50) into (1,1,98,48).
  return new RectangleF(bounds.X + penWidth / 2f, bounds.Y + penWidth / 2f, bounds.Width - penWidth, bounds.Height - penWidth);
 }

 public override void Visit(PdfPath2 path)
 {
  PushTransform(path.GetTransform());
  shadowPaths = new ArrayList();
  // Each shadow path takes the source pen so CollectShapes can later build an outline shadow from
  // it.
  shadowPaths.Add(new PdfPath2(path.GetPen()));
  if (shadow.ShadowType() == BasicShadowType.Double)
  {
   shadowPaths.Add(new PdfPath2(path.GetPen()));
  }

  UpdateShadowTransform(path);
  base.Visit(path);
 }

 private void UpdateShadowTransform(PdfPath2 path)
 {
  // Paths without both pen and fill, or with a pen of width 1 or less, get the plain shadow matrix
  // with no stroke compensation.
  if (path == null || path.GetPen() == null || path.GetBrush() == null || path.GetPen().Width() <= 1f)
  {
   currentShadowTransform = shadowTransform.Clone();
   if (TransformMatrix3.NotEqual(groupTransform, null))
   {
    currentShadowTransform.Multiply(groupTransform, MatrixOrder.Append);
   }

   return;
  }

  float penWidth = path.GetPen().Width();
  RectangleF bounds = GetPathBounds(path);
  PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
  float scaleX;
  float scaleY;
  if (bounds.Width > penWidth)
  {
   // Enlarges the shadow so it also covers the stroke; pen width 4 on a width of 100 gives 1 +
   // 4/96, about 1.042.
   scaleX = 1f + penWidth / (bounds.Width - penWidth);
  }
  else
  {
   scaleX = 1f;
  }

  if (bounds.Height > penWidth)
  {
   scaleY = 1f + penWidth / (bounds.Height - penWidth);
  }
  else
  {
   scaleY = 1f;
  }

  currentShadowTransform = new TransformMatrix3();
  currentShadowTransform.Translate(0f - center.X, 0f - center.Y, MatrixOrder.Append);
  currentShadowTransform.Scale(scaleX, scaleY, MatrixOrder.Append);
  currentShadowTransform.Translate(center.X, center.Y, MatrixOrder.Append);
  // Prepending applies the shadow matrix before the scale about the path centre.
  currentShadowTransform.Multiply(shadowTransform, MatrixOrder.Prepend);
  if (TransformMatrix3.NotEqual(groupTransform, null))
  {
   currentShadowTransform.Multiply(groupTransform, MatrixOrder.Append);
  }
 }

 private RectangleF GetPathBounds(PdfPath2 path)
 {
  BoundsCalculator2 calculator = new BoundsCalculator2();
  return CurrentTransform.TransformRect(calculator.GetBounds(path));
 }

 public override void CollectShapes(PdfPath2 path)
 {
  // Balances the push made in Visit(PdfPath2).
  PopTransform();
  if (shadowPaths.Count == 0)
  {
   return;
  }

  // With SolidSourceOnly set, the path is skipped unless its fill or its pen brush is present and
  // not complex.
  if (shadow.SolidSourceOnly() && (path.GetBrush() == null || path.GetBrush().IsComplex()))
  {
   if (path.GetPen() == null || path.GetPen().Brush() == null || path.GetPen().Brush().IsComplex())
   {
    return;
   }
  }

  // Runs backwards, so the second shadow of a double shadow is added to the results before the
  // first.
  for (int i = shadowPaths.Count - 1; i >= 0; i--)
  {
   if (((PdfPath2) shadowPaths[i]).Count() != 0 && (path.GetBrush() != null || path.GetPen() != null))
   {
    // Filled sources give a fill-only shadow; stroke-only sources give an outline shadow.
    PdfPath2 item = (path.GetBrush() != null) ? CreateFilledShadow(i) : CreateOutlineShadow(i);
    results.Add(item);
   }
  }
 }

 public override void Visit(PathFigure2 figure)
 {
  shadowFigures = new ArrayList();
  // Inside a group that holds a filled path, open figures get no shadow figure, and the curve and
  // point visits then return early.
  if (!hasFilledPath || figure.IsClosed())
  {
   PathFigure2 shadowFigure = new PathFigure2();
   shadowFigure.SetClosed(figure.IsClosed());
   shadowFigures.Add(shadowFigure);
  }

  if (shadow.ShadowType() == BasicShadowType.Double && shadowFigures.Count > 0)
  {
   // The second figure is a clone of the first; it differs only by the per-index offsets applied
   // to points.
   shadowFigures.Add((PathFigure2) ((PathFigure2) shadowFigures[0]).Clone());
  }

  base.Visit(figure);
 }

 public override void ApplyGeometry(PathFigure2 figure)
 {
  if (shadowFigures.Count == 0)
  {
   return;
  }

  for (int i = 0; i < shadowFigures.Count; i++)
  {
   ((PdfPath2) shadowPaths[i]).Add((PathFigure2) shadowFigures[i]);
  }

  base.Visit(figure);
 }

 public override void Visit(BezierCurve2 curve)
 {
  if (shadowFigures.Count == 0)
  {
   return;
  }

  PointF start = ProjectPoint(curve.GetPoints().StartPoint());
  PointF end = ProjectPoint(curve.GetPoints().EndPoint());
  PointF control1 = ProjectPoint(curve.GetPoints().FirstControl());
  PointF control2 = ProjectPoint(curve.GetPoints().SecondControl());
  for (int i = 0; i < shadowFigures.Count; i++)
  {
   // All four points share one projection, and each shadow index only adds its own offset.
   BezierCurve2 shifted = new BezierCurve2(OffsetPoint(start, i), OffsetPoint(control1, i), OffsetPoint(control2, i), OffsetPoint(end, i));
   ((PathFigure2) shadowFigures[i]).Add(shifted);
  }

  base.Visit(curve);
 }

 public override void Visit(PointPath pointPath)
 {
  if (shadowFigures.Count == 0)
  {
   return;
  }

  // One new point list per shadow figure, each filled in the same order as the source points.
  PointPath[] array = new PointPath[shadowFigures.Count];
  for (int i = 0; i < shadowFigures.Count; i++)
  {
   array[i] = new PointPath();
  }

  for (int j = 0; j < pointPath.GetDefault().Count; j++)
  {
   PointF point = ProjectPoint((PointF) pointPath.GetDefault()[j]);
   for (int k = 0; k < shadowFigures.Count; k++)
   {
    array[k].GetDefault().Add(OffsetPoint(point, k));
   }
  }

  for (int l = 0; l < shadowFigures.Count; l++)
  {
   ((PathFigure2) shadowFigures[l]).Add(array[l]);
  }

  base.Visit(pointPath);
 }

 public override void Visit(ImageShape image)
 {
  // A null path takes the first branch of UpdateShadowTransform, so images get no stroke scaling.
  UpdateShadowTransform(null);
  int count;
  if (shadow.ShadowType() == BasicShadowType.Double)
  {
   count = 2;
  }
  else
  {
   count = 1;
  }

  RectangleF bounds = image.GetBounds();
  // The image shadow is a closed quadrilateral made from the projected corners of its bounds, so
  // images always give filled shadows.
  PointF[] array = new PointF[4]
  {
   ProjectPoint(new PointF(bounds.Left, bounds.Top)),
   ProjectPoint(new PointF(bounds.Right, bounds.Top)),
   ProjectPoint(new PointF(bounds.Right, bounds.Bottom)),
   ProjectPoint(new PointF(bounds.Left, bounds.Bottom))
  };
  shadowPaths = new ArrayList();
  for (int i = 0; i < count; i++)
  {
   PointPath pointPath = new PointPath();
   for (int j = 0; j < array.Length; j++)
   {
    pointPath.GetDefault().Add(OffsetPoint(array[j], i));
   }

   PathFigure2 figure = new PathFigure2();
   figure.Add(pointPath);
   figure.SetClosed(true);
   PdfPath2 path = new PdfPath2();
   path.Add(figure);
   shadowPaths.Add(path);
  }

  for (int index = shadowPaths.Count - 1; index >= 0; index--)
  {
   if (((PdfPath2) shadowPaths[index]).Count() != 0)
   {
    PdfPath2 item = CreateFilledShadow(index);
    results.Add(item);
   }
  }

  base.Visit(image);
 }

 private PointF ProjectPoint(PointF point)
 {
  point = CurrentTransform.TransformPoint(point);
  point = originTransform.TransformPoint(point);
  // Perspective divide; with PerspectiveX 0.001, PerspectiveY 0 and a point at (50,0) from the
  // origin, the divisor is 1.5 and x becomes about 33.3.
  float divisor = (float) (10f * point.X * shadow.PerspectiveX() + 10f * point.Y * shadow.PerspectiveY() + 1.0);
  point = new PointF(point.X / divisor, point.Y / divisor);
  return currentShadowTransform.TransformPoint(point);
 }

 private PointF OffsetPoint(PointF point, int index)
 {
  return new PointF(point.X + (float) shadow.OffsetX(index), point.Y + (float) shadow.OffsetY(index));
 }

 private PdfPath2 CreateFilledShadow(int index)
 {
  PdfPath2 source = (PdfPath2) shadowPaths[index];
  PdfPath2 copy = (PdfPath2) source.Clone();
  // Drops the pen so only the solid shadow colour of this index is painted.
  copy.SetPen((PenDefinition) null);
  copy.SetBrush((BrushBase) new ColorFill(shadow.GetColor(index)));
  return copy;
 }

 private PdfPath2 CreateOutlineShadow(int index)
 {
  PdfPath2 source = (PdfPath2) shadowPaths[index];
  PdfPath2 copy = (PdfPath2) source.Clone();
  copy.SetBrush((BrushBase) null);
  // Sets a cloned pen on the copy before recolouring it, so the source pen is not the one given
  // the shadow colour.
  copy.SetPen(source.GetPen().Clone());
  copy.GetPen().SetBrush((BrushBase) new ColorFill(shadow.GetColor(index)));
  return copy;
 }

 private void PushTransform(TransformMatrix3 matrix)
 {
  TransformMatrix3 combined = CurrentTransform.Clone();
  TransformMatrix3 applied;
  // A null local transform counts as identity, so every push adds exactly one stack entry.
  if (TransformMatrix3.NotEqual(matrix, null))
  {
   applied = matrix;
  }
  else
  {
   applied = new TransformMatrix3();
  }

  // Prepending applies the child's own transform before the accumulated parent transform.
  combined.Multiply(applied, MatrixOrder.Prepend);
  transformStack.Push(combined);
 }

 private void PopTransform()
 {
  transformStack.Pop();
 }

 private TransformMatrix3 CurrentTransform
 {
  get
  {
   if (transformStack.Count == 0)
   {
    // Seeds an identity matrix when the stack is empty, so reads before any push still get a
    // transform.
    transformStack.Push(new TransformMatrix3());
   }

   return (TransformMatrix3) transformStack.Peek();
  }
 }
}
