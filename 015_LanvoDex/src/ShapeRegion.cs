using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;

internal partial class ShapeRegion : DrawableElement
{
 private const float Tolerance = 0.01f;

 internal const float MinSize = 3f;

 private LineSegment3[] edges;

 private PointF[] corners;

#if LANVODEX_015_SHAPEREGION_GROUP // the region's group: set only by 015 GroupNode.AddNode; GroupNode.cs (and its one maker 015 PageIndex2) is not built, so the slot stays null and TryCreateFrame (called by no file) never frames
 private GroupNode canvas;
#endif

 private RectangleF bounds;

 private bool hasBorder;

 private bool hasFill;

 private float lineWidth;

 internal ShapeRegion(PathGeometry2 A_0)
 {
  this.borderColor = Color.Empty;
  this.fillColor = Color.Empty;
  this.bounds = ShapeRegion.RectangleOf(A_0);
  this.fillColor = ShapeRegion.ReadColor(A_0);
  if (this.fillColor != Color.Empty)
  {
   this.hasFill = true;
  }
 }

 private Color borderColor = Color.Empty;
 private Color fillColor = Color.Empty;
 internal ShapeRegion(RectangleF A_0)
 {
  this.bounds = A_0;
 }

 internal ShapeRegion(SizedShape A_0)
 {
  this.borderColor = Color.Empty;
  this.fillColor = Color.Empty;
  this.bounds = new RectangleF(0f, 0f, A_0.Width, A_0.Height);
  this.hasFill = true;
  this.fillColor = Color.White;
 }

 internal ShapeRegion(ShapeRegion A_0)
 {
  this.CopyFrom(A_0);
  this.bounds = A_0.bounds;
#if LANVODEX_015_SHAPEREGION_GROUP // the group slot (see the field canvas)
  this.canvas = A_0.Canvas();
#endif
 }

 internal override void Draw(Graphics A_0, PointF A_1)
 {
  RectangleF rectangleF = this.Bounds();
  rectangleF.X -= A_1.X;
  rectangleF.Y -= A_1.Y;
  if (this.HasFill())
  {
   SolidBrush solidBrush = new SolidBrush(this.FillColor());
   try
   {
    A_0.FillRectangle(solidBrush, rectangleF);
   }
   finally
   {
    if (solidBrush != null)
    {
     solidBrush.Dispose();
    }
   }
  }
  if (this.HasBorder())
  {
   Pen pen = new Pen(this.BorderColor(), this.LineWidth());
   try
   {
    GraphicsUtils.DrawBorder(A_0, pen, rectangleF);
   }
   finally
   {
    if (pen != null)
    {
     pen.Dispose();
    }
   }
  }
 }

 internal void CopyFrom(ShapeRegion A_0)
 {
  this.fillColor = A_0.FillColor();
  this.hasFill = A_0.HasFill();
  this.borderColor = A_0.BorderColor();
  this.hasBorder = A_0.HasBorder();
 }

 public override bool Equals(object A_0)
 {
  bool result = false;
  ShapeRegion other = A_0 as ShapeRegion;
  if (other != null)
  {
   if (GraphicsUtils.AreSimilar(this.FillColor(), other.FillColor()) && GraphicsUtils.AreSimilar(this.BorderColor(), other.BorderColor()) && ShapeRegion.NearlyEqual(this.Bounds().Left, other.Bounds().Left) && ShapeRegion.NearlyEqual(this.Bounds().Right, other.Bounds().Right) && ShapeRegion.NearlyEqual(this.Bounds().Top, other.Bounds().Top) && ShapeRegion.NearlyEqual(this.Bounds().Bottom, other.Bounds().Bottom))
   {
    result = true;
   }
  }
  return result;
 }

 public override int GetHashCode()
 {
  return this.bounds.GetHashCode() ^ this.BorderColor().GetHashCode() ^ this.FillColor().GetHashCode();
 }

 public static bool operator ==(ShapeRegion A_0, ShapeRegion A_1)
 {
  bool result;
  if (!object.ReferenceEquals(A_0, null))
  {
   result = A_0.Equals(A_1);
  }
  else
  {
   result = object.ReferenceEquals(A_1, null);
  }
  return result;
 }

