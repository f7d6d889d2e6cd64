using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

/// <summary>
/// 饼图的布局与绘制。
/// </summary>
internal class PieChart : IDisposable
{
 protected float OriginX;
 protected float OriginY;
 protected float BoundsWidth;
 protected float BoundsHeight;
 protected float Depth;
 protected float StartAngle;
 protected PieSlice[] Slices;
 protected ArrayList SliceOrder = new ArrayList();
 protected double[] ValueArray = new double [0];
 protected SampleCollection2 Data;
 protected Color[] Palette = new Color [] {Color.Red, Color.Green, Color.Blue, Color.Yellow, Color.Purple, Color.Olive, Color.Navy, Color.Aqua, Color.Lime, Color.Maroon, Color.Teal, Color.Fuchsia};
 protected String[] Labels;
 protected Font LabelFont;
 protected Color LabelColor = SystemColors.WindowText;
 protected SliceStyle Style;
 protected float[] Explode = new float [1];
 protected ContrastMode Placement = ContrastMode.Normal;
 protected float Scale = 1;
 protected bool ShowLabels = true;
 protected int SelectedIndex = -1;
 private bool disposed;
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 protected PieChart()
 {
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="x">表格的左上角横坐标。</param>
 /// <param name="y">表格的左上角纵坐标。</param>
 /// <param name="width">表格的宽度。</param>
 /// <param name="height">表格的高度。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 public PieChart(float x, float y, float width, float height, Double[] values) : this()
 {
  OriginX = x;
  OriginY = y;
  BoundsWidth = width;
  BoundsHeight = height;
  SetValues(values);
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="x">表格的左上角横坐标。</param>
 /// <param name="y">表格的左上角纵坐标。</param>
 /// <param name="width">表格的宽度。</param>
 /// <param name="height">表格的高度。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 /// <param name="depth">饼图的厚度比例。</param>
 public PieChart(float x, float y, float width, float height, Double[] values, float depth):this(x, y, width, height, values)
 {
  Depth = depth;
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="rect">表格的范围。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 /// <param name="depth">饼图的厚度比例。</param>
 public PieChart(RectangleF rect, Double[] values, float depth) : this(rect.X, rect.Y, rect.Width, rect.Height, values, depth)
 {
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="x">表格的左上角横坐标。</param>
 /// <param name="y">表格的左上角纵坐标。</param>
 /// <param name="width">表格的宽度。</param>
 /// <param name="height">表格的高度。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 /// <param name="colors">每个扇形的颜色数组。</param>
 /// <param name="depth">饼图的厚度比例。</param>
 public PieChart(float x, float y, float width, float height, Double[] values, Color[] colors, float depth) : this(x, y, width, height, values, depth)
 {
  Palette = colors;
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="rect">表格的范围。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 /// <param name="colors">每个扇形的颜色数组。</param>
 /// <param name="depth">饼图的厚度比例。</param>
 public PieChart(RectangleF rect, Double[] values, Color[] colors, float depth):this(rect, values, depth)
 {
  Palette = colors;
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="x">表格的左上角横坐标。</param>
 /// <param name="y">表格的左上角纵坐标。</param>
 /// <param name="width">表格的宽度。</param>
 /// <param name="height">表格的高度。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 /// <param name="colors">每个扇形的颜色数组。</param>
 /// <param name="depth">饼图的厚度比例。</param>
 /// <param name="labels">每个扇形对应的数据标示。</param>
 public PieChart(float x, float y, float width, float height, Double[] values, Color[] colors, float depth, String[] labels):this(x, y, width, height, values, colors, depth)
 {
  Labels = labels;
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="x">表格的左上角横坐标。</param>
 /// <param name="y">表格的左上角纵坐标。</param>
 /// <param name="width">表格的宽度。</param>
 /// <param name="height">表格的高度。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 /// <param name="colors">每个扇形的颜色数组。</param>
 /// <param name="depth">饼图的厚度比例。</param>
 /// <param name="labels">每个扇形对应的数据标示。</param>
 /// <param name="data">每个扇形的数据点集合。</param>
 public PieChart(float x, float y, float width, float height, Double[] values, Color[] colors, float depth, String[] labels, SampleCollection2 data):this(x, y, width, height, values, colors, depth, labels)
 {
  Data = data;
 }
 /// <summary>
 /// 初始化 PieChart 类的新实例。
 /// </summary>
 /// <param name="x">表格的左上角横坐标。</param>
 /// <param name="y">表格的左上角纵坐标。</param>
 /// <param name="width">表格的宽度。</param>
 /// <param name="height">表格的高度。</param>
 /// <param name="values">每个扇形的数值数组。</param>
 /// <param name="depth">饼图的厚度比例。</param>
 /// <param name="labels">每个扇形对应的数据标示。</param>
 public PieChart(float x, float y, float width, float height, Double[] values, float depth, String[] labels):this(x, y, width, height, values, depth)
 {
  Labels = labels;
 }
 ~PieChart()
 {
  Dispose11(false);
 }
 /// <summary>
 /// 释放由当前 PieChart 类的一个实例使用的所有资源。
 /// </summary>
 public void Dispose()
 {
  this.Dispose11(true);
  GC.SuppressFinalize(this);
 }
 /// <summary>
 /// 关闭并释放当前实例。
 /// </summary>
 public void Close()
 {
  Dispose();
 }
 /// <summary>
 /// 释放所有扇形。
 /// </summary>
 /// <param name="disposing">是否释放托管资源。</param>
 protected virtual void Dispose11(bool disposing)
 {
  // A second call does nothing, so Close, Dispose and the finalizer can each run safely.
  if (this.disposed)
  {
   return;
  }
  // Slices are only touched when disposing, because the finalizer must not reach other managed
  // objects.
  if (disposing && Slices != null)
  {
   foreach (PieSlice slice in Slices)
   {
    slice.Dispose();
   }
  }
  this.disposed = true;
 }
 /// <summary>
 /// 返回扇形数组
 /// </summary>
 internal PieSlice[] GetSlices()
 {
  return Slices;
 }
 /// <summary>
 /// 返回每个扇形的数值数组。
 /// </summary>
 public Double[] GetValues()
 {
  return ValueArray;
 }
 /// <summary>
 /// 设置每个扇形的数值数组。
 /// </summary>
 public void SetValues(Double[] values)
 {
  this.ValueArray = values;
 }
 /// <summary>
 /// 返回每个扇形的数据点集合。
 /// </summary>
 public SampleCollection2 GetData()
 {
  return Data;
 }
 /// <summary>
 /// 设置每个扇形的数据点集合。
 /// </summary>
 public void SetData(SampleCollection2 data)
 {
  this.Data = data;
 }
 /// <summary>
 /// 设置表格中每个扇形的颜色。
 /// </summary>
 public void SetPalette(Color[] colors)
 {
  this.Palette = colors;
 }
 /// <summary>
 /// 设置表格中每个扇形对应的数据标示。
 /// </summary>
 public void SetLabels(String[] labels)
 {
  this.Labels = labels;
 }
 /// <summary>
 /// 返回表格中数据标示的字体。
 /// </summary>
 public Font GetLabelFont()
 {
  return LabelFont;
 }
 /// <summary>
 /// 设置表格中数据标示的字体。
 /// </summary>
 public void SetLabelFont(Font font)
 {
  this.LabelFont = font;
 }
 /// <summary>
 /// 返回表格中数据标示的颜色。
 /// </summary>
 public Color GetLabelColor()
 {
  return LabelColor;
 }
 /// <summary>
 /// 设置表格中数据标示的颜色。
 /// </summary>
 public void SetLabelColor(Color color)
 {
  this.LabelColor = color;
 }
 /// <summary>
 /// 设置扇形的对比方式。
 /// </summary>
 public void SetPlacement(ContrastMode placement)
 {
  this.Placement = placement;
 }
 /// <summary>
 /// 设置扇形的缩放比例。
 /// </summary>
 public void SetScale(float scale)
 {
  this.Scale = scale;
 }
 /// <summary>
 /// 设置饼图的厚度比例。
 /// </summary>
 public void SetDepth(float depth)
 {
  this.Depth = depth;
 }
 /// <summary>
 /// 设置所有扇形共同的分离程度。
 /// </summary>
 public void SetExplode(float explode)
 {
  this.Explode = new float[]{explode};
 }
 /// <summary>
 /// 设置每个扇形的分离程度。
 /// </summary>
 public void SetExplode(float[] explode)
 {
  this.Explode = explode;
 }
 /// <summary>
 /// 设置表格的宽和高。
 /// </summary>
 public void SetSize(SizeF size)
 {
  this.BoundsWidth = size.Width;
  this.BoundsHeight = size.Height;
 }
 /// <summary>
 /// 返回表格的宽度。
 /// </summary>
 public float GetBoundsWidth()
 {
  return BoundsWidth;
 }
 /// <summary>
 /// 设置表格的宽度。
 /// </summary>
 public void SetBoundsWidth(float width)
 {
  this.BoundsWidth = width;
 }
 /// <summary>
 /// 返回表格的高度。
 /// </summary>
 public float GetBoundsHeight()
 {
  return BoundsHeight;
 }
 /// <summary>
 /// 设置表格的高度。
 /// </summary>
 public void SetBoundsHeight(float height)
 {
  BoundsHeight = height;
 }
 /// <summary>
 /// 返回表格的顶端。
 /// </summary>
 public float GetOriginY()
 {
  return OriginY;
 }
 /// <summary>
 /// 返回表格的底部。
 /// </summary>
 public float GetBottom()
 {
  return OriginY + BoundsHeight;
 }
 /// <summary>
 /// 返回表格的左端。
 /// </summary>
 public float GetOriginX()
 {
  return OriginX;
 }
 /// <summary>
 /// 返回表格的右端。
 /// </summary>
 public float GetRight()
 {
  return OriginX + BoundsWidth;
 }
 /// <summary>
 /// 返回表格的左端。
 /// </summary>
 public float GetLeft()
 {
  return OriginX;
 }
 /// <summary>
 /// 设置表格的左端。
 /// </summary>
 public void SetOriginX(float x)
 {
  OriginX = x;
 }
 /// <summary>
 /// 返回表格的顶端。
 /// </summary>
 public float GetTop()
 {
  return OriginY;
 }
 /// <summary>
 /// 设置表格的顶端。
 /// </summary>
 public void SetOriginY(float y)
 {
  OriginY = y;
 }
 /// <summary>
 /// 设置扇形的样式。
 /// </summary>
 public void SetStyle(SliceStyle style)
 {
  Style = style;
 }
 /// <summary>
 /// 设置是否显示数据标示。
 /// </summary>
 public void SetShowLabels(bool showLabels)
 {
  this.ShowLabels = showLabels;
 }
 /// <summary>
 /// 设置第一个扇形的起始角度
 /// </summary>
 public void SetStartAngle(float angle)
 {
  // The angle is normalised to 0 to 360. For example, -30 becomes 330, because C# % keeps the sign
  // of the dividend.
  this.StartAngle = (angle % 360f);
  if (this.StartAngle < 0)
   this.StartAngle += 360f;
 }
 /// <summary>
 /// 设置被选中的扇形索引。
 /// </summary>
 public void SetSelectedIndex(int index)
 {
  this.SelectedIndex = index;
 }
 /// <summary>
 /// 根据数据系列设置并布局图表。
 /// </summary>
 internal void Render(ChartSeries2 series)
 {
  SampleCollection2 points = series.Points();
  int firstAngle = series.Rotation();
  // The angle from the series is shifted by 90 degrees back. For example, a first-slice angle of 0
  // becomes 270, which in GDI+ angles, measured clockwise from the positive x axis, points
  // straight up.
  this.SetStartAngle(firstAngle - 90);
  float[] explode = new float[points.Count];
  for (int index = 0; index < points.Count; index++)
  {
   // Explode values come in as percentages. For example, 25 becomes 0.25 of the pie size.
   explode[index] = points.GetSample(index).GetCachedHeight() / 100f;
  }
  this.SetExplode(explode);
  DataLabelRenderer dataLabels = series.DataLabels();
  this.LabelFont = dataLabels.Source().Font();
  this.SetLabelColor(dataLabels.Source().Color());
  this.Layout();
  if (this.ShowLabels)
  {
   RectangleF bounds = this.GetBoundingRect();
   // The slices are fitted to their bounding rectangle only when labels are shown, so room is kept
   // for the labels.
   this.FitToRect(bounds);
  }
 }
 /// <summary>
 /// 渲染图表。
 /// </summary>
 public void Paint(Canvas canvas)
 {
  this.DrawSlices(canvas);
  // The front-to-back repaint is only needed when the pie has thickness.
  if (this.Depth > 0)
  {
   this.ResolveOverlaps(canvas);
  }
  this.TransformSlices(canvas);
 }
 /// <summary>
 /// 绘制每个扇形的数据标示
 /// </summary>
 public virtual void OnPaint(Canvas canvas)
 {
  StringFormat format = new StringFormat();
  format.Alignment = StringAlignment.Center;
  format.LineAlignment = StringAlignment.Center;
  PagePreview preview = Data.Sheet;
  double total = 0d;
  foreach (double value in this.ValueArray)
  {
   total += value;
  }
  GraphicsPath slicesPath = CreateSlicesPath();
  RectangleF slicesBounds = GraphicsUtilities.GetPathBounds(slicesPath);
  slicesPath.Dispose();
  foreach (PieSlice slice in this.Slices)
  {
   if (slice == null || slice.LabelLines().Length < 1)
   {
    continue;
   }
   LayoutNode node = slice.DataPoint();
   ChartSeries2 series = node.GetParentHost().Axis;
   DataLabelRenderer label = node.GetFooterElement();
   if (!label.CanRender())
   {
    continue;
   }
   double ratio;
   // If all values sum to zero, a fixed ratio of 0.01 is used so the label can still be measured
   // and drawn.
   if (total != 0d)
   {
    ratio = Math.Abs(node.GetWidthValue()) / total;
   }
   else
   {
    ratio = 0.01;
   }
   float fontSize;
   if (label.Source().Line.HasKind())
   {
    fontSize = preview.Width() * 0.175f;
   }
   else
   {
    fontSize = preview.Width() * 0.2f;
   }
   float height = preview.Height();
   SizeF size = PieChartRenderer.MeasureText(canvas, preview.PageListHost(), series.SeriesIndex(), node.IndexInParent(), ratio, fontSize, height, 0d);
   PointF location;
   float angle;
   LabelPosition position = label.GetAnchor();
   switch (position)
   {
    case LabelPosition.Center:
     location = slice.GetPointAt(0.25f, out angle);
     location.X -= size.Width / 2f;
     location.Y -= size.Height / 2f;
     break;
    case LabelPosition.OutsideEnd:
     location = slice.GetPointAt(0.485f, out angle);
     AdjustLabelByAngle(slice, ref location, angle, size);
     break;
    case LabelPosition.BestFit:
     location = slice.GetPointAt(0.5f, out angle);
     AdjustLabelByAnchor(slice, ref location, angle, size, label.GetAnchor());
     break;
    case LabelPosition.Custom:
     location = slice.GetPointAt(0.5f, out angle);
     AdjustCenteredLabel(slice, ref location, angle, size);
     RectangleF customRect = new RectangleF(RenderHelpers.CeilingToInt(location.X), RenderHelpers.CeilingToInt(location.Y), RenderHelpers.CeilingToInt(size.Width), RenderHelpers.CeilingToInt(size.Height));
     preview.AdjustRectBorderLimit(ref customRect);
     label.Source().OriginalBounds = RenderHelpers.CloneRectangle(Rectangle.Round(customRect));
     label.Source().UpdateBounds();
     location = new PointF(label.Source().Bounds.X, label.Source().Bounds.Y);
     break;
    default:
     location = slice.GetPointAt(0.47f, out angle);
     AdjustLabelByAngle(slice, ref location, angle, size);
     if (!FitsInsideSlice(canvas, slice, new RectangleF(location, size)))
     {
      PointF found = FindLabelPosition(canvas, slice, size, angle);
      if (!found.IsEmpty)
      {
       location = found;
      }
      else
      {
       // 放不下时改为最佳位置并绘制引导线
       position = LabelPosition.BestFit;
       location = slice.GetPointAt(0.5f, out angle);
       AdjustLabelByAnchor(slice, ref location, angle, size, label.GetAnchor());
      }
     }
     break;
   }
   RectangleF labelRect = new RectangleF(location, size);
   // The label rectangle is stored on the slice before the next slices are placed, so that
   // AvoidOverlap sees it when placing later labels.
   slice.DataPoint().GetFooterElement().Source().SetBounds(new Rectangle((int)labelRect.X, (int)labelRect.Y, (int)labelRect.Width, (int)labelRect.Height));
   preview.AdjustRectBorderLimit(ref labelRect);
   PieChartRenderer.DrawCellText(canvas, preview, series.SeriesIndex(), node.IndexInParent(), ratio, labelRect, 0d);
   if (!node.GetParentHost().Axis.IsEnabled())
   {
    continue;
   }
   if (position == LabelPosition.BestFit || label.GetAnchor() == LabelPosition.Custom)
   {
    PointF anchor = slice.GetPointAt(0.5f, out angle);
    // For slices in the lower half, 0 to 180 degrees, the anchor is moved down by the slice
    // thickness so the line meets the visible side wall.
    if (angle >= 0f && angle <= 180f)
    {
     anchor.Y += slice.Depth();
    }
    DrawLeaderLine(canvas, slicesBounds, slice, node.GetParentHost().Axis.AreaFormat(), labelRect, anchor);
   }
  }
 }
 private PointF GetCenteredLabelPoint(PieSlice slice, SizeF size)
 {
  float angle;
  PointF point = slice.GetPointAt(0.5f, out angle);
  this.AdjustCenteredLabel(slice, ref point, angle, size);
  return point;
 }
 /// <summary>
 /// 根据角度获取数据标签相应的位置(Offset Center)
 /// </summary>
 private void AdjustCenteredLabel(PieSlice slice, ref PointF point, float angle, SizeF size)
 {
  this.AdjustLabelByAnchor(slice, ref point, angle, size, LabelPosition.BestFit);
 }
 /// <summary>
 /// 移动数据标签，使其不与其他数据标签重叠
 /// </summary>
 /// <param name="point">数据标签位置</param>
 /// <param name="horizontalFirst">是否优先水平移动</param>
 /// <param name="size">数据标签大小</param>
 private void AvoidOverlap(ref PointF point, bool horizontalFirst, SizeF size)
 {
  for (int index = 0; index < Slices.Length; index++)
  {
   PieSlice slice = Slices[index];
   int left = slice.DataPoint().GetFooterElement().Source().Left;
   int top = slice.DataPoint().GetFooterElement().Source().GetLineCount();
   int width = slice.DataPoint().GetFooterElement().Source().Width;
   int height = slice.DataPoint().GetFooterElement().Source().Height;
   if (height <= 0 || width <= 0)
   {
    continue;
   }
   // This only tests whether the other label's top-left corner lies strictly inside the rectangle
   // reached from the point in one of four directions; any other kind of overlap is not found.
   bool overlaps =
    (point.X < left && left < point.X + size.Width && point.Y < top && top < point.Y + size.Height)
    || (point.X > left && left > point.X - size.Width && point.Y > top && top > point.Y - size.Height)
    || (point.X < left && left < point.X + size.Width && point.Y > top && top > point.Y - size.Height)
    || (point.X > left && left > point.X - size.Width && point.Y < top && top < point.Y + size.Height);
   if (!overlaps)
   {
    continue;
   }
   // The label is moved by the other label's full size in the preferred direction while staying in
   // bounds. The method then calls itself again until no stored rectangle overlaps, so closely
   // packed labels can recurse deeply.
   if (horizontalFirst)
   {
    if (point.X - width > 0f)
    {
     point.X -= width;
    }
    else if (point.Y - height > 0f)
    {
     point.Y -= height;
    }
    else if (point.X + width < GetData().Sheet.Width())
    {
     point.X += width;
    }
    else if (point.Y + height < GetData().Sheet.Height())
    {
     point.Y += height;
    }
    else
    {
     point.X = GetData().Sheet.Width();
     AvoidOverlap(ref point, false, size);
    }
    AvoidOverlap(ref point, true, size);
   }
   else
   {
    if (point.Y - height > 0f)
    {
     point.Y -= height;
    }
    else if (point.X - width > 0f)
    {
     point.X -= width;
    }
    else if (point.Y + height < GetData().Sheet.Height())
    {
     point.Y += height;
    }
    else if (point.X + width < GetData().Sheet.Width())
    {
     point.X += width;
    }
    else
    {
     point.Y = GetData().Sheet.Height();
     AvoidOverlap(ref point, true, size);
    }
    AvoidOverlap(ref point, false, size);
   }
  }
 }
 /// <summary>
 /// 根据标签位置类型调整数据标签位置
 /// </summary>
 private void AdjustLabelByAnchor(PieSlice slice, ref PointF point, float angle, SizeF size, LabelPosition anchor)
 {
  float dx = slice.StartPoint.X - slice.EndPoint.X;
  float dy = slice.StartPoint.Y - slice.EndPoint.Y;
  float halfLength = (float)Math.Sqrt(dx * dx + dy * dy) / 2f;
  // Passing slice.SweepAngle()/360 to Math.Tan treats it as radians. This offset is only used to nudge
  // Auto labels further out when there is room.
  float offset = halfLength - halfLength * (float)Math.Tan(slice.SweepAngle() / 360f);
  // Between 67.5 and 112.5 degrees the label slides across its own width in proportion to the
  // angle. For example, at 90 degrees it moves left by half its width, which centres it below the
  // anchor.
  if (angle > 67.5 && angle < 112.5)
  {
   point.X = (float)(point.X - (angle - 67.5) * size.Width / 45d);
  }
  else if (angle >= 112.5 && angle <= 247.5)
  {
   point.X = point.X - size.Width;
   if (anchor == LabelPosition.Auto)
   {
    if (point.X - size.Width / 2f > 0f)
    {
     point.X -= size.Width / 2f;
    }
    else if (point.X - offset > 0f && dy > size.Height)
    {
     point.X -= offset;
    }
   }
  }
  else if (angle > 247.5 && angle < 292.5)
  {
   point.X = (float)(point.X - size.Width + (angle - 247.5) * size.Width / 45d);
  }
  if (angle >= 0f && angle <= 180f)
  {
   point.Y += slice.Depth();
   if (anchor == LabelPosition.Auto)
   {
    if (point.Y + slice.Depth() < slice.DataPoint().GetContext().Height())
    {
     point.Y += slice.Depth();
    }
    else if (point.Y + offset < slice.DataPoint().GetContext().Height())
    {
     point.Y += offset;
    }
   }
  }
  else if (angle > 180f && angle < 225f)
  {
   // At 180 degrees this subtracts half the label height. That lines up with the 225 to 315 band,
   // which subtracts the full height, so the label rises smoothly toward the top.
   point.Y = point.Y - (angle - 135f) * size.Height / 90f;
  }
  else if (angle >= 225f && angle <= 315f)
  {
   point.Y -= size.Height;
  }
  else if (angle > 315f && angle <= 360f)
  {
   point.Y = point.Y - size.Height + (angle - 315f) * size.Height / 90f;
  }
  AvoidOverlap(ref point, false, size);
 }
 /// <summary>
 /// 基于pie中心获取相应角度的数据标签位置
 /// </summary>
 private void AdjustLabelByAngle(PieSlice slice, ref PointF point, float angle, SizeF size)
 {
  // The label is placed on the outside of the anchor point. Near 90 and 270 degrees it slides
  // across linearly, over a band of 45 degrees, so the position has no jump at the band edges.
  if (angle > 67.5 && angle < 112.5)
  {
   point.X = (float)(point.X - (112.5 - angle) * size.Width / 45d);
  }
  else if (angle > 247.5 && angle < 292.5)
  {
   point.X = (float)(point.X - (angle - 247.5) * size.Width / 45d);
  }
  else if (angle <= 67.5 || angle >= 292.5)
  {
   point.X = point.X - size.Width;
  }
  // At 0 degrees the label is centred vertically on the anchor, and the offset grows to a full
  // height at 22.5 degrees.
  if (angle < 22.5)
  {
   point.Y = point.Y - size.Height / 2f - angle * size.Height / 45f;
  }
  else if (angle > 337.5)
  {
   point.Y = point.Y - size.Height / 2f + (360f - angle) * size.Height / 45f;
  }
  else if (angle > 157.5 && angle < 202.5)
  {
   point.Y = (float)(point.Y - (202.5 - angle) * size.Height / 45d);
  }
  else if (angle >= 22.5 && angle <= 157.5)
  {
   point.Y = point.Y - size.Height;
  }
 }
 /// <summary>
 /// 绘制从数据标签到扇形的引导线
 /// </summary>
 private void DrawLeaderLine(Canvas canvas, RectangleF slicesBounds, PieSlice slice, LineFormat line, RectangleF labelRect, PointF anchor)
 {
  RectangleF sliceBounds = slice.Bounds();
  float margin = sliceBounds.Width / 2 * 0.05F;
  PointF center = new PointF(slicesBounds.X + slicesBounds.Width / 2, slicesBounds.Y + slicesBounds.Height / 2);
  PointF start = anchor;
  if (anchor.X < center.X)
  {
   start.X -= 1;
  }
  else
  {
   start.X += 1;
  }
  if (anchor.Y < center.Y)
  {
   start.Y -= 1;
  }
  else
  {
   start.Y += 1;
  }
  PointF left = new PointF(labelRect.Left, labelRect.Top + labelRect.Height / 3);
  PointF top = new PointF(labelRect.Left + labelRect.Width / 3, labelRect.Top);
  PointF right = new PointF(labelRect.Right, labelRect.Top + labelRect.Height / 3);
  PointF bottom = new PointF(labelRect.Left + labelRect.Width / 3, labelRect.Bottom);
  int side = this.GetSide(anchor, labelRect);
  Pen pen = null;
  // Case 9 is used when the anchor lies inside the label rectangle, on a top slice between 225 and
  // 315 degrees, and above the slice's mid height. A straight vertical line is drawn in that case.
  if (side == 0 && slice.DisplayAngle() > 225f && slice.DisplayAngle() < 315f && anchor.Y < (slice.StartPoint.Y + slice.EndPoint.Y) / 2f)
  {
   side = 9;
  }
  PointF rightElbow = new PointF(right.X + margin, right.Y);
  PointF bottomElbow = new PointF(bottom.X, bottom.Y + margin);
  PointF leftElbow = new PointF(left.X - margin, left.Y);
  PointF topElbow = new PointF(top.X, top.Y - margin);
  // Sides follow GetSide: 1 is right, 2 below-right, 3 below, 4 below-left, 5 left, 6 above-left,
  // 7 above and 8 above-right. Diagonal sides try the horizontal edge first and fall back to the
  // vertical one.
  switch (side)
  {
   case 1:
    TryDrawLeader(canvas, line, ref pen, right, rightElbow, start, anchor, rightElbow.X <= anchor.X);
    break;
   case 2:
    if (!TryDrawLeader(canvas, line, ref pen, right, rightElbow, start, anchor, rightElbow.X <= anchor.X))
    {
     TryDrawLeader(canvas, line, ref pen, bottom, bottomElbow, start, anchor, bottomElbow.Y <= anchor.Y);
    }
    break;
   case 3:
    TryDrawLeader(canvas, line, ref pen, bottom, bottomElbow, start, anchor, bottomElbow.Y <= anchor.Y);
    break;
   case 4:
    if (!TryDrawLeader(canvas, line, ref pen, left, leftElbow, start, anchor, leftElbow.X >= anchor.X))
    {
     TryDrawLeader(canvas, line, ref pen, bottom, bottomElbow, start, anchor, bottomElbow.Y <= anchor.Y);
    }
    break;
   case 5:
    TryDrawLeader(canvas, line, ref pen, left, leftElbow, start, anchor, leftElbow.X >= anchor.X);
    break;
   case 6:
    if (!TryDrawLeader(canvas, line, ref pen, left, leftElbow, start, anchor, leftElbow.X >= anchor.X))
    {
     TryDrawLeader(canvas, line, ref pen, top, topElbow, start, anchor, topElbow.Y >= anchor.Y);
    }
    break;
   case 7:
    TryDrawLeader(canvas, line, ref pen, top, topElbow, start, anchor, topElbow.Y >= anchor.Y);
    break;
   case 8:
    if (!TryDrawLeader(canvas, line, ref pen, right, rightElbow, start, anchor, rightElbow.X <= anchor.X))
    {
     TryDrawLeader(canvas, line, ref pen, top, topElbow, start, anchor, topElbow.Y >= anchor.Y);
    }
    break;
   case 9:
    {
     // 标签位于扇形上方时画一条竖直的引导线
     float middleX = (slice.StartPoint.X + slice.EndPoint.X) / 2f;
     float middleY = (slice.StartPoint.Y + slice.EndPoint.Y) / 2f;
     float depth = Math.Abs(slice.StartPoint.Y - slice.EndPoint.Y);
     Point from = new Point((int)middleX, (int)(middleY - 1f));
     Point to = new Point(from.X, (int)(anchor.Y - depth));
     GraphicsPath path = new GraphicsPath();
     pen = line.CreatePenForPath(path);
     path.AddLine(from, to);
     canvas.DrawPath(pen, path);
     path.Dispose();
    }
    break;
  }
  if (pen != null)
  {
   pen.Dispose();
  }
 }
 /// <summary>
 /// 若引导线不穿过扇形且朝向扇形，则绘制引导线
 /// </summary>
 private bool TryDrawLeader(Canvas canvas, LineFormat line, ref Pen pen, PointF edge, PointF elbow, PointF start, PointF anchor, bool towardAnchor)
 {
  GraphicsPath path = new GraphicsPath();
  path.AddLine(edge, elbow);
  path.AddLine(elbow, start);
  if (pen != null)
  {
   pen.Dispose();
  }
  pen = line.CreatePenForPath(path);
  // The test path is widened by the pen so the line's full stroke width is checked against the
  // slices, not just its centre line.
  path.Widen(pen);
  // The test runs to the start point, which is one pixel outside the anchor, so the line touching
  // the slice it points at does not count as crossing it.
  bool clear = this.IsClearOfSlices(canvas, path);
  path.Dispose();
  if (!clear || !towardAnchor)
  {
   return false;
  }
  GraphicsPath leader = new GraphicsPath();
  leader.AddLine(edge, elbow);
  leader.AddLine(elbow, anchor);
  canvas.DrawPath(pen, leader);
  leader.Dispose();
  return true;
 }
 /// <summary>
 /// 判断路径是否与任何扇形的顶面和底面都不相交
 /// </summary>
 /// <param name="canvas">图表的对象</param>
 /// <param name="path">要判断的路径</param>
 /// <returns>不与任何扇形相交时返回 true</returns>
 private bool IsClearOfSlices(Canvas canvas, GraphicsPath path)
 {
  foreach (PieSlice slice in this.Slices)
  {
   GraphicsPath topPie = new GraphicsPath();
   // Both the top face and the face shifted down by the thickness are tested, so the line cannot
   // cut through the side of the 3D pie.
   topPie.AddPie(slice.Bounds().X, slice.Bounds().Y, slice.Bounds().Width, slice.Bounds().Height, slice.StartAngle(), slice.SweepAngle());
   using (Region region = new Region(path))
   {
    region.Intersect(topPie);
    topPie.Dispose();
    if (!canvas.Context().IsRegionEmpty(region))
    {
     return false;
    }
   }
   GraphicsPath bottomPie = new GraphicsPath();
   bottomPie.AddPie(slice.Bounds().X, slice.Bounds().Y + slice.Depth(), slice.Bounds().Width, slice.Bounds().Height, slice.StartAngle(), slice.SweepAngle());
   using (Region region = new Region(path))
   {
    region.Intersect(bottomPie);
    bottomPie.Dispose();
    if (!canvas.Context().IsRegionEmpty(region))
    {
     return false;
    }
   }
  }
  return true;
 }

 /// <summary>
 /// 判断点位于矩形的哪一侧
 /// </summary>
 private int GetSide(PointF point, RectangleF rect)
 {
  if (rect.Right < point.X)
  {
   if (rect.Bottom < point.Y)
   {
    return 2;
   }
   else if (rect.Top > point.Y)
   {
    return 8;
   }
   else
   {
    return 1;
   }
  }
  else if (rect.Left > point.X)
  {
   if (rect.Bottom < point.Y)
   {
    return 4;
   }
   else if (rect.Top > point.Y)
   {
    return 6;
   }
   else
   {
    return 5;
   }
  }
  else
  {
   if (rect.Bottom < point.Y)
   {
    return 3;
   }
   else if (rect.Top > point.Y)
   {
    return 7;
   }
   else
   {
    return 0;
   }
  }
 }

 /// <summary>
 /// 创建包含所有扇形顶面和底面的路径
 /// </summary>
 private GraphicsPath CreateSlicesPath()
 {
  GraphicsPath path = new GraphicsPath();
  foreach (PieSlice pie in Slices)
  {
   path.AddPie(pie.Bounds().X, pie.Bounds().Y, pie.Bounds().Width, pie.Bounds().Height, pie.StartAngle(), pie.SweepAngle());
   path.AddPie(pie.Bounds().X, pie.Bounds().Y + pie.Depth(), pie.Bounds().Width,
     pie.Bounds().Height, pie.StartAngle(), pie.SweepAngle());
  }
  return path;
 }
 /// <summary>
 /// 判断数据标签是否完全位于扇形内
 /// </summary>
 private bool FitsInsideSlice(Canvas canvas, PieSlice slice, RectangleF labelRect)
 {
  using (GraphicsPath chartPath = new GraphicsPath())
  {
   chartPath.AddRectangle(new RectangleF(this.OriginX, this.OriginY, this.BoundsWidth, this.BoundsHeight));
   GraphicsPath slicePath = new GraphicsPath();
   slicePath.AddPie(slice.Bounds().X, slice.Bounds().Y, slice.Bounds().Width, slice.Bounds().Height, slice.StartAngle(), slice.SweepAngle());
   using (Region region = new Region(chartPath))
   {
    // XOR with the slice leaves the chart area outside the slice, so any remaining part of the
    // label rectangle means the label sticks out of its slice.
    region.Xor(slicePath);
    slicePath.Dispose();
    if (slice.DataPoint().GetFooterElement().Source().Fill().FillType == 0
     || slice.DataPoint().GetFooterElement().Source().Fill().ForeColor.IsEmpty)
    {
     // Labels without a box kind, or with an empty one, are shrunk by the text padding before the
     // test, so the padding may overhang the slice edge.
     labelRect.Inflate(-CellTextRenderer.Padding, -CellTextRenderer.Padding);
    }
    region.Intersect(labelRect);
    return canvas.Context().IsRegionEmpty(region);
   }
  }
 }
 /// <summary>
 /// 沿扇形旋转寻找能放下数据标签的位置
 /// </summary>
 private PointF FindLabelPosition(Canvas canvas, PieSlice slice, SizeF size, float angle)
 {
  float offset = 0f;
  float fitted = 0f;
  float step = 0.5f;
  PointF location;
  // The search first turns toward the direction the slice's angle band favours, then tries the
  // other way. It returns PointF.Empty if neither way fits.
  if (angle < 90f || (angle >= 180f && angle < 270f))
  {
   if (SearchFittingPosition(canvas, slice, size, step, ref offset, ref fitted, out location))
    return location;
   if (SearchFittingPosition(canvas, slice, size, -step, ref offset, ref fitted, out location))
    return location;
  }
  else
  {
   if (SearchFittingPosition(canvas, slice, size, -step, ref offset, ref fitted, out location))
    return location;
   if (SearchFittingPosition(canvas, slice, size, step, ref offset, ref fitted, out location))
    return location;
  }
  return PointF.Empty;
 }
 /// <summary>
 /// 朝一个方向旋转，返回可放置范围的中间位置
 /// </summary>
 private bool SearchFittingPosition(Canvas canvas, PieSlice slice, SizeF size, float step, ref float offset, ref float fitted, out PointF location)
 {
  bool inside = false;
  offset = 0f;
  fitted = 0f;
  PieSlice rotated = RotateSlice(slice, 0f);
  // The search steps 0.5 degrees at a time until half the sweep has been covered. Once the fitting
  // run ends, it returns the middle of that run, at offset minus half the fitted span.
  while (step > 0f
   ? rotated.CentralAngle() < slice.CentralAngle() + slice.ArcSpan() / 2f
   : rotated.CentralAngle() > slice.CentralAngle() - slice.ArcSpan() / 2f)
  {
   rotated = RotateSlice(rotated, step);
   RectangleF bounds = GetLabelBounds(rotated, size);
   // offset and fitted start at zero for each direction, so they match the rotation of this search.
   offset += step;
   if (FitsInsideSlice(canvas, slice, bounds))
   {
    fitted += step;
    inside = true;
   }
   else if (inside)
   {
    rotated = RotateSlice(slice, 0f);
    rotated = RotateSlice(rotated, offset - fitted / 2f);
    location = GetLabelBounds(rotated, size).Location;
    return true;
   }
  }
  location = PointF.Empty;
  return false;
 }
 private PieSlice RotateSlice(PieSlice slice, float angle)
 {
  return slice.Rotate(angle);
 }
 /// <summary>
 /// 计算扇形边缘处数据标签的范围
 /// </summary>
 private RectangleF GetLabelBounds(PieSlice slice, SizeF size)
 {
  float radiusRatio = 0.485F;
  float angle;
  PointF point = slice.GetPointAt(radiusRatio, out angle);
  // The rectangle's corner is moved so it extends inward from the rim point, toward the pie
  // centre.
  if (angle <= 90f || angle >= 270f)
  {
   point.X -= size.Width;
  }
  if (angle >= 0f && angle <= 180f)
  {
   point.Y -= size.Height;
  }
  return new RectangleF(point, size);
 }

#if MELLARIO_PIECHART_HITTEST // HitTest is named by no other file; FindFrontSliceIndex is called only by it
 /// <summary>
 /// 点测试
 /// </summary>
 /// <param name="point">要测试的点</param>
 /// <returns>点所在扇形的数据索引，不在任何扇形内时返回 -1</returns>
 public int HitTest(PointF point)
 {
  for (int index = 0; index < Slices.Length; index++)
  {
   // The first pass asks each slice directly. A slice's index maps back to its data index through
   // SliceOrder.
   if (Slices[index].__n4b227777d4dd1fc61c6f884f(point))
   {
    return (int)SliceOrder[index];
   }
  }
  ArrayList list = new ArrayList();
  list.AddRange(Slices);
  // The first slice is split at 270 degrees so the painted list runs in angle order starting from
  // the back.
  PieSlice[] parts = Slices[0].SplitAt(270f);
  if (parts.Length > 1)
  {
   list[0] = parts[1];
   if (parts[0].SweepAngle() > 0f)
   {
    list.Add(parts[0]);
   }
  }
  PieSlice[] ordered = (PieSlice[])list.ToArray(typeof(PieSlice));
  int found = -1;
  int first = 0;
  int last = ordered.Length - 1;
  // Slices are walked from both ends toward the front, in paint order, and a later match replaces
  // an earlier one, so the slice nearest the front that contains the point wins.
  while (first <= last)
  {
   PieSlice lastSlice = ordered[last];
   float limit = 270f - lastSlice.StartAngle();
   PieSlice firstSlice = ordered[first];
   float start = (firstSlice.DisplayAngle() + 90f) % 360f;
   if (start < limit)
   {
    if (firstSlice.asch(point))
    {
     found = first;
    }
    first++;
   }
   else
   {
    if (lastSlice.asch(point))
    {
     found = last;
    }
    last--;
   }
  }
  if (found < 0)
  {
   // If no face matches, the slices are scanned from the one facing 90 degrees, the front, outward
   // in each direction with their other hit tests.
   int front = FindFrontSliceIndex(ordered);
   for (int index = front; index < ordered.Length; index++)
   {
    if (ordered[index].__n5feceb66ffc86f38d952786c(point))
    {
     found = index;
     break;
    }
   }
   if (found < 0)
   {
    for (int index = front; index >= 0; index--)
    {
     if (ordered[index].ascx(point))
     {
      found = index;
      break;
     }
    }
   }
  }
  if (found < 0)
  {
   for (int index = 0; index < Slices.Length; index++)
   {
    if (Slices[index].asck(point))
    {
     return (int)SliceOrder[index];
    }
   }
  }
  if (found <= -1)
  {
   return -1;
  }
  // A split slice adds an extra entry to ordered, so the index is wrapped to stay within
  // SliceOrder. Splitting can shift positions, so the wrapped index may point to a neighbouring
  // data index.
  found %= SliceOrder.Count;
  return (int)SliceOrder[found];
 }
 /// <summary>
 /// 找出覆盖 90 度方向的扇形索引
 /// </summary>
 private int FindFrontSliceIndex(PieSlice[] slices)
 {
  for (int index = 0; index < slices.Length; index++)
  {
   PieSlice slice = slices[index];
   if (slice.StartAngle() <= 90f && slice.StartAngle() + slice.SweepAngle() >= 90f)
   {
    return index;
   }
   // A slice that wraps past 360 degrees also counts if it covers 450 degrees, which is 90 degrees
   // on the next turn.
   if (slice.StartAngle() + slice.SweepAngle() > 360f && slice.StartAngle() <= 450f && slice.StartAngle() + slice.SweepAngle() >= 450f)
   {
    return index;
   }
  }
  return -1;
 }
#endif
 protected RectangleF GetBoundingRect()
 {
  // This expects at least one slice; an empty Slices array throws here.
  RectangleF bounds = Slices[0].FullBounds();
  for (int index = 1; index < Slices.Length; index++)
  {
   bounds = RectangleF.Union(bounds, Slices[index].FullBounds());
  }
  return bounds;
 }
 protected void FitToRect(RectangleF bounds)
 {
  // This stretches the slice layout so that the union of the slice rectangles, which include
  // labels, fills the chart bounds. Thickness scales with the vertical factor.
  float scaleX = this.BoundsWidth / bounds.Width, scaleY = this.BoundsHeight / bounds.Height;
  float shiftX = bounds.X - this.OriginX, shiftY = bounds.Y - this.OriginY;
  foreach (PieSlice slice in this.Slices)
  {
   float x = slice.Bounds().X - shiftX;
   float y = slice.Bounds().Y - shiftY;
   float width = slice.Bounds().Width * scaleX;
   float height = slice.Bounds().Height * scaleY;
   float depth = slice.Depth() * scaleY;
   slice.SetBounds(x, y, width, height, depth);
  }
 }
 protected float GetMaxExplode()
 {
  float max = 0;
  // Only entries that match a value are counted, so extra explode entries never widen the layout.
  for (int index = 0; index < this.Explode.Length && index < this.ValueArray.Length; index++)
  {
   if (this.Explode[index] > max)
   {
    max = this.Explode[index];
   }
  }
  return max;
 }
 protected SizeF GetUnexplodedSize()
 {
  float factor = 1 + GetMaxExplode();
  float width = this.BoundsWidth / factor;
  // Dividing by 1 plus the largest explode leaves room for exploded slices to move out. For
  // example, a width of 300 with a largest explode of 0.5 gives a pie width of 200. Depth, taken
  // as a fraction, also takes its share from the height.
  float height = this.BoundsHeight / factor * (1 - this.Depth);
  return new SizeF(width, height);
 }
 protected SizeF GetExplodedSize()
 {
  float factor = this.GetMaxExplode();
  // This is the margin that exploding adds, which Layout uses to centre the pie. In the example
  // above it is 200 * 0.5 = 100, so the offset from the origin is 50.
  float width = this.GetUnexplodedSize().Width * factor;
  float height = this.GetUnexplodedSize().Height * factor;
  return new SizeF(width, height);
 }
 protected float GetRadius()
 {
  // The slice thickness handed to each slice is the bounds height scaled by Depth. For example, a
  // height of 200, no explode and a depth of 0.1 give 20.
  return (this.BoundsHeight / (1 + this.GetMaxExplode()) * this.Depth);
 }
 /// <summary>
 /// 根据数值计算每个扇形并按绘制顺序排列
 /// </summary>
 protected virtual void Layout()
 {
  double total = 0d;
  foreach (double value in this.ValueArray)
  {
   total += value;
  }
  SizeF pieSize = this.GetUnexplodedSize();
  SizeF explodedSize = this.GetExplodedSize();
  int lastExplode = Explode.Length - 1;
  GetMaxExplode();
  ArrayList slices = new ArrayList();
  SliceOrder.Clear();
  int colorIndex = 0;
  int insertIndex = -1;
  int explodeIndex = 0;
  double angle = StartAngle;
  for (int index = 0; index < this.ValueArray.Length; index++)
  {
   double value = this.ValueArray[index];
   // A zero total gives a NaN or infinite sweep here. Negative values are summed as they are, so
   // they shrink the total and give backward sweeps.
   double sweep = value / total * 360d;
   // Explode has at least one entry. Once its last entry is reached, that entry is reused for
   // every remaining slice, so a single value from SetExplode(float) applies to all of them.
   float offsetX = Explode[explodeIndex];
   float offsetY = Explode[explodeIndex];
   if (offsetX > 0f)
   {
    SizeF offset = this.ComputeOffset((float)(angle + sweep / 2d), Explode[explodeIndex]);
    offsetX = offset.Width;
    offsetY = offset.Height;
   }
   PieSlice slice;
   if (index == SelectedIndex)
   {
    // Only the selected slice uses the overload without a node, and that overload softens its
    // colour. Every other slice is tied to its data sample when Data is long enough.
    slice = this.CreateSlice(OriginX + explodedSize.Width / 2f + offsetX, OriginY + explodedSize.Height / 2f + offsetY, pieSize.Width, pieSize.Height, GetRadius(), (float)(angle % 360d), (float)sweep, Palette[colorIndex], this.Style, this.Placement, this.Scale);
   }
   else
   {
    LayoutNode node = null;
    if (Data != null && index < Data.Count)
    {
     node = Data.GetSample(index);
    }
    slice = this.CreateSlice(OriginX + explodedSize.Width / 2f + offsetX, OriginY + explodedSize.Height / 2f + offsetY, pieSize.Width, pieSize.Height, GetRadius(), (float)(angle % 360d), (float)sweep, Palette[colorIndex], this.Style, this.Placement, this.Scale, node);
   }
   // Labels must hold at least as many entries as ValueArray; a null or shorter Labels array
   // throws here.
   slice.SetText(Labels[index]);
   // 跨过 270 度的扇形及其后的扇形排在最前面绘制
   if (insertIndex > -1 || (angle <= 270d && angle + sweep > 270d) || (angle >= 270d && angle + sweep > 630d))
   {
    insertIndex++;
    slices.Insert(insertIndex, slice);
    // SliceOrder mirrors every insert into slices, so SliceOrder[i] is always the data index of
    // Slices[i]. HitTest relies on this to map a painted slice back to its value.
    SliceOrder.Insert(insertIndex, index);
   }
   else
   {
    slices.Add(slice);
    SliceOrder.Add(index);
   }
   if (explodeIndex < lastExplode)
   {
    explodeIndex++;
   }
   // Colours cycle through the palette. With 12 colours, slice 12 reuses colour 0.
   colorIndex++;
   if (colorIndex >= Palette.Length)
   {
    colorIndex = 0;
   }
   angle += sweep;
   // The angle is kept near 0 to 360 so the crossing tests above stay in range. A start of 350
   // plus a sweep of 30 becomes 20.
   if (angle > 360d)
   {
    angle -= 360d;
   }
  }
  this.Slices = (PieSlice[])slices.ToArray(typeof(PieSlice));
 }
 protected virtual PieSlice CreateSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceStyle style, ContrastMode placement, float scale, LayoutNode node)
 {
  return new PieSlice(x, y, width, height, depth, startAngle % 360f, sweepAngle, color, style, placement, scale, node);
 }
 protected virtual PieSlice CreateSlice(float x, float y, float width, float height, float depth, float startAngle, float sweepAngle, Color color, SliceStyle style, ContrastMode placement, float scale)
 {
  Color shaded = ColorShade.AdjustBrightness(color, ColorShade.SoftAmount);
  return new PieSlice(x, y, width, height, depth, startAngle % 360f, sweepAngle, shaded, style, placement, scale);
 }
 protected SizeF ComputeOffset(float angle, float explode)
 {
  // A zero explode gives no offset. For other values the result also scales with the pie size.
  if (explode == 0)
  {
      return SizeF.Empty;
  }
  float width, height;
  SizeF size = this.GetUnexplodedSize();
  // Each slice is pushed out along the bisector of its angle by half of explode times the pie
  // size, separately for x and y, so the push follows the ellipse. For example, at 0 degrees with
  // a width of 200 and an explode of 0.5 the push is 50 along x and 0 along y.
  width = (float)(size.Width * explode / 2 * Math.Cos(angle * Math.PI / 180));
  height = (float)(this.GetUnexplodedSize().Height * explode / 2 * Math.Sin(angle * Math.PI / 180));
  return new SizeF(width, height);
 }

 /// <summary>
 /// 按前后顺序重新绘制扇形，使前面的扇形覆盖后面的扇形
 /// </summary>
 protected void ResolveOverlaps(Canvas canvas)
 {
  ArrayList ordered = new ArrayList();
  ordered.AddRange(Slices);
  PieSlice slice;
  // If the first painted slice runs from the back half past 450 degrees, it is split at 0 degrees
  // so each piece can be painted in its proper turn.
  if (Slices[0].StartAngle() > 90f && Slices[0].StartAngle() <= 270f && Slices[0].StartAngle() + Slices[0].SweepAngle() > 450f)
  {
   slice = (PieSlice)ordered[0];
   PieSlice[] parts = slice.SplitAt(0f);
   ordered[0] = parts[0];
   if (parts[1].SweepAngle() > 0f)
   {
    ordered.Insert(1, parts[1]);
   }
  }
  else if ((Slices[0].StartAngle() > 270f && Slices[0].StartAngle() + Slices[0].SweepAngle() > 450f)
   || (Slices[0].StartAngle() < 90f && Slices[0].StartAngle() + Slices[0].SweepAngle() > 270f))
  {
   // If it crosses the back another way, it is split at 180 degrees. The second piece stays at the
   // front of the paint order and the first is painted last.
   slice = (PieSlice)ordered[0];
   PieSlice[] parts = slice.SplitAt(180f);
   ordered[0] = parts[1];
   if (parts[0].SweepAngle() > 0f)
   {
    ordered.Add(parts[0]);
   }
  }
  slice = (PieSlice)ordered[0];
  slice.DrawSides(canvas);
  int front = 1;
  int back = ordered.Count - 1;
  // This is a two-pointer merge. At each step it paints whichever of the next front or back slice
  // lies further from the viewer, comparing how far each reaches past 90 degrees. Angles outside 0
  // to 180 count as 0, so nearer slices are painted later and cover the ones behind.
  while (front < back)
  {
   PieSlice backSlice = (PieSlice)ordered[back];
   float backAngle = backSlice.StartAngle() - 90f;
   if (backAngle > 180f || backAngle < 0f)
   {
    backAngle = 0f;
   }
   PieSlice frontSlice = (PieSlice)ordered[front];
   float frontAngle = (450f - frontSlice.DisplayAngle()) % 360f;
   if (frontAngle > 180f || frontAngle < 0f)
   {
    frontAngle = 0f;
   }
   if (frontAngle >= backAngle)
   {
    frontSlice.DrawSides(canvas);
    front++;
   }
   else if (frontAngle < backAngle)
   {
    backSlice.DrawSides(canvas);
    back--;
   }
  }
  // Once front meets back, one slice is left; it is painted last so it ends up on top.
  slice = (PieSlice)ordered[back];
  slice.DrawSides(canvas);
 }

 protected void DrawSlices(Canvas canvas)
 {
  foreach (PieSlice slice in this.Slices)
  {
   slice.DrawShadow(canvas);
  }
 }
 protected void TransformSlices(Canvas canvas)
 {
  foreach (PieSlice slice in this.Slices)
  {
   slice.DrawTop(canvas);
  }
 }
 private bool AreValidExplodes(float[] values)
 {
  foreach (float value in values)
  {
   if (IsValidExplode(value) == false)
   {
    return false;
   }
  }
  return true;
 }
 private bool IsValidExplode(float value)
 {
  if (value >= 0f)
   return (value <= 1f);
  return false;
 }
}