 public static bool operator !=(ShapeRegion A_0, ShapeRegion A_1)
 {
  return !(A_0 == A_1);
 }

#if LANVODEX_015_SHAPEREGION_GROUP // the group slot (see the field canvas)
 internal bool TryCreateFrame(out ShapeRegion A_0)
 {
  bool result = false;
  A_0 = null;
  double num;
  if (this.Canvas() != null && ShapeRegion.HasSimilarBounds(this.Bounds(), this.Canvas().Bounds(), out num))
  {
   A_0 = new ShapeRegion((ShapeRegion)this.Canvas());
   A_0.lineWidth = (float)num;
   A_0.BorderColor(this.Canvas().FillColor());
   A_0.FillColor(this.FillColor());
   result = true;
  }
  return result;
 }
#endif

 internal bool Encloses(ShapeRegion A_0)
 {
  return RectangleF.Union(this.Bounds(), A_0.Bounds()) == A_0.Bounds();
 }

 internal bool IsInsideBounds(PointF A_0)
 {
  return A_0.X >= this.Bounds().Left && A_0.X <= this.Bounds().Right && A_0.Y >= this.Bounds().Top && A_0.Y <= this.Bounds().Bottom;
 }

 internal BoxList ToSegmentList()
 {
  BoxList boxList = new BoxList();
  for (int i = 0; i < this.Edges().Length; i++)
  {
   boxList.AddBox(this.Edges()[i]);
  }
  return boxList;
 }

#if LANVODEX_015_SHAPEREGION_GROUP // Intersect: the group's split of a region by an overlapping child, called only by 015 GroupNode.SubtractRegion; GroupNode.cs is not built, so nothing built reaches it
 internal static SegmentList Intersect(ShapeRegion A_0, ShapeRegion A_1)
 {
  SegmentList segmentList = null;
  RectangleF rectangleF = RectangleF.Intersect(A_0.Bounds(), A_1.Bounds());
  if (rectangleF.Width > 3f && rectangleF.Height > 3f)
  {
   segmentList = new SegmentList();
   ArrayList arrayList = new ArrayList(4);
   PointF[] array = A_1.Corners();
   for (int i = 0; i < 4; i++)
   {
    if (ShapeRegion.IsPointInside(array[i], A_0))
    {
     arrayList.Add(array[i]);
    }
   }
   switch (arrayList.Count)
   {
   case 0:
    segmentList = ShapeRegion.SubtractOverlap(A_0, A_1);
    break;
   case 1:
    segmentList = ShapeRegion.SubtractOneCorner(A_0, A_1, (PointF)arrayList[0]);
    break;
   case 2:
    if (A_0.IsOnEdge((PointF)arrayList[0]))
    {
     segmentList = ShapeRegion.SplitAlongEdge(A_0, A_1, (PointF)arrayList[0], (PointF)arrayList[1]);
    }
    else
    {
     segmentList = ShapeRegion.SubtractTwoCorners(A_0, A_1, (PointF)arrayList[0], (PointF)arrayList[1]);
    }
    break;
   case 4:
    break;
   default:
    throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
   }
  }
  ShapeRegion.RemoveEmpty(segmentList);
  return segmentList;
 }
#endif

 private static void RemoveEmpty(SegmentList A_0)
 {
  if (A_0 != null)
  {
   for (int num = A_0.Count() - 1; num >= 0; num--)
   {
    RectangleF rectangleF = A_0.GetItem(num).Bounds();
    if (rectangleF.Width == 0f || rectangleF.Height == 0f)
    {
     A_0.RemoveAt(num);
    }
   }
  }
 }

 private static SegmentList SplitAlongEdge(ShapeRegion A_0, ShapeRegion A_1, PointF A_2, PointF A_3)
 {
  SegmentList segmentList = null;
  BoxList boxList = A_1.ToSegmentList();
  boxList.RemoveBoxesOf(A_1.SplitAt(A_2));
  boxList.RemoveBoxesOf(A_1.SplitAt(A_3));
  if (boxList.Count() == 1)
  {
   PointF[] array = new PointF[4];
   int num = 0;
   for (int j = 0; j < A_0.Edges().Length; j++)
   {
    if (boxList.BoxAt(0).IsHorizontal() == A_0.Edges()[j].IsHorizontal())
    {
     array[num++] = A_0.Edges()[j].StartPoint();
     array[num++] = A_0.Edges()[j].EndPoint();
    }
   }
   ShapeRegion shapeRegion = new ShapeRegion(ShapeRegion.BoundsOf(boxList.BoxAt(0).EndPoint(), boxList.BoxAt(0).StartPoint(), ShapeRegion.NearestPoint(boxList.BoxAt(0).StartPoint(), array)));
   shapeRegion.CopyFrom(A_1);
   segmentList = new SegmentList(1);
   segmentList.Add(shapeRegion);
  }
  else
  {
   throw new InvalidOperationException("");
  }
  return segmentList;
 }

 internal bool IsOnEdge(PointF A_0)
 {
  bool result = false;
  int num = 0;
  while (num < 4 && !this.Edges()[num].IsInLine(A_0))
  {
   num++;
  }
  if (num < 4)
  {
   result = true;
  }
  return result;
 }

 internal static RectangleF BoundsOf(PointF A_0, PointF A_1, PointF A_2)
 {
  ArrayList arrayList = new ArrayList(3);
  arrayList.Add(A_0);
  arrayList.Add(A_1);
  arrayList.Add(A_2);
  return ShapeRegion.BoundsOf(arrayList);
 }

 internal static SegmentList SplitAround(ShapeRegion A_0, PointF A_1)
 {
  SegmentList segmentList = new SegmentList(4);
  LineSegment3[] array = A_0.Edges();
  float[] array2 = new float[12];
  int num = 0;
  for (int i = 0; i < 4; i++)
  {
   if (array[i].IsHorizontal())
   {
    array2[num++] = array[i].LeftPoint().Y;
    array2[num++] = A_1.X;
    array2[num++] = array[i].RightPoint().Y;
   }
   else
   {
    array2[num++] = array[i].LowerPoint().X;
    array2[num++] = A_1.Y;
    array2[num++] = array[i].UpperPoint().X;
   }
  }
  segmentList.Add(new ShapeRegion(RectangleF.FromLTRB(array2[11], array2[0], array2[1], array2[10])));
  segmentList.Add(new ShapeRegion(RectangleF.FromLTRB(array2[1], array2[2], array2[3], array2[4])));
  segmentList.Add(new ShapeRegion(RectangleF.FromLTRB(array2[7], array2[4], array2[5], array2[6])));
  segmentList.Add(new ShapeRegion(RectangleF.FromLTRB(array2[9], array2[10], array2[7], array2[8])));
  for (int j = 0; j < segmentList.Count(); j++)
  {
   segmentList.GetItem(j).CopyFrom(A_0);
  }
  return segmentList;
 }

 internal BoxList CrossingEdges(LineSegment3 A_0, out PointF[] A_1)
 {
  BoxList boxList = new BoxList();
  for (int i = 0; i < 4; i++)
  {
   if (this.Edges()[i].Intersects(A_0))
   {
    boxList.AddBox(this.Edges()[i]);
   }
  }
  if (boxList.Count() > 0)
  {
   A_1 = new PointF[boxList.Count()];
  }
  else
  {
   A_1 = null;
  }
  int j = 0;
  while (j < boxList.Count())
  {
   if (!A_0.IsVertical())
   {
    A_1[j].Y = A_0.StartPoint().Y;
    A_1[j].X = boxList.BoxAt(j).StartPoint().X;
   }
   else
   {
    A_1[j].X = A_0.StartPoint().X;
    A_1[j].Y = boxList.BoxAt(j).StartPoint().Y;
   }
   j++;
  }
  return boxList;
 }

 internal LineSegment3 FindOppositeEdge(LineSegment3 A_0)
 {
  LineSegment3 result = null;
  for (int i = 0; i < 4; i++)
  {
   if (!LineSegment3.OperatorEquals(this.Edges()[i], A_0))
   {
    if (this.Edges()[i].IsVertical() == A_0.IsVertical())
    {
     result = this.Edges()[i];
     break;
    }
   }
  }
  return result;
 }

 internal BoxList SplitAt(PointF A_0)
 {
  BoxList boxList = new BoxList();
  LineSegment3 first;
  LineSegment3 second;
  this.GetEdgesAt(A_0, out first, out second);
  boxList.AddBox(first);
  boxList.AddBox(second);
  return boxList;
 }

 internal void GetEdgesAt(PointF A_0, out LineSegment3 A_1, out LineSegment3 A_2)
 {
  A_1 = (A_2 = null);
  for (int num = 0; num <= 1; num++)
  {
   for (int i = 0; i < 4; i++)
   {
    PointF pointF = (num == 0) ? this.Edges()[i].StartPoint() : this.Edges()[i].EndPoint();
    if (pointF.Y == A_0.Y && pointF.X == A_0.X)
    {
     if (num == 0)
     {
      A_1 = this.Edges()[i];
     }
     else
     {
      A_2 = this.Edges()[i];
     }
     break;
    }
   }
  }
 }

 internal static bool IsPointInside(PointF A_0, ShapeRegion A_1)
 {
  bool result = false;
  if (A_0.X >= A_1.Bounds().Left && A_0.X <= A_1.Bounds().Right && A_0.Y >= A_1.Bounds().Top && A_0.Y <= A_1.Bounds().Bottom)
  {
   result = true;
  }
  return result;
 }

 internal static Color ReadColor(PathGeometry2 A_0)
 {
  Color result;
  if ((A_0.Style().BrushType() == 0))
  {
   result = ((SolidPaintBrush)A_0.Style()).Pattern().ToColor();
  }
  else
  {
   result = Color.Empty;
  }
  return result;
 }

 internal static bool IsRectangular(PathGeometry2 A_0)
 {
  bool result = false;
  if (A_0.Style() != null && A_0.Matrix() == null && A_0.ChildCount() == 1 && A_0.IsLastFigureClosed() && (A_0.Style().BrushType() == 0) && (A_0.ChildAt(0) is PathBuilder4) && (((PathBuilder4)A_0.ChildAt(0)).ChildAt(0) is PointListElement))
  {
   result = (((PointListElement)((PathBuilder4)A_0.ChildAt(0)).ChildAt(0)).Points.Count == 4);
  }
  return result;
 }

 internal static RectangleF RectangleOf(PathGeometry2 A_0)
 {
  RectangleF empty = RectangleF.Empty;
  PathBuilder4 builder = A_0.ChildAt(0) as PathBuilder4;
  PointListElement element = builder.ChildAt(0) as PointListElement;
  if (element != null && element.Points.Count == 4)
  {
   bool flag = true;
   bool flag2 = true;
   bool flag3 = false;
   bool flag4 = false;
   for (int i = 0; i < 4; i++)
   {
    int num = (i == 3) ? 0 : i + 1;
    bool flag6 = flag3;
    bool flag7 = flag4;
    PointF pointF = (PointF)element.Points[i];
    PointF pointF2 = (PointF)element.Points[num];
    flag3 = !GeometryComparer.AreClose(pointF.X, pointF2.X, 0.009999999776482582);
    flag4 = !GeometryComparer.AreClose(pointF.Y, pointF2.Y, 0.009999999776482582);
    if (flag3 == flag4 || (!flag2 && ((flag6 && flag3) || (flag7 && flag4))))
    {
     flag = false;
     break;
    }
    flag2 = false;
   }
   if (flag)
   {
    empty = ShapeRegion.BoundsOf(element.Points);
   }
  }
  return empty;
 }

#if LANVODEX_015_SHAPEREGION_GROUP // the overlap subtraction of Intersect (see there); it calls SubtractSingleCrossing, held nowhere
 private static SegmentList SubtractOverlap(ShapeRegion A_0, ShapeRegion A_1)
 {
  SegmentList result;
  if (A_0.Encloses(A_1))
  {
   result = new SegmentList(0);
  }
  else
  {
   BoxList crossed;
   BoxList crossing;
   PointF[] array;
   byte a_ = ShapeRegion.CollectCrossings(A_0, A_1, out crossed, out crossing, out array);
   result = ShapeRegion.SubtractByCrossings(a_, A_1, crossed, crossing, array);
  }
  return result;
 }

 private static byte CollectCrossings(ShapeRegion A_0, ShapeRegion A_1, out BoxList A_2, out BoxList A_3, out PointF[] A_4)
 {
  A_2 = new BoxList();
  A_3 = new BoxList();
  A_4 = new PointF[4];
  int num = 0;
  byte b = 0;
  for (int i = 0; i < A_1.Edges().Length; i++)
  {
   PointF[] a_;
   BoxList boxList = A_0.CrossingEdges(A_1.Edges()[i], out a_);
   if (boxList.Count() != 0)
   {
    A_3.AddBox(A_1.Edges()[i]);
    b += 1;
    for (int j = 0; j < boxList.Count(); j++)
    {
     A_2.AddBox(boxList.BoxAt(j));
     A_4[num++] = a_[j];
    }
   }
  }
  return b;
 }

 private static SegmentList SubtractByCrossings(byte A_0, ShapeRegion A_1, BoxList A_2, BoxList A_3, PointF[] A_4)
 {
  SegmentList result = null;
  byte b = A_0;
  if (b != 1)
  {
   if (b != 2)
   {
    throw new InvalidOperationException(PdfNamedAction.b("", 11));
   }
   result = ShapeRegion.SubtractDoubleCrossing(A_1, A_3, A_4);
  }
  else
  {
   result = ShapeRegion.SubtractSingleCrossing(A_1, A_2, A_3, A_4);
  }
  return result;
 }
#endif

 private static SegmentList SubtractDoubleCrossing(ShapeRegion A_0, BoxList A_1, PointF[] A_2)
 {
  SegmentList result = null;
  if (A_1.Count() >= 2)
  {
   result = new SegmentList();
   BoxList boxList = A_0.ToSegmentList();
   boxList.RemoveBox(A_1.BoxAt(0));
   boxList.RemoveBox(A_1.BoxAt(1));
   for (int i = 0; i < 2; i++)
   {
    ArrayList arrayList = new ArrayList(4);
    arrayList.Add(boxList.BoxAt(i).StartPoint());
    arrayList.Add(ShapeRegion.NearestPoint(boxList.BoxAt(i).StartPoint(), A_2));
    arrayList.Add(boxList.BoxAt(i).EndPoint());
    arrayList.Add(ShapeRegion.NearestPoint(boxList.BoxAt(i).EndPoint(), A_2));
    ShapeRegion shapeRegion = new ShapeRegion(ShapeRegion.BoundsOf(arrayList));
    shapeRegion.CopyFrom(A_0);
    result.Add(shapeRegion);
   }
  }
  else
  {
   throw new ArgumentOutOfRangeException("");
  }
  return result;
 }

 private static PointF NearestPoint(PointF A_0, PointF[] A_1)
 {
  PointF result = PointF.Empty;
  double num = double.PositiveInfinity;
  foreach (PointF pointF in A_1)
  {
   double num2 = GeometryComparer.Distance(A_0, pointF);
   if (num2 < num)
   {
    result = pointF;
    num = num2;
   }
  }
  return result;
 }

 private static bool NearlyEqual(float A_0, float A_1)
 {
  return GeometryComparer.AreClose(A_0, A_1, 0.009999999776482582);
 }

 private static SegmentList SubtractOneCorner(ShapeRegion A_0, ShapeRegion A_1, PointF A_2)
 {
  SegmentList segmentList = ShapeRegion.SplitAround(A_1, A_2);
  int num = segmentList.Count() - 1;
  while (num >= 0 && !segmentList.GetItem(num).Encloses(A_0))
  {
   num--;
  }
  if (num >= 0)
  {
   segmentList.RemoveAt(num);
  }
  return segmentList;
 }

 private static SegmentList SubtractTwoCorners(ShapeRegion A_0, ShapeRegion A_1, PointF A_2, PointF A_3)
 {
  ArrayList arrayList = new ArrayList(4);
  for (int num = 0; num <= 1; num++)
  {
   PointF pointF = (num == 0) ? A_2 : A_3;
   LineSegment3 first;
   LineSegment3 second;
   A_1.GetEdgesAt(pointF, out first, out second);
   PointF[] array;
   BoxList boxList = A_0.CrossingEdges(first, out array);
   if (boxList.Count() >= 1)
   {
    arrayList.Add((first.StartPoint() == pointF) ? first.EndPoint() : first.StartPoint());
    arrayList.Add(array[0]);
   }
   else
   {
    boxList = A_0.CrossingEdges(second, out array);
    if (boxList.Count() < 1)
    {
     throw new InvalidOperationException("");
    }
    arrayList.Add((second.StartPoint() == pointF) ? second.EndPoint() : second.StartPoint());
    arrayList.Add(array[0]);
   }
  }
  ShapeRegion shapeRegion = new ShapeRegion(ShapeRegion.BoundsOf(arrayList));
  shapeRegion.CopyFrom(A_1);
  SegmentList segmentList = new SegmentList();
  segmentList.Add(shapeRegion);
  return segmentList;
 }

 private static bool HasSimilarBounds(RectangleF A_0, RectangleF A_1, out double A_2)
 {
  ArrayList arrayList = new ArrayList(4);
  arrayList.Add((double)Math.Abs(A_0.Left - A_1.Left));
  arrayList.Add((double)Math.Abs(A_0.Right - A_1.Right));
  arrayList.Add((double)Math.Abs(A_0.Top - A_1.Top));
  arrayList.Add((double)Math.Abs(A_0.Bottom - A_1.Bottom));
  A_2 = Statistics.Mean(arrayList);
  return A_2 < 3.0;
 }

 private static RectangleF BoundsOf(ArrayList A_0)
 {
  float a = float.PositiveInfinity;
  float num = float.NegativeInfinity;
  float a2 = float.PositiveInfinity;
  float num2 = float.NegativeInfinity;
  if (A_0.Count < 3)
  {
   throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
  }
  for (int i = 0; i < A_0.Count; i++)
  {
   PointF pointF = (PointF)A_0[i];
   if (pointF.X < a)
   {
    a = pointF.X;
   }
   if (pointF.X > num)
   {
    num = pointF.X;
   }
   if (pointF.Y < a2)
   {
    a2 = pointF.Y;
   }
   if (pointF.Y > num2)
   {
    num2 = pointF.Y;
   }
  }
  return RectangleF.FromLTRB(a, a2, num, num2);
 }

 internal RectangleF Bounds()
 {
  return this.bounds;
 }

 internal Color FillColor()
 {
  return this.fillColor;
 }

 internal void FillColor(Color A_0)
 {
  this.fillColor = A_0;
  this.hasFill = true;
 }

 internal Color BorderColor()
 {
  return this.borderColor;
 }

 internal void BorderColor(Color A_0)
 {
  this.borderColor = A_0;
  this.hasBorder = true;
 }

 internal bool HasBorder()
 {
  return this.hasBorder;
 }

 internal bool HasFill()
 {
  return this.hasFill;
 }

 internal virtual bool IgnoresMinSize()
 {
  return false;
 }

#if LANVODEX_015_SHAPEREGION_GROUP // the group slot (see the field canvas)
 internal GroupNode Canvas()
 {
  return this.canvas;
 }

 internal void Canvas(GroupNode A_0)
 {
  this.canvas = A_0;
 }
#endif

 internal PointF[] Corners()
 {
  if (this.corners == null)
  {
   this.corners = new PointF[4];
   this.corners[0].X = this.Bounds().Left;
   this.corners[0].Y = this.Bounds().Top;
   this.corners[1].X = this.Bounds().Right;
   this.corners[1].Y = this.Bounds().Top;
   this.corners[2].X = this.Bounds().Right;
   this.corners[2].Y = this.Bounds().Bottom;
   this.corners[3].X = this.Bounds().Left;
   this.corners[3].Y = this.Bounds().Bottom;
  }
  return this.corners;
 }

 internal bool IsBelowMinSize()
 {
  return !this.IgnoresMinSize() && (this.Bounds().Width <= 3f || this.Bounds().Height <= 3f);
 }

 internal LineSegment3 CenterLine()
 {
  PointF location = this.Bounds().Location;
  PointF b;
  float num;
  if (this.Bounds().Width > this.Bounds().Height)
  {
   num = this.Bounds().Height;
   location.Y += num / 2f;
   b = new PointF(this.Bounds().Right, location.Y);
  }
  else
  {
   num = this.Bounds().Width;
   location.X += num / 2f;
   b = new PointF(location.X, this.Bounds().Bottom);
  }
  LineSegment3 lineSegment = new LineSegment3(location, b);
  lineSegment.SetColor(this.FillColor());
  lineSegment.SetOrder(this.GetOrder());
  lineSegment.SetThickness(num);
  return lineSegment;
 }

 internal float LineWidth()
 {
  return this.lineWidth;
 }

 internal LineSegment3[] Edges()
 {
  if (this.edges == null)
  {
   int num = 4;
   this.edges = new LineSegment3[num];
   int i = 0;
   while (i < num)
   {
    int num2;
    if (i == num - 1)
    {
     num2 = 0;
    }
    else
    {
     num2 = i + 1;
    }
    this.edges[i] = new LineSegment3(this.Corners()[i], this.Corners()[num2]);
    this.edges[i].SetColor(this.BorderColor());
    this.edges[i].SetThickness(this.LineWidth());
    this.edges[i].SetOrder(this.GetOrder());
    i++;
   }
  }
  return this.edges;
 }
}
