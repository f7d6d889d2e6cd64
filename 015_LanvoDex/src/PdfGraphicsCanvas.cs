/*
 * Records vector drawing for a page into WPF DrawingVisuals hosted by this Canvas, offering a
 * rectangle, ellipse, arc, pie, spline, path, text and image API over a DrawingContext. Resize or
 * BeginDrawing opens a fresh DrawingVisual and its context, every draw call writes into that open
 * context, and Commit adds the visual to Visuals and closes the context. One family of methods
 * (Rotate2, Scale2, Translate with a flag, Transform, the ClipTo* methods) pushes directly onto
 * the context and is counted in pushCount, so SaveState, RestoreState and RestoreAll can pop it in
 * frames. A second family (Translate, Scale, Rotate, RotateAt, Multiply, IntersectClip) only hands
 * transforms and clips to the StateTracker's current state. CaptureState, ApplyState, BeginPage
 * and ApplyPage save and restore currentMatrix and the accumulated clip through that tracker, and
 * DrawString reads the signs of currentMatrix to decide whether to mirror text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.General.Render.Graphics;
using LanvoDex.Graphics;

/// <summary>
/// 提供基础图形容器画布。可以直接绘制图形，线条、矩形、图片、文本等等。
/// </summary>

internal class PdfGraphicsCanvas : System.Windows.Controls.Canvas {
	#region PrivateMemeber

	/// <summary>把度转换为弧度的转换因子</summary>
	public const Double DegreesToRadians = System.Math.PI / 180;
	/// <summary>二分之一圆周率（弧度）</summary>
	public const Double HalfPi = System.Math.PI / 2;
	/// <summary>
	/// 与可视项目关联的一个集合。
	/// </summary>
	internal System.Windows.Media.VisualCollection Visuals;
	/// <summary>
	/// 当前压入绘制上下文的操作数量
	/// </summary>
	private Int32 pushCount = 0;
	private Boolean isPaused;
	/// <summary>
	/// The visual being recorded. BeginDrawing and Resize replace it, Commit adds it to Visuals,
	/// and FinishRender sets it to null.
	/// </summary>
	internal System.Windows.Media.DrawingVisual ActiveVisual;
	/// <summary>
	/// The open context of ActiveVisual. Every Draw, Fill, Clip and push method writes here, so
	/// BeginDrawing or Resize must run first; Commit sets it to null, and draw calls after that
	/// fail until a new visual is opened.
	/// </summary>
	internal System.Windows.Media.DrawingContext ActiveContext;
	/// <summary>
	/// 当前图形对象关联的矩阵，该矩阵中保存着当前的矩阵变换信息
	/// </summary>
	private System.Windows.Media.Matrix currentMatrix;
	/// <summary>
	/// 变换操作记录
	/// </summary>
	internal GraphicsStateManager StateTracker;
	internal Int32 Mode;
	internal String Label;
	/// <summary>
	/// 当前图形路径
	/// </summary>
	private System.Windows.Media.Geometry clipGeometry;
	/// <summary>
	/// 画布默认的计量单位
	/// </summary>
	private LanvoDex.General.Render.Graphics.WPFGraphicsUnit unit;
	/// <summary>
	/// 画布大小
	/// </summary>
	private System.Windows.Size canvasSize;
	/// <summary>
	/// 用于保存画布的实际大小,全局页面大小设置
	/// </summary>
	private System.Windows.Size pageSize;
	/// <summary>
	/// 是否已结束绘制
	/// </summary>
	private Boolean renderEnded;
	/// <summary>
	/// 设定是否显示虚线边框
	/// <remarks>
	/// <example>当其属性值属性为ture时，显示画布的虚线边框；属性值为假时，不显示虚线边距。
	/// 默认值为：true；
	/// </example>
	/// </remarks>
	/// </summary>
	private Boolean showBorder = true;
	/// <summary>
	/// 保存当前图形页面关联的矩阵
	/// </summary>
	internal System.Windows.Media.Matrix pendingTransform;
	/// <summary>
	/// 虚线边框绘制区域
	/// </summary>
	private System.Windows.Rect borderRect;
	/// <summary>
	/// Created lazily by the Scope getter and then reused.
	/// </summary>
	private ScopeHandle scope;
	/// <summary>
	/// 用于保存绘制行为堆栈
	/// </summary>
	private System.Collections.Generic.Stack<Int32> pushCountStack = new System.Collections.Generic.Stack<Int32>();
	/// <summary>
	/// 文本光标位置
	/// </summary>
	private System.Windows.Point anchorPoint = new System.Windows.Point();

	/// <summary>
	/// 坐标变换
	/// </summary>
	public System.Windows.Media.Matrix CurrentMatrix {
		get {
			return currentMatrix;
		}
		set {
			// Assigning an equal matrix returns early, so setting the same value twice does not
			// hand a second transform to the state tracker.
			if (currentMatrix.Equals(value)) {
				return;
			}
			currentMatrix = value;

			// The setter both stores the value and records it through ApplyMatrix with Prepend.
			// Reading CurrentMatrix afterwards returns the assigned value, not a product with
			// earlier transforms.
			this.ApplyMatrix(value, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);
		}
	}

	/// <summary>
	/// 是否暂停
	/// </summary>
	internal Boolean IsPaused {
		get {
			return isPaused;
		}
		set {
			isPaused = value;
		}
	}

	/// <summary>
	/// 清除子元素
	/// </summary>
	internal void ClearVisuals() {
		// This clears the UIElement Children collection only; DrawingVisuals that Commit placed in
		// Visuals are not removed.
		this.Children.Clear();
	}

	/// <summary>
	/// 表示是否绘制虚线边框。
	/// </summary>
	internal Boolean ShowBorder {
		set {
			showBorder = value;
		}
	}
	#endregion
	#region PublicMethod

	/// <summary>
	/// 构造函数。
	/// </summary>
	public PdfGraphicsCanvas() {
		// Passing this canvas as the parent makes every visual added to Visuals a visual child of
		// the canvas; VisualChildrenCount reports this collection's count.
		Visuals = new System.Windows.Media.VisualCollection(this);
		// The state tracker is bound to this canvas; all transform and clip records made through
		// ApplyMatrix and IntersectClip go to its current state.
		StateTracker = new GraphicsStateManager(this);
	}
	/// <summary>
	/// 返回当前绘制的Geometry。
	/// </summary>
	internal System.Windows.Media.Geometry ClipGeometry {
		get {
			return clipGeometry;
		}
	}
	/// <summary>
	/// 开始绘制
	/// </summary>
	internal void BeginDrawing() {
		// Opens a new visual without touching size, border or background. The previously committed
		// visual stays in Visuals.
		ActiveVisual = new System.Windows.Media.DrawingVisual();
		ActiveContext = ActiveVisual.RenderOpen();
	}
	/// <summary>
	/// 设置画布大小并开始绘制
	/// </summary>
	/// <param name="width"></param>
	/// <param name="height"></param>
	/// <param name="clip"></param>
	public void Resize(double width, double height, bool clip) {
		// Like BeginDrawing, a new visual and context are opened first, because the border, clip
		// and background below are all recorded into this context.
		ActiveVisual = new System.Windows.Media.DrawingVisual();
		ActiveContext = ActiveVisual.RenderOpen();

		// CanvasSize and pageSize both receive the same requested size.
		this.CanvasSize = new System.Windows.Size(width, height);
		pageSize = new System.Windows.Size(width, height);
		// Width and Height are set before drawing, because DrawBorder and the background fill
		// below read them back.
		this.Width = width;
		this.Height = height;
		// With clip set, the border is drawn first (which also stores BorderRect as
		// 0,0,Width,Height), then the context is clipped to that rectangle. This clip is not
		// counted in pushCount, so SaveState/RestoreAll frames never pop it.
		if (clip) {
			DrawBorder(new System.Windows.Rect(0, 0, this.Width, this.Height));
			// The clip path is a single closed rectangle figure equal to BorderRect.
			LanvoDex.General.Render.Graphics.WPFGraphicsPath path = new LanvoDex.General.Render.Graphics.WPFGraphicsPath();
			path.StartFigure();
			path.AddRectangle(BorderRect);
			path.CloseFigure();
			// Everything recorded after this point, including the white background, is cut to the
			// page rectangle.
			ActiveContext.PushClip(path.ciw);
		}

		// The white background is recorded after the border, so it paints over any border pixels
		// that fall inside 0..Width by 0..Height; the one-unit bands outside that area and the
		// offset bands on the right and bottom stay visible.
		this.FillRectangle(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), new System.Windows.Rect(0, 0, this.Width, this.Height));
	}

	/// <summary>
	/// 生成图形根据指定的边界矩形参数
	/// </summary>
	/// <param name="bounds">边界路径</param>
	/// <returns>返回的路径几何对象</returns>
	internal static System.Windows.Media.PathGeometry CreateTagGeometry(System.Windows.Rect bounds) {

		// The figure keeps the default start point (0,0), so the outline runs from the origin to
		// the right edge plus 5 at the top, down to the bottom plus 5, left to bounds.X, and
		// closes back to the origin. Example: bounds (10,20,100,50) gives (0,0), (115,20),
		// (115,75), (10,75), then back to (0,0).
		System.Windows.Media.PathFigure pathFigure = new System.Windows.Media.PathFigure();

		System.Windows.Media.LineSegment seg1 = new System.Windows.Media.LineSegment();
		seg1.Point = new System.Windows.Point(bounds.X + bounds.Width + 5, bounds.Y);
		System.Windows.Media.LineSegment seg2 = new System.Windows.Media.LineSegment();
		seg2.Point = new System.Windows.Point(bounds.X + bounds.Width + 5, bounds.Y + bounds.Height + 5);
		System.Windows.Media.LineSegment seg3 = new System.Windows.Media.LineSegment();
		seg3.Point = new System.Windows.Point(bounds.X, bounds.Y + bounds.Height + 5);
		pathFigure.Segments.Add(seg1);
		pathFigure.Segments.Add(seg2);
		pathFigure.Segments.Add(seg3);
		// Filled and closed, so the shape can be painted with a brush as one region.
		pathFigure.IsFilled = true;
		pathFigure.IsClosed = true;
		System.Windows.Media.PathGeometry pathGeometry = new System.Windows.Media.PathGeometry();
		pathGeometry.Figures.Add(pathFigure);

		return pathGeometry;
	}

	/// <summary>
	/// 用指定颜色和线条绘制矩形。
	/// </summary>
	/// <param name="pen">画笔。</param>
	/// <param name="rect">绘制矩形的边界范围。</param>
	public void StrokeRectangle(System.Windows.Media.Pen pen, System.Windows.Rect rect) {
		// A null brush makes this an outline only.
		ActiveContext.DrawRectangle(null, pen, rect);
	}

	/// <summary>
	/// 使用指定的颜色和边界矩形填充矩形。
	/// </summary>
	/// <param name="brush">颜色。</param>
	/// <param name="rect">指定的矩形边界。</param>
	public void FillRectangle(System.Windows.Media.Brush brush, System.Windows.Rect rect) {
		// A null pen makes this a fill only, with no outline widening the rectangle.
		ActiveContext.DrawRectangle(brush, null, rect);
	}

	/// <summary>
	/// 显示到画布上。
	/// </summary>
	public void Commit() {
		// The visual is added only the first time, so committing the same visual again after
		// BeginDrawing has not replaced it does not add it twice.
		if (!Visuals.Contains(ActiveVisual)) {
			Visuals.Add(ActiveVisual);
		}
		// Closing the context ends recording for this visual. ActiveContext becomes null, so any
		// draw call before the next BeginDrawing or Resize fails.
		ActiveContext.Close();
		ActiveContext = null;
	}

	/// <summary>
	/// 恢复至上一次保存图形状态时的图形状态。
	/// </summary>
	public void RestoreAll() {
		// Pops as many context entries as were counted since the matching SaveState, popping
		// TransformStack once for each as well. Example: SaveState, Rotate2(30),
		// Translate(5,5,false) leaves pushCount at 2, so two Pops happen and then the outer count
		// returns.
		Int32 interpoints = pushCount;
		for (Int32 i = 1; i <= interpoints; i++) {
			ActiveContext.Pop();

			StateTracker.CurrentState.TransformStack.Pop();
		}
		// With no matching SaveState the stack is empty and Stack<T>.Pop throws
		// InvalidOperationException.
		pushCount = pushCountStack.Pop();
	}
	/// <summary>
	/// 撤销最近一次压入的操作。
	/// </summary>
	public void RestoreState() {
		// Undoes exactly one counted push, keeping pushCount, the context and TransformStack in
		// step. Calling it with nothing pushed makes the count negative and the pops fail.
		pushCount -= 1;
		StateTracker.CurrentState.TransformStack.Pop();
		ActiveContext.Pop();
	}

	/// <summary>
	/// 保存图形状态
	/// </summary>
	public void SaveState() {
		// Opens a new counting frame. Pushes made before this call are kept in the saved count and
		// are left alone by the matching RestoreAll.
		pushCountStack.Push(pushCount);
		pushCount = 0;
	}

	/// <summary>
	/// 设置绘图区域
	/// </summary>
	/// <param name="figure"></param>
	public void ClipToFigure(System.Windows.Media.PathFigure figure) {
		// Counted so that RestoreState/RestoreAll pop this clip along with any transforms.
		pushCount += 1;
		System.Windows.Media.PathGeometry drawgeometry = new System.Windows.Media.PathGeometry();
		// A null figure leaves the geometry empty, and clipping to an empty geometry hides
		// everything drawn until the clip is popped.
		if (figure != null) {
			drawgeometry.Figures.Add(figure);
		}
		ActiveContext.PushClip(drawgeometry);
	}

	/// <summary>
	/// 设置绘图区域
	/// </summary>
	/// <param name="bounds"></param>
	public void ClipToRect(System.Windows.Rect bounds) {

		// Counted like the other push methods so the save frame can unwind it.
		pushCount += 1;

		System.Windows.Media.RectangleGeometry geometry = new System.Windows.Media.RectangleGeometry(bounds);
		ActiveContext.PushClip(geometry);
	}

	/// <summary>
	/// 设置绘图区域
	/// </summary>
	/// <param name="geometry"></param>
	public void ClipToGeometry(System.Windows.Media.PathGeometry geometry) {

		// A null geometry pushes nothing. A non-null one is not added to pushCount, so
		// RestoreState and RestoreAll do not pop it.
		if (geometry != null) {
			ActiveContext.PushClip(geometry);
		}
	}

	/// <summary>
	/// 旋转坐标
	/// </summary>
	/// <param name="angle"></param>
	public void Rotate2(Double angle) {

		// Counted so RestoreState/RestoreAll pop it. RotateTransform takes degrees and turns about
		// the current origin.
		pushCount += 1;

		//使用PushTransform() 操作可以避免以前的操作造成的问题，并且不影响后续的绘制
		//RotateTransform : 按照坐标原点 为中心 进行扭转 
		ActiveContext.PushTransform(new System.Windows.Media.RotateTransform(angle));
		// A separate transform with the same angle goes on TransformStack, so every counted
		// context push has a matching TransformStack entry for the pops.
		StateTracker.CurrentState.TransformStack.Push(new System.Windows.Media.RotateTransform(angle));
	}

	/// <summary>
	/// 伸缩坐标
	/// </summary>
	/// <param name="scaleX"></param>
	/// <param name="scaleY"></param>
	public void Scale2(Double scaleX, Double scaleY) {

		// Counted; the scale is about the current origin, so a negative factor mirrors across an
		// axis through it.
		pushCount += 1;

		ActiveContext.PushTransform(new System.Windows.Media.ScaleTransform(scaleX, scaleY));
		StateTracker.CurrentState.TransformStack.Push(new System.Windows.Media.ScaleTransform(scaleX, scaleY));
	}

	/// <summary>
	/// 使用此方法 可以对图形上下文进行倾斜操作，比如 变成平行四边形 
	/// </summary>
	/// <param name="angleX"></param>
	/// <param name="angleY"></param>
	public void Skew(Double angleX, Double angleY) {
		// SkewTransform takes its angles in degrees. This push is not added to pushCount.
		ActiveContext.PushTransform(new System.Windows.Media.SkewTransform(angleX, angleY));
		StateTracker.CurrentState.TransformStack.Push(new System.Windows.Media.SkewTransform(angleX, angleY));
	}

	/// <summary>
	/// 移动坐标系
	/// </summary>
	/// <param name="offsetX"></param>
	/// <param name="offsetY"></param>
	/// <param name="repeatable">为假时计入压入操作数量</param>
	public void Translate(Double offsetX, Double offsetY, Boolean repeatable) {
		// When repeatable is true the push is not counted, so it stays on the context past
		// RestoreAll; it is still recorded on TransformStack.
		if (!repeatable) {
			pushCount += 1;

		}

		ActiveContext.PushTransform(new System.Windows.Media.TranslateTransform(offsetX, offsetY));
		StateTracker.CurrentState.TransformStack.Push(new System.Windows.Media.TranslateTransform(offsetX, offsetY));
	}
	/// <summary>
	/// 压入矩阵变换
	/// </summary>
	/// <param name="matrix"></param>
	public void Transform(System.Windows.Media.Matrix matrix) {

		// The same MatrixTransform instance is pushed onto the context and recorded in
		// TransformStack.
		System.Windows.Media.MatrixTransform tranform = new System.Windows.Media.MatrixTransform(matrix);
		ActiveContext.PushTransform(tranform);
		StateTracker.CurrentState.TransformStack.Push(tranform);

		// Counting after the push rather than before makes no difference; what matters is one
		// count per push.
		pushCount += 1;

	}
	#endregion
	#region ObjectProperty
	/// <summary>
	/// 绘制
	/// </summary>
	public System.Windows.Media.DrawingContext CurrentContext {
		get {
			// Exposes the open context so callers can record directly; it is null after Commit.
			return ActiveContext;
		}
	}

	/// <summary>
	/// 绘制对象
	/// </summary>
	public System.Windows.Media.DrawingVisual CurrentVisual {
		get {
			return ActiveVisual;
		}
	}

	/// <summary>
	/// 获取DrawingGroup对象
	/// </summary>
	public System.Windows.Media.DrawingGroup CurrentDrawing {
		get {
			// The visual's Drawing holds its recorded content once the context has been closed by
			// Commit. After FinishRender, ActiveVisual is null and this getter throws.
			return ActiveVisual.Drawing;
		}
	}

	/// <summary>
	/// 元素数量
	/// </summary>
	protected override int VisualChildrenCount {
		get {
			// The count comes from Visuals, the committed DrawingVisuals, not from the UIElement
			// Children collection.
			return Visuals.Count;
		}
	}
	/// <summary>
	/// 默认画布文件单位
	/// </summary>
	public LanvoDex.General.Render.Graphics.WPFGraphicsUnit Unit {
		get {
			return unit;
		}
		set {
			unit = value;
		}
	}

	/// <summary>
	/// 文本光标
	/// </summary>
	public System.Windows.Point AnchorPoint {
		get {
			return anchorPoint;
		}
		set {
			anchorPoint = value;
		}
	}
	/// <summary>
	/// 画布大小。
	/// </summary>
	public System.Windows.Size CanvasSize {
		get {
			return canvasSize;
		}
		set {
			canvasSize = value;
		}
	}

	/// <summary>
	/// 结束绘制
	/// </summary>
	public void EndRender() {
		// Passes true, although FinishRender does not read the flag.
		this.FinishRender(true);
	}
	/// <summary>
	/// 结束绘制，内部调用方法
	/// </summary>
	/// <param name="clipReset"></param>
	private void FinishRender(Boolean clipReset) {
		// renderEnded makes this a one-time operation: later calls return at once, even if a new
		// visual has been opened since.
		if (renderEnded) {
			return;
		}
		renderEnded = true;
		// Closes a still-open context so its content is kept in the visual, then drops the visual
		// reference.
		if (ActiveContext != null) {
			//画布结束绘制的时候
			ActiveContext.Close();
			ActiveVisual = null;
		}
	}
	#endregion


	#region Line

	/// <summary>
	/// 用指定的颜色和宽度绘制从一个点到另一个点的线条。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="point1">要连接的第一个点的坐标。</param>
	/// <param name="point2">要连接的第二个点的坐标。</param>
	public void DrawLine(System.Windows.Media.Pen pen, System.Windows.Point point1, System.Windows.Point point2) {
		// Splits the points into coordinates and delegates to the Double overload, which does the
		// pen check.
		this.DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);
	}
	/// <summary>
	/// 用指定的颜色和宽度绘制从一个点到另一个点的线条。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="x1">第一个点的 X 坐标。</param>
	/// <param name="y1">第一个点的 Y 坐标。</param>
	/// <param name="x2">第二个点的 X 坐标。</param>
	/// <param name="y2">第二个点的 Y 坐标。</param>
	public void DrawLine(System.Windows.Media.Pen pen, Int32 x1, Int32 y1, Int32 x2, Int32 y2) {
		// Widens to Double; the Double overload does the validation and drawing.
		this.DrawLine(pen, (Double)x1, (Double)y1, (Double)x2, (Double)y2);
	}
	/// <summary>
	/// 用指定的颜色和宽度绘制从一个点到另一个点的线条。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="x1">第一个点的 X 坐标。</param>
	/// <param name="y1">第一个点的 Y 坐标。</param>
	/// <param name="x2">第二个点的 X 坐标。</param>
	/// <param name="y2">第二个点的 Y 坐标。</param>
	public void DrawLine(System.Windows.Media.Pen pen, Double x1, Double y1, Double x2, Double y2) {
		// The pen is checked here because DrawingContext would otherwise accept a null pen and
		// draw nothing.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		ActiveContext.DrawLine(pen, new System.Windows.Point(x1, y1), new System.Windows.Point(x2, y2));
	}
	/// <summary>
	/// 用指定的颜色和宽度绘制一系列相连的直线。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="points">一个Point结构数组，这些结构确定直线的点或顶点坐标。</param>
	public void DrawPolyline(System.Windows.Media.Pen pen, System.Windows.Point[] points) {
		// Null pen or points are rejected before any geometry is built.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (points == null) {
			throw new System.ArgumentNullException("points");
		}
		// Fewer than two points cannot form a segment, so this throws before any drawing.
		if (points.Length < 2) {
			throw new System.ArgumentException("参数的值无效，至少需要两个点才可以绘折线。");
		}
		// The segment receives every point, including points[0], so its first leg from StartPoint
		// to points[0] has zero length; true makes all legs stroked.
		System.Windows.Media.PolyLineSegment pSegment = new System.Windows.Media.PolyLineSegment(points, true);
		System.Windows.Media.PathFigure pFigure = new System.Windows.Media.PathFigure();
		// The figure starts at the first point, and the polyline is left open with no closing
		// edge.
		pFigure.StartPoint = new System.Windows.Point(points[0].X, points[0].Y);
		pFigure.Segments.Add(pSegment);
		System.Windows.Media.PathGeometry pGeometry = new System.Windows.Media.PathGeometry();
		pGeometry.Figures.Add(pFigure);
		// Stroke only; a null brush means the open polyline is never filled.
		ActiveContext.DrawGeometry(null, pen, pGeometry);
	}
	/// <summary>
	/// 用指定的颜色和宽度绘制一系列用坐标对指定的相连直线。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="x">第一个点的x坐标。</param>
	/// <param name="y">第一个点的y坐标。</param>
	/// <param name="coordinates">一组坐标对数组，每个坐标对由一维数组中相邻的两个元素表示，即[x1, y1, x2, y2,…, xn, yn]。</param>
	public void DrawPolyline(System.Windows.Media.Pen pen, Double x, Double y, params Double[] coordinates) {
		// Pen and coordinate array are checked before the points are built.
		if (pen == null) {

			throw new System.ArgumentNullException("pen");

		}
		if (coordinates == null) {
			throw new System.ArgumentNullException("params");
		}
		Int32 length = coordinates.Length;
		// Points are the start point plus one per full coordinate pair. Example: x=0, y=0,
		// coordinates [10,20,30] gives length 3 and 2 points, (0,0) and (10,20); the odd 30 is
		// dropped. An empty array yields one point, and the other overload then throws
		// ArgumentException.
		System.Windows.Point[] points = new System.Windows.Point[(Int32)(length / 2) + 1];
		points[0].X = x;
		points[0].Y = y;
		// Pair i fills points[i + 1], since slot 0 holds (x, y).
		for (Int32 i = 0; i < (Int32)(length / 2); i++) {
			points[i + 1].X = coordinates[2 * i];
			points[i + 1].Y = coordinates[2 * i + 1];
		}
		DrawPolyline(pen, points);
	}


	#endregion

	#region 3Point
	/// <summary>
	/// 用指定的颜色和宽度（由指定的 Pen 对象确定）绘制连接四个 Point 结构的指定值的贝塞尔样条。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="startPoint">确定贝塞尔样条的起点。</param>
	/// <param name="controlPoint1">确定贝塞尔样条的第一个控制点。</param>
	/// <param name="controlPoint2">确定贝塞尔样条的第二个控制点。</param>
	/// <param name="endPoint">确定贝塞尔样条的终点。</param>
	public void DrawBezier(System.Windows.Media.Pen pen, System.Windows.Point startPoint, System.Windows.Point controlPoint1, System.Windows.Point controlPoint2, System.Windows.Point endPoint) {
		// Unpacks the four points and delegates to the coordinate overload.
		this.DrawBezier(pen, startPoint.X, startPoint.Y, controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, endPoint.X, endPoint.Y);
	}
	/// <summary>
	/// 用指定的颜色和宽度（由指定的 Pen 对象确定）绘制贝塞尔样条。 
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="x1">确定贝塞尔样条起点的 X 坐标。</param>
	/// <param name="y1">确定贝塞尔样条起点的 Y 坐标。</param>
	/// <param name="x2">确定贝塞尔样条第一个控制点的 X 坐标。</param>
	/// <param name="y2">确定贝塞尔样条第一个控制点的 Y 坐标。</param>
	/// <param name="x3">确定贝塞尔样条第二个控制点的 X 坐标。</param>
	/// <param name="y3">确定贝塞尔样条第二个控制点的 Y 坐标。</param>
	/// <param name="x4">确定贝塞尔样条终点的 X 坐标。</param>
	/// <param name="y4">确定贝塞尔样条终点的 Y 坐标。</param>
	public void DrawBezier(System.Windows.Media.Pen pen, Double x1, Double y1, Double x2, Double y2, Double x3, Double y3, Double x4, Double y4) {
		// The pen must be present; a missing pen throws before geometry is built.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		// BezierSegment takes the two control points and the end point; the start point comes from
		// the figure.
		System.Windows.Media.BezierSegment bSegment = new System.Windows.Media.BezierSegment(new System.Windows.Point(x2, y2), new System.Windows.Point(x3, y3), new System.Windows.Point(x4, y4), true);

		System.Windows.Media.PathFigure pFigure = new System.Windows.Media.PathFigure();
		pFigure.StartPoint = new System.Windows.Point(x1, y1);

		pFigure.Segments.Add(bSegment);
		System.Windows.Media.PathGeometry pGeometry = new System.Windows.Media.PathGeometry();
		pGeometry.Figures.Add(pFigure);

		// Stroke only; the single open curve is never filled.
		ActiveContext.DrawGeometry(null, pen, pGeometry);
	}
	/// <summary>
	/// 用指定的颜色和宽度（由指定的 Pen 对象确定）绘制连接 Point 结构数组的指定值的贝塞尔样条。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="points">
	/// 一个Point结构数组，这些结构确定曲线的起点、终点和控制点。
	/// 数组必须包含的 3n+1 个点指定 n 贝塞尔样条。
	/// </param>
	public void DrawBeziers(System.Windows.Media.Pen pen, System.Windows.Point[] points) {
		Int32 length;
		// Only the pen is checked before points.Length is read.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}

		length = points.Length;

		// An empty array draws nothing and does not throw.
		if (length == 0) {
			return;
		}

		// Each curve after the first point uses three more points, so the length must be 3n+1.
		// Example: 4 points give one curve, 7 give two, and 5 is rejected.
		if ((length - 1) % 3 != 0) {
			throw new System.ArgumentException("多贝塞尔曲线数组长度“必须满足 (length - 1) % 3 == 0”", "points");
		}
		else {
			System.Windows.Media.PathFigure pFigure = new System.Windows.Media.PathFigure();
			pFigure.StartPoint = new System.Windows.Point(points[0].X, points[0].Y);
			// The index steps by three. Thanks to the length check, i+1 and i+2 are always in
			// range.
			for (Int32 i = 1; i < length; ) {
				pFigure.Segments.Add(new System.Windows.Media.BezierSegment(new System.Windows.Point(points[i].X, points[i].Y), new System.Windows.Point(points[i + 1].X, points[i + 1].Y), new System.Windows.Point(points[i + 2].X, points[i + 2].Y), true));

				i += 3;
			}

			System.Windows.Media.PathGeometry pGeometry = new System.Windows.Media.PathGeometry();
			pGeometry.Figures.Add(pFigure);
			// All curves share one figure, so they join end to end into one open stroke.
			ActiveContext.DrawGeometry(null, pen, pGeometry);
		}
	}
	/// <summary>
	/// 用指定的颜色和宽度绘制基数样条曲线，张力为 0.5。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="points">Point结构的数组，构成曲线的点。</param>
	public void DrawCurve(System.Windows.Media.Pen pen, System.Windows.Point[] points) {
		// The fixed tension 0.5 becomes 0.5/3 ≈ 0.167 once the overload divides it.
		this.DrawCurve(pen, points, 0.5);
	}
	/// <summary>
	/// 用指定的颜色、宽度和张力绘制基数样条曲线。
	/// </summary>
	/// <param name="pen">笔宽对象。</param>
	/// <param name="points">Point结构的数组，构成曲线的点，最少两个点，这些点必须存储在该数组中。</param>
	/// <param name="tension">曲线的张力。值为0.0则指定直线分段。</param>
	public void DrawCurve(System.Windows.Media.Pen pen, System.Windows.Point[] points, Double tension) {
		Int32 length;
		// Pen and points are checked, and at least two points are required.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (points == null) {
			throw new System.ArgumentNullException("points");
		}
		length = points.Length;
		if (length < 2) {
			throw new System.ArgumentException("参数的值无效，数组至少包含2个点。", "points");
		}

		// Dividing by 3 turns the tension into the factor CreateCubicSegment applies to neighbour
		// differences. Tension 0 gives control points equal to the end points, so each piece is a
		// straight line.
		tension /= 3;
		System.Windows.Media.PathFigure pFigure = new System.Windows.Media.PathFigure();
		pFigure.StartPoint = new System.Windows.Point(points[0].X, points[0].Y);

		// With two points, each endpoint is its own neighbour, so both control points lie on the
		// line between them and the curve is drawn straight.
		if (length == 2) {
			pFigure.Segments.Add(CreateCubicSegment(points[0], points[0], points[1], points[1], tension));
		}
		else {
			// The first segment uses points[0] as its own predecessor, because there is no point
			// before it.
			pFigure.Segments.Add(CreateCubicSegment(points[0], points[0], points[1], points[2], tension));

			// Interior segments run from points[i] to points[i+1], with the points on each side
			// giving the tangents.
			for (Int32 i = 1; i < length - 2; i++) {
				pFigure.Segments.Add(CreateCubicSegment(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
			}
			// The last segment uses the final point as its own successor. Example with 3 points:
			// segments (p0,p0,p1,p2) and (p0,p1,p2,p2), with no interior ones, so n points give
			// n-1 segments.
			pFigure.Segments.Add(CreateCubicSegment(points[length - 3], points[length - 2], points[length - 1], points[length - 1], tension));
		}

		System.Windows.Media.PathGeometry pGeometry = new System.Windows.Media.PathGeometry();
		pGeometry.Figures.Add(pFigure);

		// Stroke only; the open spline is never filled.
		ActiveContext.DrawGeometry(null, pen, pGeometry);
	}

	/// <summary>
	/// 根据相邻的四个点和张力生成一段三次贝塞尔曲线，曲线从第二个点到第三个点。
	/// </summary>
	public static System.Windows.Media.BezierSegment CreateCubicSegment(System.Windows.Point point0, System.Windows.Point point1, System.Windows.Point point2, System.Windows.Point point3, Double tension) {
		// The curve runs from the figure's current point (point1) to point2. Each control point
		// moves from its end along the chord between that end's two neighbours, scaled by tension.
		// Example: p0=(0,0), p1=(10,0), p2=(20,10), p3=(30,10), t=1/6 gives c1=(13.33,1.67),
		// c2=(16.67,8.33), end (20,10).
		return new System.Windows.Media.BezierSegment(
			new System.Windows.Point(point1.X + tension * (point2.X - point0.X), point1.Y + tension * (point2.Y - point0.Y)),
			new System.Windows.Point(point2.X - tension * (point3.X - point1.X), point2.Y - tension * (point3.Y - point1.Y)),
			new System.Windows.Point(point2.X, point2.Y),
			true);
	}

	/// <summary>
	/// 根据点集生成折线路径几何对象
	/// </summary>
	/// <param name="points">点集</param>
	/// <param name="fillMode">填充模式</param>
	/// <param name="closed">是否闭合</param>
	public static System.Windows.Media.PathGeometry CreatePathGeometry(System.Windows.Point[] points, LanvoDex.General.Render.Graphics.FillMode fillMode, bool closed) {
		System.Windows.Media.PolyLineSegment segment = new System.Windows.Media.PolyLineSegment();
		// points[0] becomes the start point and the remaining points go into one polyline, so an
		// empty array throws IndexOutOfRangeException. The callers in this class require two or
		// more points first.
		Int32 length = points.Length;
		for (Int32 i = 1; i < length; i++) {
			segment.Points.Add(new System.Windows.Point(points[i].X, points[i].Y));
		}
		// Stroked, so DrawPolygon's pen outlines the edges.
		segment.IsStroked = true;
		System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
		figure.StartPoint = new System.Windows.Point(points[0].X, points[0].Y);
		figure.Segments.Add(segment);
		// When closed is true, WPF adds the edge from the last point back to the first.
		figure.IsClosed = closed;
		System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry();
		// Winding maps to Nonzero and any other mode to EvenOdd, which decides how
		// self-overlapping polygons are filled.
		geometry.FillRule = fillMode == LanvoDex.General.Render.Graphics.FillMode.Winding ? System.Windows.Media.FillRule.Nonzero : System.Windows.Media.FillRule.EvenOdd;
		geometry.Figures.Add(figure);
		return geometry;
	}

	/// <summary>
	/// 根据椭圆外接矩形、起始角度和扫过角度生成弧线段
	/// </summary>
	/// <param name="x">外接矩形左上角 X 坐标</param>
	/// <param name="y">外接矩形左上角 Y 坐标</param>
	/// <param name="width">外接矩形宽度</param>
	/// <param name="height">外接矩形高度</param>
	/// <param name="startAngle">起始角度（度）</param>
	/// <param name="sweepAngle">扫过角度（度）</param>
	/// <param name="startPoint">弧线起点</param>
	public static System.Windows.Media.ArcSegment CreateArcSegment(double x, double y, double width, double height, double startAngle, double sweepAngle, out System.Windows.Point startPoint) {
		double start, end, radiusX, radiusY, centerX, centerY, startSin, startCos, endSin, endCos;

		//规范起始角度到 0 ~ 360
		start = startAngle;
		if (start < 0) {
			// Negative angles are raised by whole turns until non-negative. Example: -30 becomes
			// 330; -360 becomes 360, not 0, which the check further down handles.
			start += (1 + System.Math.Floor(System.Math.Abs(start) / 360)) * 360;
		}
		else if (start > 360) {
			// Angles above 360 drop whole turns. Example: 370 becomes 10 and 720 becomes 0;
			// exactly 360 is left as is.
			start -= System.Math.Floor(start / 360) * 360;
		}

		// Sweeps of a full turn or more are clamped to ±360, keeping their sign.
		if (System.Math.Abs(sweepAngle) >= 360) {
			sweepAngle = System.Math.Sign(sweepAngle) * 360;
		}

		//规范结束角度到 0 ~ 360
		end = startAngle + sweepAngle;
		if (end < 0) {
			end += (1 + System.Math.Floor(System.Math.Abs(end) / 360)) * 360;
		}
		else if (end > 360) {
			end -= System.Math.Floor(end / 360) * 360;
		}

		if (start == 0) {
			if (end < 0) {
				start = 360;
			}
		}
		else if (start == 360 && end > 0) {
			start = 0;
		}

		// The bounding box gives half-axes and a centre; the points below are centre plus radius
		// times cos/sin.
		radiusX = width / 2;
		radiusY = height / 2;
		centerX = x + radiusX;
		centerY = y + radiusY;

		// On a non-circular ellipse the given angle is a direction from the centre. It is
		// converted to the parametric angle t, with tan t = (rx/ry)·tan θ, so the point (rx cos t,
		// ry sin t) lies on that ray. Example: rx=100, ry=50, θ=45° gives t≈63.43°, and the point
		// (+44.72,+44.72) lies on the diagonal.
		if (width != height) {
			//椭圆上的角度需要换算为参数角
			start *= DegreesToRadians;
			startSin = System.Math.Sin(start);
			// Near 0°, 180° and 360° the sine is nearly zero and the ratio would blow up. There
			// the parametric angle equals the polar angle, so the value is left unchanged.
			if (System.Math.Abs(startSin) > 1e-10) {
				// For angles in the upper half (below π), the arctangent result is mapped into the
				// range 0..π.
				if (start < System.Math.PI) {
					start = HalfPi - System.Math.Atan(radiusY * System.Math.Cos(start) / (radiusX * startSin));
				}
				else {
					// For angles at or past π, a second fixed offset replaces HalfPi so the result
					// falls in the other half of the ellipse.
					start = 4.71238898038469 - System.Math.Atan(radiusY * System.Math.Cos(start) / (radiusX * startSin));
				}
			}

			end *= DegreesToRadians;
			endSin = System.Math.Sin(end);
			if (System.Math.Abs(endSin) > 1e-10) {
				if (end < System.Math.PI) {
					end = HalfPi - System.Math.Atan(radiusY * System.Math.Cos(end) / (radiusX * endSin));
				}
				else {
					end = 4.71238898038469 - System.Math.Atan(radiusY * System.Math.Cos(end) / (radiusX * endSin));
				}
			}
		}
		else {
			// On a circle the parametric and polar angles match, so only the unit changes.
			start *= DegreesToRadians;
			end *= DegreesToRadians;
		}

		startSin = System.Math.Sin(start);
		startCos = System.Math.Cos(start);
		endSin = System.Math.Sin(end);
		endCos = System.Math.Cos(end);
		// WPF's y axis points down, so adding radiusY·sin moves positive angles clockwise on
		// screen, which agrees with the Clockwise direction chosen for positive sweeps.
		startPoint = new System.Windows.Point(centerX + radiusX * startCos, centerY + radiusY * startSin);
		System.Windows.Point endPoint = new System.Windows.Point(centerX + radiusX * endCos, centerY + radiusY * endSin);
		System.Windows.Size size = new System.Windows.Size(radiusX, radiusY);
		// Sweeps of 180° or more need the large-arc flag, because an ArcSegment alone cannot tell
		// which of the two arcs between its end points is meant.
		bool isLargeArc = System.Math.Abs(sweepAngle) >= 180;
		// A positive sweep runs clockwise; zero and negative sweeps run counterclockwise.
		System.Windows.Media.SweepDirection direction = sweepAngle > 0 ? System.Windows.Media.SweepDirection.Clockwise : System.Windows.Media.SweepDirection.Counterclockwise;

		// The arc is not rotated (0), and true makes it stroked; its radii are the ellipse's
		// half-axes.
		return new System.Windows.Media.ArcSegment(endPoint, size, 0, isLargeArc, direction, true);
	}


	#endregion

	#region Shape

	/// <summary>
	/// 绘制椭圆弧
	/// </summary>
	public void DrawArc(System.Windows.Media.Pen pen, System.Windows.Rect rect, Double startAngle, Double sweepAngle) {
		// Unpacks the rectangle into the Double overload.
		this.DrawArc(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// 绘制椭圆弧
	/// </summary>
	public void DrawArc(System.Windows.Media.Pen pen, Int32 x, Int32 y, Int32 width, Int32 height, Int32 startAngle, Int32 sweepAngle) {
		// Widens all arguments to Double for the overload that validates and draws.
		this.DrawArc(pen, (Double)x, (Double)y, (Double)width, (Double)height, (Double)startAngle, (Double)sweepAngle);
	}

	/// <summary>
	/// 绘制椭圆弧，扫过角度不小于 360 度时绘制整个椭圆
	/// </summary>
	public void DrawArc(System.Windows.Media.Pen pen, Double x, Double y, Double width, Double height, Double startAngle, Double sweepAngle) {
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		// A full sweep has coinciding start and end points, which a single ArcSegment cannot
		// express, so the whole ellipse is drawn instead.
		if (System.Math.Abs(sweepAngle) >= 360) {
			this.DrawEllipse(pen, x, y, width, height);
			return;
		}
		System.Windows.Point startPoint;
		System.Windows.Media.ArcSegment arc = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out startPoint);
		System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
		// The figure starts at the arc's start point from CreateArcSegment, so the stroke is just
		// the arc with no radius lines.
		figure.StartPoint = startPoint;
		figure.Segments.Add(arc);
		System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry();
		geometry.Figures.Add(figure);
		ActiveContext.DrawGeometry(null, pen, geometry);
	}

	/// <summary>
	/// 绘制矩形边框
	/// </summary>
	public void DrawRectangle(System.Windows.Media.Pen pen, Int32 x, Int32 y, Int32 width, Int32 height) {
		// Widens to Double; validation happens in the overload.
		DrawRectangle(pen, (Double)x, (Double)y, (Double)width, (Double)height);
	}

	/// <summary>
	/// 绘制矩形边框
	/// </summary>
	public void DrawRectangle(System.Windows.Media.Pen pen, Double x, Double y, Double width, Double height) {
		// A pen is required for an outline-only rectangle.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		ActiveContext.DrawRectangle(null, pen, new System.Windows.Rect(x, y, width, height));
	}

	/// <summary>
	/// 填充矩形
	/// </summary>
	public void FillRectangle2(System.Windows.Media.Brush brush, System.Windows.Rect rect) {
		// Unpacks the rectangle into the Double fill overload, which checks the brush.
		this.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
	}

	/// <summary>
	/// 填充矩形
	/// </summary>
	public void FillRectangle(System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height) {
		this.FillRectangle(brush, (Double)x, (Double)y, (Double)width, (Double)height);
	}

	/// <summary>
	/// 填充矩形
	/// </summary>
	public void FillRectangle(System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height) {
		// A brush is required for a fill-only rectangle.
		if (brush == null) {
			throw new System.ArgumentNullException("brush");
		}
		ActiveContext.DrawRectangle(brush, null, new System.Windows.Rect(x, y, width, height));
	}

	/// <summary>
	/// 绘制并填充矩形
	/// </summary>
	public void DrawRectangle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Rect rect) {
		// Forwards to the Double overload, which allows either the pen or the brush to be null.
		this.DrawRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height);
	}

	/// <summary>
	/// 绘制并填充矩形
	/// </summary>
	public void DrawRectangle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height) {
		this.DrawRectangle(pen, brush, (Double)x, (Double)y, (Double)width, (Double)height);
	}

	/// <summary>
	/// 绘制并填充矩形，画笔与画刷不能同时为空
	/// </summary>
	public void DrawRectangle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height) {
		// Either the pen or the brush may be null, but not both; the exception names "pen" in both
		// cases.
		if (pen == null && brush == null) {
			throw new System.ArgumentNullException("pen");
		}
		ActiveContext.DrawRectangle(brush, pen, new System.Windows.Rect(x, y, width, height));
	}

	/// <summary>
	/// 绘制一组矩形边框
	/// </summary>
	public void DrawRectangles(System.Windows.Media.Pen pen, System.Windows.Rect[] rects) {
		// The pen and array are checked here; the three-argument overload then draws each
		// rectangle outline-only.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (rects == null) {
			throw new System.ArgumentNullException("rects");
		}
		this.DrawRectangles(pen, null, rects);
	}

	/// <summary>
	/// 填充一组矩形
	/// </summary>
	public void FillRectangles(System.Windows.Media.Brush brush, System.Windows.Rect[] rects) {
		// The brush and array are checked here; the three-argument overload draws each rectangle
		// fill-only.
		if (brush == null) {
			throw new System.ArgumentNullException("brush");
		}
		if (rects == null) {
			throw new System.ArgumentNullException("rects");
		}
		this.DrawRectangles(null, brush, rects);
	}

	/// <summary>
	/// 绘制并填充一组矩形，画笔与画刷不能同时为空
	/// </summary>
	public void DrawRectangles(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Rect[] rects) {
		// Requires at least a pen or a brush, plus a non-null array.
		if (pen == null && brush == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (rects == null) {
			throw new System.ArgumentNullException("rects");
		}
		// An empty array draws nothing.
		Int32 length = rects.Length;
		for (Int32 i = 0; i < length; i++) {
			System.Windows.Rect rect = rects[i];
			// Each rectangle is rebuilt from its own position and size, so it is drawn at the same
			// place and size as given.
			ActiveContext.DrawRectangle(brush, pen, new System.Windows.Rect(new System.Windows.Point(rect.X, rect.Y), new System.Windows.Size(rect.Width, rect.Height)));
		}
	}

	/// <summary>
	/// 绘制圆角矩形边框
	/// </summary>
	public void DrawRoundedRectangle(System.Windows.Media.Pen pen, System.Windows.Rect rect, System.Windows.Size corner) {
		// Passes the corner size as full width and height; the final overload halves them into
		// radii.
		DrawRoundedRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
	}

	/// <summary>
	/// 绘制圆角矩形边框
	/// </summary>
	public void DrawRoundedRectangle(System.Windows.Media.Pen pen, Int32 x, Int32 y, Int32 width, Int32 height, Int32 cornerWidth, Int32 cornerHeight) {
		DrawRoundedRectangle(pen, (Double)x, (Double)y, (Double)width, (Double)height, (Double)cornerWidth, (Double)cornerHeight);
	}

	/// <summary>
	/// 绘制圆角矩形边框
	/// </summary>
	public void DrawRoundedRectangle(System.Windows.Media.Pen pen, Double x, Double y, Double width, Double height, Double cornerWidth, Double cornerHeight) {
		// A pen is required for an outline-only rounded rectangle.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		this.DrawRoundedRectangle(pen, null, x, y, width, height, cornerWidth, cornerHeight);
	}

	/// <summary>
	/// 填充圆角矩形
	/// </summary>
	public void FillRoundedRectangle(System.Windows.Media.Brush brush, System.Windows.Rect rect, System.Windows.Size corner) {
		this.FillRoundedRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
	}

	/// <summary>
	/// 填充圆角矩形
	/// </summary>
	public void FillRoundedRectangle(System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height, Int32 cornerWidth, Int32 cornerHeight) {
		this.FillRoundedRectangle(brush, (Double)x, (Double)y, (Double)width, (Double)height, (Double)cornerWidth, (Double)cornerHeight);
	}

	/// <summary>
	/// 填充圆角矩形
	/// </summary>
	public void FillRoundedRectangle(System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height, Double cornerWidth, Double cornerHeight) {
		// A brush is required for a fill-only rounded rectangle.
		if (brush == null) {
			throw new System.ArgumentNullException("brush");
		}
		this.DrawRoundedRectangle(null, brush, x, y, width, height, cornerWidth, cornerHeight);
	}

	/// <summary>
	/// 绘制并填充圆角矩形
	/// </summary>
	public void DrawRoundedRectangle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Rect rect, System.Windows.Size corner) {
		this.DrawRoundedRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
	}

	/// <summary>
	/// 绘制并填充圆角矩形
	/// </summary>
	public void DrawRoundedRectangle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height, Int32 cornerWidth, Int32 cornerHeight) {
		this.DrawRoundedRectangle(pen, brush, (Double)x, (Double)y, (Double)width, (Double)height, (Double)cornerWidth, (Double)cornerHeight);
	}

	/// <summary>
	/// 绘制并填充圆角矩形，画笔与画刷不能同时为空
	/// </summary>
	public void DrawRoundedRectangle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height, Double cornerWidth, Double cornerHeight) {
		// Either the pen or the brush may be null, but not both.
		if (pen == null && brush == null) {
			throw new System.ArgumentNullException("pen");
		}
		// The corner size is the full size of the corner ellipse, so it is halved into radii.
		// Example: corner 20×10 gives radiusX 10 and radiusY 5.
		ActiveContext.DrawRoundedRectangle(brush, pen, new System.Windows.Rect(x, y, width, height), cornerWidth / 2, cornerHeight / 2);
	}

	/// <summary>
	/// 绘制椭圆边框
	/// </summary>
	public void DrawEllipse(System.Windows.Media.Pen pen, System.Windows.Rect rect) {
		// Unpacks the rectangle into the coordinate overload.
		this.DrawEllipse(pen, rect.X, rect.Y, rect.Width, rect.Height);
	}

	/// <summary>
	/// 绘制椭圆边框
	/// </summary>
	public void DrawEllipse(System.Windows.Media.Pen pen, Int32 x, Int32 y, Int32 width, Int32 height) {
		this.DrawEllipse(pen, (Double)x, (Double)y, (Double)width, (Double)height);
	}

	/// <summary>
	/// 绘制椭圆边框
	/// </summary>
	public void DrawEllipse(System.Windows.Media.Pen pen, Double x, Double y, Double width, Double height) {
		// A pen is required for an outline-only ellipse.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		// The bounding box becomes a centre and half-axes. Example: (10,20,100,50) gives centre
		// (60,45) and radii 50 and 25.
		Double radiusX = width / 2;
		Double radiusY = height / 2;
		ActiveContext.DrawEllipse(null, pen, new System.Windows.Point(x + radiusX, y + radiusY), radiusX, radiusY);
	}

	/// <summary>
	/// 填充椭圆
	/// </summary>
	public void FillEllipse(System.Windows.Media.Brush brush, System.Windows.Rect rect) {
		this.FillEllipse(brush, rect.X, rect.Y, rect.Width, rect.Height);
	}

	/// <summary>
	/// 填充椭圆
	/// </summary>
	public void FillEllipse(System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height) {
		this.FillEllipse(brush, (Double)x, (Double)y, (Double)width, (Double)height);
	}

	/// <summary>
	/// 填充椭圆
	/// </summary>
	public void FillEllipse(System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height) {
		// A brush is required for a fill-only ellipse.
		if (brush == null) {
			throw new System.ArgumentNullException("brush");
		}
		// Same centre and radius derivation as the outline version.
		Double radiusX = width / 2;
		Double radiusY = height / 2;
		ActiveContext.DrawEllipse(brush, null, new System.Windows.Point(x + radiusX, y + radiusY), radiusX, radiusY);
	}

	/// <summary>
	/// 绘制并填充椭圆
	/// </summary>
	public void DrawEllipse(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Rect rect) {
		this.DrawEllipse(pen, brush, rect.X, rect.Y, rect.Width, rect.Height);
	}

	/// <summary>
	/// 绘制并填充椭圆
	/// </summary>
	public void DrawEllipse(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height) {
		this.DrawEllipse(pen, brush, (Double)x, (Double)y, (Double)width, (Double)height);
	}

	/// <summary>
	/// 绘制并填充椭圆，画笔与画刷不能同时为空
	/// </summary>
	public void DrawEllipse(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height) {
		// Either the pen or the brush may be null, but not both.
		if (pen == null && brush == null) {
			throw new System.ArgumentNullException("pen");
		}
		// Centre and half-axes come from the bounding box, as in the other ellipse overloads.
		Double radiusX = width / 2;
		Double radiusY = height / 2;
		ActiveContext.DrawEllipse(brush, pen, new System.Windows.Point(x + radiusX, y + radiusY), radiusX, radiusY);
	}

	/// <summary>
	/// 绘制闭合多边形边框
	/// </summary>
	public void DrawPolygon(System.Windows.Media.Pen pen, System.Windows.Point[] points) {
		// The pen and points are required, and at least two points.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (points == null) {
			throw new System.ArgumentNullException("points");
		}
		if (points.Length < 2) {
			throw new System.ArgumentException("参数的值无效，至少需要两个点才可以绘多边形。");
		}
		// The polygon is always closed and built with the Alternate fill mode; only the pen is
		// applied.
		ActiveContext.DrawGeometry(null, pen, CreatePathGeometry(points, LanvoDex.General.Render.Graphics.FillMode.Alternate, true));
	}

	/// <summary>
	/// 填充多边形
	/// </summary>
	public void FillPolygon(System.Windows.Media.Brush brush, System.Windows.Point[] points, LanvoDex.General.Render.Graphics.FillMode fillMode) {
		// The brush and points are required, and at least two points.
		if (brush == null) {
			throw new System.ArgumentNullException("brush");
		}
		if (points == null) {
			throw new System.ArgumentNullException("points");
		}
		if (points.Length < 2) {
			throw new System.ArgumentException("参数的值无效，至少需要两个点才可以绘多边形。");
		}
		// Fill only, using the caller's fill mode to decide how overlapping parts count as inside.
		ActiveContext.DrawGeometry(brush, null, CreatePathGeometry(points, fillMode, true));
	}

	/// <summary>
	/// 填充多边形，画笔与画刷不能同时为空
	/// </summary>
	public void FillPolygon(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Point[] points, LanvoDex.General.Render.Graphics.FillMode fillMode) {
		if (pen == null && brush == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (points == null) {
			throw new System.ArgumentNullException("points");
		}
		if (points.Length < 2) {
			throw new System.ArgumentException("参数的值无效，至少需要两个点才可以绘多边形。");
		}
		ActiveContext.DrawGeometry(brush, null, CreatePathGeometry(points, fillMode, true));
	}

	/// <summary>
	/// 绘制扇形边框
	/// </summary>
	public void DrawPie(System.Windows.Media.Pen pen, System.Windows.Rect rect, Double startAngle, Double sweepAngle) {
		// Unpacks the rectangle into the coordinate overload.
		this.DrawPie(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// 绘制扇形边框
	/// </summary>
	public void DrawPie(System.Windows.Media.Pen pen, Int32 x, Int32 y, Int32 width, Int32 height, Int32 startAngle, Int32 sweepAngle) {
		this.DrawPie(pen, (Double)x, (Double)y, (Double)width, (Double)height, (Double)startAngle, (Double)sweepAngle);
	}

	/// <summary>
	/// 绘制扇形边框
	/// </summary>
	public void DrawPie(System.Windows.Media.Pen pen, Double x, Double y, Double width, Double height, Double startAngle, Double sweepAngle) {
		// A pen is required for an outline-only pie.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		this.DrawPie(pen, null, x, y, width, height, startAngle, sweepAngle);
	}

	/// <summary>
	/// 填充扇形
	/// </summary>
	public void FillPie(System.Windows.Media.Brush brush, System.Windows.Rect rect, Double startAngle, Double sweepAngle) {
		this.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// 填充扇形
	/// </summary>
	public void FillPie(System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height, Int32 startAngle, Int32 sweepAngle) {
		this.FillPie(brush, (Double)x, (Double)y, (Double)width, (Double)height, (Double)startAngle, (Double)sweepAngle);
	}

	/// <summary>
	/// 填充扇形
	/// </summary>
	public void FillPie(System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height, Double startAngle, Double sweepAngle) {
		// A brush is required for a fill-only pie.
		if (brush == null) {
			throw new System.ArgumentNullException("brush");
		}
		this.DrawPie(null, brush, x, y, width, height, startAngle, sweepAngle);
	}

	/// <summary>
	/// 绘制并填充扇形
	/// </summary>
	public void DrawPie(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Rect rect, Double startAngle, Double sweepAngle) {
		this.DrawPie(pen, brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// 绘制并填充扇形
	/// </summary>
	public void DrawPie(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Int32 x, Int32 y, Int32 width, Int32 height, Int32 startAngle, Int32 sweepAngle) {
		this.DrawPie(pen, brush, (Double)x, (Double)y, (Double)width, (Double)height, (Double)startAngle, (Double)sweepAngle);
	}

	/// <summary>
	/// 绘制并填充扇形，画笔与画刷不能同时为空
	/// </summary>
	public void DrawPie(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, Double x, Double y, Double width, Double height, Double startAngle, Double sweepAngle) {
		// Either the pen or the brush may be null, but not both.
		if (pen == null && brush == null) {
			throw new System.ArgumentNullException("pen");
		}
		// The pie's point is the centre of the bounding box.
		System.Windows.Point center = new System.Windows.Point(x + width / 2, y + height / 2);
		System.Windows.Point startPoint;
		System.Windows.Media.ArcSegment arc = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out startPoint);
		System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
		// The outline runs from the centre along a radius to the arc start, follows the arc, and
		// the closed figure returns to the centre along the other radius.
		figure.StartPoint = center;
		figure.Segments.Add(new System.Windows.Media.LineSegment(startPoint, true));
		figure.Segments.Add(arc);
		figure.IsClosed = true;
		System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry();
		geometry.Figures.Add(figure);
		// The same geometry is filled and stroked, so fill and outline match exactly.
		ActiveContext.DrawGeometry(brush, pen, geometry);
	}

	/// <summary>
	/// 绘制闭合基数样条曲线
	/// </summary>
	public void DrawPath(System.Windows.Media.Pen pen, System.Windows.Point[] points) {
		// Stroke-only closed spline with Alternate fill mode and tension 0.5.
		this.DrawFillPath(pen, null, points, LanvoDex.General.Render.Graphics.FillMode.Alternate, 0.5);
	}

	/// <summary>
	/// 绘制闭合基数样条曲线
	/// </summary>
	public void DrawPath(System.Windows.Media.Pen pen, System.Windows.Point[] points, Double tension) {
		// Stroke-only closed spline with the caller's tension.
		this.DrawFillPath(pen, null, points, LanvoDex.General.Render.Graphics.FillMode.Alternate, tension);
	}

	/// <summary>
	/// 填充闭合基数样条曲线
	/// </summary>
	public void FillPath(System.Windows.Media.Brush brush, System.Windows.Point[] points) {
		// Fill-only closed spline with Alternate fill mode and tension 0.5.
		this.DrawFillPath(null, brush, points, LanvoDex.General.Render.Graphics.FillMode.Alternate, 0.5);
	}

	/// <summary>
	/// 填充闭合基数样条曲线
	/// </summary>
	public void FillPath(System.Windows.Media.Brush brush, System.Windows.Point[] points, LanvoDex.General.Render.Graphics.FillMode fillMode) {
		// Fill-only closed spline with the caller's fill mode.
		this.DrawFillPath(null, brush, points, fillMode, 0.5);
	}

	/// <summary>
	/// 填充闭合基数样条曲线
	/// </summary>
	public void FillPath(System.Windows.Media.Brush brush, System.Windows.Point[] points, LanvoDex.General.Render.Graphics.FillMode fillMode, Double tension) {
		// Fill-only closed spline with the caller's fill mode and tension.
		this.DrawFillPath(null, brush, points, fillMode, tension);
	}

	/// <summary>
	/// 绘制并填充闭合基数样条曲线
	/// </summary>
	public void DrawFillPath(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Point[] points) {
		// Filled and stroked closed spline with the default mode and tension.
		this.DrawFillPath(pen, brush, points, LanvoDex.General.Render.Graphics.FillMode.Alternate, 0.5);
	}

	/// <summary>
	/// 绘制并填充闭合基数样条曲线
	/// </summary>
	public void DrawFillPath(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Point[] points, LanvoDex.General.Render.Graphics.FillMode fillMode) {
		// Filled and stroked closed spline with the default tension.
		this.DrawFillPath(pen, brush, points, fillMode, 0.5);
	}

	/// <summary>
	/// 绘制并填充闭合基数样条曲线，画笔与画刷不能同时为空
	/// </summary>
	public void DrawFillPath(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush, System.Windows.Point[] points, LanvoDex.General.Render.Graphics.FillMode fillMode, Double tension) {
		Int32 length;
		// Either the pen or the brush may be null, but not both.
		if (pen == null && brush == null) {
			throw new System.ArgumentNullException("pen");
		}
		length = points.Length;
		// An empty array draws nothing; a single point is rejected below.
		if (length == 0) {
			return;
		}
		if (length < 2) {
			throw new System.ArgumentException("参数的值无效，数组至少包含2个点。", "points");
		}

		// Same tension scaling as DrawCurve: 0.5 becomes about 0.167.
		tension /= 3;
		System.Windows.Media.PathFigure pFigure = new System.Windows.Media.PathFigure();
		// The figure is closed, so a fill covers the area enclosed by the spline.
		pFigure.IsClosed = true;
		pFigure.StartPoint = new System.Windows.Point(points[0].X, points[0].Y);

		// With two points, the segment is straight, and the closing edge runs back along it.
		if (length == 2) {
			pFigure.Segments.Add(CreateCubicSegment(points[0], points[0], points[1], points[1], tension));
		}
		else {
			// Because the spline is closed, the first segment takes the last point as its
			// predecessor.
			pFigure.Segments.Add(CreateCubicSegment(points[length - 1], points[0], points[1], points[2], tension));
			for (Int32 i = 1; i < length - 2; i++) {
				pFigure.Segments.Add(CreateCubicSegment(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
			}
			// The segment ending at the last point takes points[0] as its successor.
			pFigure.Segments.Add(CreateCubicSegment(points[length - 3], points[length - 2], points[length - 1], points[0], tension));
			// An extra segment runs from the last point back to the first, using wrap-around
			// neighbours, so n points give n segments. Example with 3 points: (p2,p0,p1,p2),
			// (p0,p1,p2,p0) and (p1,p2,p0,p1).
			pFigure.Segments.Add(CreateCubicSegment(points[length - 2], points[length - 1], points[0], points[1], tension));
		}

		System.Windows.Media.PathGeometry pGeometry = new System.Windows.Media.PathGeometry();
		// Alternate maps to EvenOdd and any other mode to Nonzero.
		pGeometry.FillRule = fillMode == LanvoDex.General.Render.Graphics.FillMode.Alternate ? System.Windows.Media.FillRule.EvenOdd : System.Windows.Media.FillRule.Nonzero;
		pGeometry.Figures.Add(pFigure);

		ActiveContext.DrawGeometry(brush, pen, pGeometry);
	}

	/// <summary>
	/// 绘制图形路径
	/// </summary>
	public void DrawPath(System.Windows.Media.Pen pen, LanvoDex.General.Render.Graphics.WPFGraphicsPath path) {
		// The pen and path are checked before the path's geometry is stroked.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (path == null) {
			throw new System.ArgumentNullException("path");
		}
		// Strokes the path's geometry only, without filling it.
		ActiveContext.DrawGeometry(null, pen, path.ciw);
	}

	/// <summary>
	/// 填充图形路径
	/// </summary>
	public void FillPath(System.Windows.Media.Brush brush, LanvoDex.General.Render.Graphics.WPFGraphicsPath path) {
		// Fills the path's geometry without an outline.
		ActiveContext.DrawGeometry(brush, null, path.ciw);
	}

	/// <summary>
	/// 填充图形路径并返回其几何对象
	/// </summary>
	internal System.Windows.Media.PathGeometry GetPathGeometry(System.Windows.Media.Brush brush, LanvoDex.General.Render.Graphics.WPFGraphicsPath path) {
		// Draws the fill, then returns the path's own geometry object rather than a new one.
		ActiveContext.DrawGeometry(brush, null, path.ciw);
		return path.ciw;
	}

	/// <summary>
	/// 使用画笔自身的画刷填充并绘制图形路径
	/// </summary>
	public void DrawPath2(System.Windows.Media.Pen pen, LanvoDex.General.Render.Graphics.WPFGraphicsPath path) {
		// The pen and path are checked before drawing.
		if (pen == null) {
			throw new System.ArgumentNullException("pen");
		}
		if (path == null) {
			throw new System.ArgumentNullException("path");
		}
		// The pen's own brush fills the geometry and the pen strokes it, so fill and outline share
		// one colour source.
		ActiveContext.DrawGeometry(pen.Brush, pen, path.ciw);
	}

	#endregion

	#region RectangleZero

	/// <summary>
	/// 拷贝点集
	/// </summary>
	/// <param name="points"></param>
	/// <returns></returns>
	internal static System.Windows.Point[] ClonePoints(System.Windows.Point[] points) {
		// A null input gives null rather than an exception.
		if (points == null) {
			return null;
		}

		// Point is a struct, so copying X and Y gives an array that does not share elements with
		// the input; an empty input gives an empty array.
		Int32 pointsLength = points.Length;
		System.Windows.Point[] newPoints = new System.Windows.Point[pointsLength];
		for (Int32 i = 0; i < pointsLength; i++) {

			newPoints[i].X = points[i].X;
			newPoints[i].Y = points[i].Y;

		}

		return newPoints;
	}

	/// <summary>
	/// 点集拷贝
	/// </summary>
	/// <param name="points"></param>
	/// <returns></returns>
	internal static System.Windows.Point[] ClonePoints2(System.Windows.Point[] points) {
		// Same result as ClonePoints: null for null, otherwise an element-by-element copy.
		if (points == null) {
			return null;
		}

		Int32 pointsLength = points.Length;
		System.Windows.Point[] newPoints = new System.Windows.Point[pointsLength];
		for (Int32 i = 0; i < pointsLength; i++) {

			newPoints[i].X = points[i].X;
			newPoints[i].Y = points[i].Y;

		}

		return newPoints;
	}
	/// <summary>
	/// 合并变换栈中的变换
	/// </summary>
	/// <returns></returns>
	internal System.Windows.Media.MatrixTransform CombinedTransform() {

		// Every transform in GraphicsStateTracker.transformStack is added to one group, in the
		// stack's enumeration order, and the group's Value is their composed matrix.
		System.Windows.Media.TransformGroup transGroup = new System.Windows.Media.TransformGroup();

		foreach (System.Windows.Media.Transform transform in GraphicsStateTracker.transformStack) {
			transGroup.Children.Add(transform);
		}

		System.Windows.Media.MatrixTransform newTransform = new System.Windows.Media.MatrixTransform();
		// Storing the computed Value as a plain Matrix fixes the result at this moment; later
		// changes to the stack do not alter the returned transform.
		newTransform.Matrix = transGroup.Value;


		return newTransform;
	}

	/// <summary>
	/// 返回变换栈合并后的矩阵
	/// </summary>
	/// <returns></returns>
	internal System.Windows.Media.Matrix CombinedMatrix() {
		System.Windows.Media.TransformGroup transformGroup = new System.Windows.Media.TransformGroup();
		foreach (System.Windows.Media.Transform transform in GraphicsStateTracker.transformStack) {
			transformGroup.Children.Add(transform);
		}

		// Same composition as CombinedTransform, returned as a bare Matrix.
		return transformGroup.Value;
	}

	/// <summary>
	/// 设置显示页面并描绘边框
	/// </summary>
	/// <param name="newValue"></param>
	public void DrawBorder(System.Windows.Rect newValue) {
		// The rectangle is stored even when showBorder is false, so BorderRect and Resize's page
		// clip still work without a visible border.
		borderRect = newValue;
		//最终控制显示页面是绘制在页面的范围内
		if (showBorder == true)//判断是否绘制虚线框
		{
			//定义虚线边框的四个顶点
			System.Windows.Point pointUpLeft = new System.Windows.Point(borderRect.Left, borderRect.Top);
			System.Windows.Point pointDownLeft = new System.Windows.Point(borderRect.Left, borderRect.Bottom);
			System.Windows.Point pointUpRight = new System.Windows.Point(borderRect.Right, borderRect.Top);
			System.Windows.Point pointDownRight = new System.Windows.Point(borderRect.Right, borderRect.Bottom);

			// Left band, one unit wide, just outside the left edge. Example for a 100×50 page at
			// the origin: (-1,-1) to (0,50).
			this.FillRectangle2(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), new System.Windows.Rect(new System.Windows.Point(pointUpLeft.X - 1, pointUpLeft.Y - 1),
			new System.Windows.Point(pointDownLeft.X, pointDownLeft.Y)));
			// Top band from (-1,-1) to (101,0) in the example.
			this.FillRectangle2(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), new System.Windows.Rect(new System.Windows.Point(pointUpLeft.X - 1, pointUpLeft.Y - 1),
			new System.Windows.Point(pointUpRight.X + 1, pointUpRight.Y)));
			// Lower shadow band offset by 5, from (5,51) to (105,55) in the example. It uses the
			// canvas Height, so it lines up with the border when the border spans the canvas, as
			// Resize passes it.
			this.FillRectangle2(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), new System.Windows.Rect(new System.Windows.Point(5, this.Height + 1),
			new System.Windows.Point(pointDownRight.X + 5, pointDownRight.Y + 5)));
			// Bottom band, one unit tall, from (-1,50) to (101,51) in the example.
			this.FillRectangle2(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), new System.Windows.Rect(new System.Windows.Point(pointDownLeft.X - 1, pointDownLeft.Y),
			new System.Windows.Point(pointDownRight.X + 1, pointDownRight.Y + 1)));
			// Right shadow band offset by 5, from (101,5) to (105,55) in the example; it uses the
			// canvas Width.
			this.FillRectangle2(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), new System.Windows.Rect(new System.Windows.Point(this.Width + 1, 5),
			new System.Windows.Point(pointDownRight.X + 5, pointDownRight.Y + 5)));
			// Right band from (100,0) to (101,51) in the example.
			this.FillRectangle2(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), new System.Windows.Rect(pointUpRight,
			new System.Windows.Point(pointDownRight.X + 1, pointDownRight.Y + 1)));

		}
	}


	/// <summary>
	/// 获得显示页面
	/// </summary>
	public System.Windows.Rect BorderRect {
		get {
			return borderRect;
		}
	}

	/// <summary>
	/// 这里是两个方向上（X，Y）进行位移
	/// </summary>
	/// <param name="offsetX"></param>
	/// <param name="offsetY"></param>
	public void Translate(Double offsetX, Double offsetY) {

		// A default WPF Matrix is the identity, so the prepend leaves a pure translation.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		//这个是矩阵左乘，先进行矩阵位移在画图形
		matrix.TranslatePrepend(offsetX, offsetY);
		// The translation is recorded in the state tracker only; nothing is pushed onto
		// ActiveContext, and currentMatrix is not changed.
		this.ApplyMatrix(matrix, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);

	}

	/// <summary>
	/// 按指定顺序进行位移
	/// </summary>
	/// <param name="offsetX"></param>
	/// <param name="offsetY"></param>
	/// <param name="matrixOrder"></param>
	public void Translate(Double offsetX, Double offsetY, LanvoDex.General.Render.Graphics.MatrixOrder matrixOrder) {
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		// On an identity matrix, Append and Prepend give the same translation. The order matters
		// only in ApplyMatrix, which inverts Append matrices. Example: Translate(10,5,Append)
		// records a translation by (-10,-5).
		if (matrixOrder == LanvoDex.General.Render.Graphics.MatrixOrder.Append) {
			matrix.Translate(offsetX, offsetY);
		}
		else {
			matrix.TranslatePrepend(offsetX, offsetY);
		}
		this.ApplyMatrix(matrix, matrixOrder);
	}


	/// <summary>
	/// 这里是给X坐标，Y坐标伸缩的
	/// </summary>
	/// <param name="zoomX"></param>
	/// <param name="zoomY"></param>
	public void Scale(Double zoomX, Double zoomY) {
		// This overload starts from currentMatrix, not the identity, so the recorded transform is
		// currentMatrix with the scale applied first. currentMatrix itself stays unchanged.
		System.Windows.Media.Matrix matrix = currentMatrix;
		matrix.ScalePrepend(zoomX, zoomY);

		this.ApplyMatrix(matrix, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);

	}
	/// <summary>
	/// 这里是给X坐标，Y坐标伸缩的
	/// </summary>
	/// <param name="zoomX"></param>
	/// <param name="zoomY"></param>
	/// <param name="matrixOrder"></param>
	public void Scale(Double zoomX, Double zoomY, LanvoDex.General.Render.Graphics.MatrixOrder matrixOrder) {
		// Starts from the identity, so the result is a pure scale; the order then only affects
		// ApplyMatrix's inversion.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		if (matrixOrder == LanvoDex.General.Render.Graphics.MatrixOrder.Append) {
			matrix.Scale(zoomX, zoomY);
		}
		else {
			matrix.ScalePrepend(zoomX, zoomY);
		}
		this.ApplyMatrix(matrix, matrixOrder);

	}
	/// <summary>
	/// 伸缩变换
	/// </summary>
	/// <param name="zoom"></param>
	public void Scale(Double zoom) {
		// A uniform scale from the identity, recorded with Prepend.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		matrix.ScalePrepend(zoom, zoom);
		this.ApplyMatrix(matrix, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);

	}

	/// <summary>
	/// 伸缩变换
	/// </summary>
	/// <param name="zoom"></param>
	/// <param name="matrixOrder"></param>
	public void Scale(Double zoom, LanvoDex.General.Render.Graphics.MatrixOrder matrixOrder) {
		// A uniform scale; Append makes ApplyMatrix record the inverse, for example 1/2 for a zoom
		// of 2.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		if (matrixOrder == LanvoDex.General.Render.Graphics.MatrixOrder.Append) {
			matrix.Scale(zoom, zoom);
		}
		else {
			matrix.ScalePrepend(zoom, zoom);
		}
		this.ApplyMatrix(matrix, matrixOrder);

	}

	/// <summary>
	/// 这里进行旋转坐标
	/// </summary>
	/// <param name="angle"></param>
	public void Rotate(Double angle) {
		// RotatePrepend takes degrees and turns about the origin.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		matrix.RotatePrepend(angle);
		this.ApplyMatrix(matrix, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);
	}



	/// <summary>
	/// 这里进行旋转坐标
	/// </summary>
	/// <param name="angle"></param>
	/// <param name="matrixOrder"></param>
	public void Rotate(Double angle, LanvoDex.General.Render.Graphics.MatrixOrder matrixOrder) {

		// On the identity, both orders give the same rotation; with Append, ApplyMatrix records
		// the reverse rotation.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		if (matrixOrder == LanvoDex.General.Render.Graphics.MatrixOrder.Append) {
			matrix.Rotate(angle);
		}
		else {
			matrix.RotatePrepend(angle);
		}
		this.ApplyMatrix(matrix, matrixOrder);
	}

	/// <summary>
	/// 围绕某个点进行旋转
	/// </summary>
	/// <param name="angle"></param>
	/// <param name="point"></param>
	public void RotateAt(Double angle, System.Windows.Point point) {
		// A rotation about the given point, in degrees, recorded with Prepend.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		matrix.RotateAtPrepend(angle, point.X, point.Y);

		this.ApplyMatrix(matrix, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);
	}




	/// <summary>
	/// 围绕某个点旋转坐标
	/// </summary>
	/// <param name="angle"></param>
	/// <param name="point"></param>
	/// <param name="matrixOrder"></param>
	public void RotateAt(Double angle, System.Windows.Point point, LanvoDex.General.Render.Graphics.MatrixOrder matrixOrder) {
		// With Append, ApplyMatrix records the inverse, which is the opposite rotation about the
		// same point.
		System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
		if (matrixOrder == LanvoDex.General.Render.Graphics.MatrixOrder.Append) {
			matrix.RotateAt(angle, point.X, point.Y);
		}
		else {
			matrix.RotateAtPrepend(angle, point.X, point.Y);
		}
		this.ApplyMatrix(matrix, matrixOrder);

	}

	/// <summary>
	/// 矩阵变换
	/// </summary>
	/// <param name="matrix"></param>
	public void Multiply(System.Windows.Media.Matrix matrix) {

		// Prepending onto the identity yields the given matrix itself, which is then recorded with
		// Prepend.
		System.Windows.Media.Matrix matrixTemp = new System.Windows.Media.Matrix();
		matrixTemp.Prepend(matrix);

		this.ApplyMatrix(matrixTemp, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);

	}
	/// <summary>
	/// 变换矩阵
	/// </summary>
	/// <param name="matrix"></param>
	/// <param name="matrixOrder"></param>
	public void Multiply(System.Windows.Media.Matrix matrix, LanvoDex.General.Render.Graphics.MatrixOrder matrixOrder) {
		// On the identity, both orders give the same matrix; Append makes ApplyMatrix record its
		// inverse.
		System.Windows.Media.Matrix matrixTemp = new System.Windows.Media.Matrix();
		if (matrixOrder == LanvoDex.General.Render.Graphics.MatrixOrder.Append) {
			matrixTemp.Append(matrix);
		}
		else {
			matrixTemp.Prepend(matrix);
		}
		this.ApplyMatrix(matrixTemp, matrixOrder);

	}
	/// <summary>
	/// 进行图形坐标变换矩阵
	/// </summary>
	/// <param name="matrix"></param>
	/// <param name="matrixOrder"></param>
	public void ApplyMatrix(System.Windows.Media.Matrix matrix, LanvoDex.General.Render.Graphics.MatrixOrder matrixOrder)

	{
		// Every matrix-based transform method in this class ends here, so this is the single point
		// where such transforms reach the state tracker.
		System.Windows.Media.MatrixTransform moTransform = new System.Windows.Media.MatrixTransform();
		moTransform.Matrix = matrix;
		// For Append the inverse transform is recorded. Transform.Inverse returns a
		// GeneralTransform, which is cast back to MatrixTransform.
		if (matrixOrder == LanvoDex.General.Render.Graphics.MatrixOrder.Append) {
			moTransform = (System.Windows.Media.MatrixTransform)moTransform.Inverse;
		}
		// The transform goes only to the tracker's current state; ActiveContext is not pushed and
		// currentMatrix is not changed here.
		StateTracker.CurrentState.PushTransform(moTransform);//把带有矩阵变换的对象保存在图形状态类中。

	}

	/// <summary>
	/// 设置绘图区域
	/// </summary>
	/// <param name="rect"></param>
	public void ClipToRectangle2(System.Windows.Rect rect) {

		// Wraps the rectangle in a path and clips with Replace, which ClipToPath ends in
		// IntersectClip.
		LanvoDex.General.Render.Graphics.WPFGraphicsPath path = new LanvoDex.General.Render.Graphics.WPFGraphicsPath();
		path.AddRectangle(rect);
		this.ClipToPath(path, LanvoDex.General.Render.Graphics.WPFCombineMode.Replace);
	}
	/// <summary>
	/// 设置绘图区域
	/// </summary>
	/// <param name="path"></param>
	public void ClipToPath(LanvoDex.General.Render.Graphics.WPFGraphicsPath path) {
		// Uses Replace as the combine mode.
		this.ClipToPath(path, LanvoDex.General.Render.Graphics.WPFCombineMode.Replace);
	}
	/// <summary>
	/// 设置绘图区域
	/// </summary>
	/// <param name="rect"></param>
	/// <param name="combineMode"></param>
	public void ClipToRectangle(System.Windows.Rect rect, LanvoDex.General.Render.Graphics.WPFCombineMode combineMode) {
		// Wraps the rectangle in a path so the path-based clip handles it.
		LanvoDex.General.Render.Graphics.WPFGraphicsPath path = new LanvoDex.General.Render.Graphics.WPFGraphicsPath();
		path.AddRectangle(rect);
		this.ClipToPath(path, combineMode);
	}
	/// <summary>
	/// 设置绘图区域
	/// </summary>
	/// <param name="path"></param>
	/// <param name="combineMode"></param>
	public void ClipToPath(LanvoDex.General.Render.Graphics.WPFGraphicsPath path, LanvoDex.General.Render.Graphics.WPFCombineMode combineMode) {
		// A non-null path is always intersected with the current clip, whatever combineMode is
		// passed.
		if (path != null) {
			this.IntersectClip(path);
		}
		else {
			throw new System.ArgumentNullException("path");
		}
	}


	/// <summary>
	/// 与指定矩形求交，设置绘图区域。
	/// </summary>
	/// <param name="rect">矩形结构。</param>
	public void ClipToRectangle(System.Windows.Rect rect) {

		// Wraps the rectangle in a path and intersects it directly.
		LanvoDex.General.Render.Graphics.WPFGraphicsPath path = new LanvoDex.General.Render.Graphics.WPFGraphicsPath();
		path.AddRectangle(rect);
		this.IntersectClip(path);
	}

	/// <summary>
	/// 与指定图形路径求交，设置绘图区域。
	/// </summary>
	/// <param name="path">图形路径。</param>
	public void IntersectClip(LanvoDex.General.Render.Graphics.WPFGraphicsPath path) {
		// A null path throws before clipGeometry is changed.
		if (path == null) {
			throw new System.ArgumentNullException("path");
		}

		// The first clip is taken as is; later clips are intersected with the accumulated region.
		// Example: (0,0,100,100) and then (50,50,100,100) leave the square (50,50,50,50).
		if (clipGeometry != null) {
			// The combined result is a new geometry, so the previously stored clipGeometry is not
			// modified; the null argument applies no transform to the inputs.
			clipGeometry = System.Windows.Media.Geometry.Combine(clipGeometry, path.ciw, System.Windows.Media.GeometryCombineMode.Intersect, null);
		}
		else {
			clipGeometry = path.ciw;
		}
		//保存图形状态时操作记录

		StateTracker.CurrentState.PushClip(path.ciw);
	}

	/// <summary>
	/// 检查标签文本
	/// </summary>
	/// <param name="label"></param>
	public void SetLabel(string label) {
		// Only validates the argument; the exception names "obj".
		if (label == null) {

			throw new System.ArgumentNullException("obj");
		}
	}

	/// <summary>
	/// 状态对象
	/// </summary>
	public ScopeHandle Scope {
		get {
			// One ScopeHandle is created per canvas on first access and returned on every later
			// access.
			if (scope == null) {
				scope = new ScopeHandle(this);

			}
			return scope;
		}
	}


	#endregion

	#region Implements

	/// <summary>
	/// 保存当前图形状态
	/// </summary>
	/// <returns></returns>
	public LanvoDex.General.Render.Graphics.WPFGraphicsState CaptureState() {
		//记录图形状态栈，前面一个栈是对象，后面一个是操作内容
		LanvoDex.General.Render.Graphics.WPFGraphicsState state = new LanvoDex.General.Render.Graphics.WPFGraphicsState();
		// The tracker entry stores the canvas together with the returned state object, so the
		// state can later be unwound through it.
		GraphicsStateTracker graphicsStack = new GraphicsStateTracker(this, state);
		// The matrix in effect before this save is stored so ApplyState can put it back.
		graphicsStack.CurrentMatrix = currentMatrix;

		System.Windows.Media.Geometry clip = clipGeometry;

		// The clip is cloned, so later IntersectClip calls cannot change the saved region; a null
		// clip stays null.
		if (clip != null) {
			clip = clip.Clone();
		}

		graphicsStack.Clip = clip;

		// The entry goes onto the tracker, which ApplyState and SyncTransform later unwind.
		StateTracker.PushState(graphicsStack);

		//进行矩阵变换之前的坐标矩阵
		currentMatrix = new System.Windows.Media.Matrix();
		// ApplyState expects this object; it reaches the saved matrix and clip through its
		// nativeState member.
		return state;
	}

	/// <summary>
	/// 恢复图形状态
	/// </summary>
	public void ApplyState(LanvoDex.General.Render.Graphics.WPFGraphicsState graphicsState) {
		// A null state throws before the tracker is touched.
		if (graphicsState == null) {
			throw new System.ArgumentNullException("graphicsState");
		}

		// The tracker is unwound to the saved entry first, then the matrix and clip saved in that
		// entry are restored.
		StateTracker.UnwindTo(graphicsState.nativeState);

		System.Windows.Media.Matrix matrix = graphicsState.nativeState.CurrentMatrix;
		currentMatrix = matrix;
		// The restored clip is the clone made by CaptureState, so later intersections build on the
		// saved region.
		clipGeometry = graphicsState.nativeState.Clip;
		// Any matrix stored by BeginState is discarded by resetting it to the identity.
		pendingTransform = new System.Windows.Media.Matrix();
	}

	/// <summary>
	/// 恢复到最近保存的图形状态
	/// </summary>
	public void SyncTransform() {
		Int32 size = StateTracker.Depth;
		// With nothing saved there is no state to restore, so this throws instead of unwinding an
		// empty tracker.
		if (size == 0) {
			throw new System.InvalidOperationException("Invalid call to RestoreGraphics(). No more graphics state available from stack");
		}

		// Restores through the state object attached to the tracker's current entry, as ApplyState
		// does for a saved handle.
		this.ApplyState(StateTracker.CurrentState.graphicsState);

	}

	/// <summary>
	/// 开始带有对网格单位区域，缩放比例为 1 投影 Canvas
	/// </summary>
	/// <returns>StateLink 对象</returns>
	public StateLink BeginPage() {

		// Unit source and destination rectangles give scale 1 and no offset, so only a state entry
		// is pushed for ApplyPage to unwind.
		return this.BeginPage(new System.Windows.Rect(0, 0, 1, 1), new System.Windows.Rect(0, 0, 1, 1), LanvoDex.General.Render.Graphics.WPFGraphicsUnit.Point);
	}

	/// <summary>
	/// 以具有指定的缩放比例缩放和偏移来源和目标区域对画布进行变换。结果对象自动压入后退栈中。
	/// </summary>
	/// <param name="dstRect">目标绘制区。</param>
	/// <param name="srcRect">与源绘制区。</param>
	/// <param name="srcUnit">区域计量基准。</param>
	/// <returns>StateLink对象</returns>
	public StateLink BeginPage(System.Windows.Rect dstRect, System.Windows.Rect srcRect, LanvoDex.General.Render.Graphics.WPFGraphicsUnit srcUnit) {

		// Only Point units are accepted; any other unit throws before state is saved.
		if (srcUnit != LanvoDex.General.Render.Graphics.WPFGraphicsUnit.Point) {
			throw new System.ArgumentException("srcUnit", "srcUnit");
		}

		StateLink state = null;
		GraphicsStateTracker graphicsStack = null;
		System.Windows.Media.Matrix newMatrix;

		//记录当前变换栈
		state = new StateLink();
		// The current matrix is saved before the page mapping is recorded, so ApplyPage returns to
		// it. The clip is not saved here.
		graphicsStack = new GraphicsStateTracker(this, state);
		graphicsStack.CurrentMatrix = currentMatrix;
		StateTracker.PushState(graphicsStack);

		//获取放大缩小的矢量值。
		newMatrix = new System.Windows.Media.Matrix();
		// The scale is the ratio of destination to source size; a zero source width or height
		// gives an infinite factor.
		Double newXScale = dstRect.Width / srcRect.Width;
		Double newYScale = dstRect.Height / srcRect.Height;

		//重置
		newMatrix.TranslatePrepend(-srcRect.X, -srcRect.Y);
		newMatrix.ScalePrepend(newXScale, newYScale);
		// The destination offset is divided by the scale, because this translation is applied
		// before the scale and is multiplied back up by it.
		newMatrix.TranslatePrepend(dstRect.X / newXScale, dstRect.Y / newYScale);

		//执行按照以上三个步骤得到的变化。
		this.ApplyMatrix(newMatrix, LanvoDex.General.Render.Graphics.MatrixOrder.Prepend);

		//返回记录的变换栈
		return state;
	}

	/// <summary>
	/// 恢复变换。
	/// </summary>
	/// <param name="graphicsState"></param>
	public void ApplyPage(StateLink graphicsState) {
		// A null handle throws before the tracker is touched.
		if (graphicsState == null) {
			throw new System.ArgumentNullException("graphicsState");
		}

		// Unwinds the tracker to the entry BeginPage pushed and restores that entry's matrix; the
		// clip is left as it is.
		StateTracker.UnwindTo(graphicsState.owner);

		System.Windows.Media.Matrix matrix = graphicsState.owner.CurrentMatrix;
		currentMatrix = matrix;
	}

	/// <summary>
	/// 返回当前后退栈中的状态链数量。
	/// </summary>
	public Int32 StateCount {
		get {
			// The tracker depth, which grows with each CaptureState or BeginPage and shrinks as
			// they are unwound.
			return StateTracker.Depth;
		}
	}

	#endregion

	#region Text

	/// <summary>
	/// 在指定位置绘制文本
	/// </summary>
	public void DrawString(String text, WpfFont font, System.Windows.Media.Brush brush, System.Windows.Point point, LanvoDex.General.Render.Graphics.WPFStringFormat format) {
		// A zero-size rectangle anchors the text at the point; with zero height, the BaseLine
		// format is allowed.
		this.DrawString(text, font, brush, new System.Windows.Rect(point.X, point.Y, 0, 0), format);
	}

	/// <summary>
	/// 在指定位置按基线绘制文本
	/// </summary>
	public void DrawString(String text, WpfFont font, System.Windows.Media.Brush brush, Double x, Double y) {
		// BaseLineFormat puts the text's baseline at y, not its top.
		this.DrawString(text, font, brush, new System.Windows.Rect(x, y, 0, 0), StringFormatFactory.BaseLineFormat());
	}

	/// <summary>
	/// 在指定位置绘制文本
	/// </summary>
	public void DrawString(String text, WpfFont font, System.Windows.Media.Brush brush, Double x, Double y, LanvoDex.General.Render.Graphics.WPFStringFormat format) {
		// Same zero-size anchoring as the point overload, with the caller's format.
		this.DrawString(text, font, brush, new System.Windows.Rect(x, y, 0, 0), format);
	}

	/// <summary>
	/// 在指定矩形内按基线绘制文本
	/// </summary>
	public void DrawString(String text, WpfFont font, System.Windows.Media.Brush brush, System.Windows.Rect rect) {
		// Draws in the rectangle with BaseLineFormat; a rectangle with non-zero height then makes
		// the main overload throw.
		this.DrawString(text, font, brush, rect, StringFormatFactory.BaseLineFormat());
	}

	/// <summary>
	/// 绘制文本
	/// </summary>
	/// <param name="text"></param>
	/// <param name="font"></param>
	/// <param name="brush"></param>
	/// <param name="rect"></param>
	/// <param name="format"></param>
	public void DrawString(String text, WpfFont font, System.Windows.Media.Brush brush, System.Windows.Rect rect, LanvoDex.General.Render.Graphics.WPFStringFormat format) {
		Double x, y;
		Boolean underline, strikeout;
		System.Windows.Media.FormattedText formattedText;//绘制的文本
		Double lineSpaceHeight, fontHeight, fontLeading;
		Double xScale, yScale;
		LanvoDex.General.Render.Graphics.WPFStringAlignment Alignment;
		LanvoDex.General.Render.Graphics.WPFLineAlignment lineAlignment;

		// Text and font are required; a missing brush falls back to white instead of throwing.
		if (text == null) {
			throw new System.ArgumentNullException("text");
		}
		if (font == null) {
			throw new System.ArgumentNullException("font");
		}
		if (brush == null) {
			brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
		}
		// BaseLine alignment is only allowed for a zero-height rectangle, because then y is the
		// baseline. This check runs before the empty-text return, so it throws even for empty
		// text.
		if (format != null && format.LineAlignment == LanvoDex.General.Render.Graphics.WPFLineAlignment.BaseLine && rect.Height != 0) {
			throw new System.InvalidOperationException("format的行对齐属性不可以设置为BaseLine。");
		}

		// Empty text draws nothing once the arguments have passed validation.
		if (text.Length == 0) {
			return;
		}
		if (format == null) {
			format = StringFormatFactory.BaseLineFormat();
		}

		// Re-applies the font's own size before its metrics are read.
		font.SetSize(font.Size);
		x = rect.X;
		y = rect.Y;
		// fontHeight and fontLeading are the measured line height scaled by font.acbl and
		// font.glyphCapHeight, each relative to font.glyphDescent.
		lineSpaceHeight = font.MeasuredHeight;
		fontHeight = lineSpaceHeight * font.acbl / font.glyphDescent;
		fontLeading = lineSpaceHeight * font.glyphCapHeight / font.glyphDescent;
		// A zero glyphDescent makes the divisions above Infinity or NaN; Double division does not
		// throw, so both values are reset to 0 afterwards.
		if (font.glyphDescent == 0) {
			fontHeight = 0;
			fontLeading = 0;
		}

		// The style flags are tested bit by bit, so a font can carry both underline and strikeout.
		strikeout = (font.Style & LanvoDex.General.Render.Graphics.WPFFontStyle.Strikeout) != 0;
		underline = (font.Style & LanvoDex.General.Render.Graphics.WPFFontStyle.Underline) != 0;
		// The text is laid out once with the font's typeface, size and brush; its Baseline is used
		// for vertical placement below.
		formattedText = FontHelper.CreateFormattedText(text, font.typeface, font.Size, brush);
		Alignment = format.Alignment;
		//应用对齐方式
		switch (Alignment) {
		// Near keeps x at the rectangle's left edge.
		case LanvoDex.General.Render.Graphics.WPFStringAlignment.Near:
			formattedText.TextAlignment = System.Windows.TextAlignment.Left;
			break;
		case LanvoDex.General.Render.Graphics.WPFStringAlignment.Center:
			// Center moves x to the middle of the rectangle, and centre alignment centres the text
			// on that x. Example: rect x=10, width 100 gives x=60.
			x += (rect.Width) / 2;
			formattedText.TextAlignment = System.Windows.TextAlignment.Center;

			break;
		case LanvoDex.General.Render.Graphics.WPFStringAlignment.Far:
			// Far moves x to the right edge, and right alignment ends the text there. Example:
			// rect x=10, width 100 gives x=110.
			x += rect.Width;
			formattedText.TextAlignment = System.Windows.TextAlignment.Right;
			break;
		}
		lineAlignment = format.LineAlignment;
		// DrawText places the top of the text box at y, and Baseline is the distance from that top
		// to the baseline; each case below shifts y with that in mind.
		switch (lineAlignment) {
		case LanvoDex.General.Render.Graphics.WPFLineAlignment.Near:
			// Near moves the top down by fontHeight.
			y += fontHeight;
			break;
		case LanvoDex.General.Render.Graphics.WPFLineAlignment.Center:
			// Centers around the rectangle's middle, adjusted by a third of fontHeight. Example:
			// height 40, Baseline 12, fontHeight 9 moves y by -12 + 3 + 20 = 11.
			y = y + (-formattedText.Baseline + fontHeight / 3 + rect.Height / 2);
			break;
		case LanvoDex.General.Render.Graphics.WPFLineAlignment.Far:
			// Far places the text near the bottom of the rectangle, raised by the baseline and
			// fontLeading.
			y = y + (-formattedText.Baseline - fontLeading + rect.Height);
			break;
		case LanvoDex.General.Render.Graphics.WPFLineAlignment.BaseLine:
			// BaseLine puts the baseline exactly at the given y.
			y = y - formattedText.Baseline;
			break;
		}
		if (underline) {
			// Decorations are set on the formatted text before it is drawn.
			formattedText.SetTextDecorations(System.Windows.TextDecorations.Underline);
		}
		if (strikeout) {
			formattedText.SetTextDecorations(System.Windows.TextDecorations.Strikethrough);
		}

		//缩放
		xScale = System.Math.Sign(currentMatrix.M11);
		yScale = System.Math.Sign(currentMatrix.M22);
		if (xScale == 0 && yScale == 0) {
			xScale = System.Math.Sign(currentMatrix.M12);
			yScale = System.Math.Sign(currentMatrix.M21);
		}
		// A zero sign counts as 1, so an axis with no usable sign is never mirrored.
		if (xScale == 0) {
			xScale = 1;
		}
		if (yScale == 0) {
			yScale = 1;
		}
		// Text is mirrored only when both axes are negative, so a flip on both axes does not leave
		// the glyphs upside down. With a single negative axis nothing is pushed.
		Boolean flipped = xScale < 0 && yScale < 0;
		if (flipped) {
			// ScaleTransform(-1,-1) mirrors the coordinates, so (x,y) is read in the mirrored
			// space and the text lands at (-x,-y) in the outer coordinates.
			ActiveContext.PushTransform(new System.Windows.Media.ScaleTransform(xScale, yScale));
		}

		//都已就绪，绘制文本
		ActiveContext.DrawText(formattedText, new System.Windows.Point(x, y));

		if (flipped) {
			// Pops the mirror push right after drawing, so the context's push depth is the same as
			// before this call.
			ActiveContext.Pop();
		}
	}

	/// <summary>
	/// 测量文本大小
	/// </summary>
	public System.Windows.Size MeasureString(String text, WpfFont font, LanvoDex.General.Render.Graphics.WPFStringFormat format) {
		// Text, font and format must all be non-null, though format has no effect on the size.
		if (text == null) {
			throw new System.ArgumentNullException("text");
		}
		if (font == null) {
			throw new System.ArgumentNullException("font");
		}
		if (format == null) {
			throw new System.ArgumentNullException("format");
		}
		// Black is only needed to build the FormattedText. The width includes trailing spaces, so
		// "a " measures wider than "a".
		System.Windows.Media.FormattedText formattedText = FontHelper.CreateFormattedText(text, font.typeface, font.Size, System.Windows.Media.Brushes.Black);
		return new System.Windows.Size(formattedText.WidthIncludingTrailingWhitespace, formattedText.Height);
	}

	/// <summary>
	/// 按基线格式测量文本大小
	/// </summary>
	public System.Windows.Size MeasureString(String text, WpfFont font) {
		// Measures with the default BaseLine format.
		return this.MeasureString(text, font, StringFormatFactory.BaseLineFormat());
	}

	#endregion

	#region Image

	/// <summary>
	/// Draws the image at its natural size, with its top-left corner at the point.
	/// </summary>
	public void DrawImage(System.Windows.Media.Imaging.BitmapSource image, System.Windows.Point point) {
		this.DrawImage(image, (Double)point.X, (Double)point.Y);
	}
	/// <summary>
	/// Widens the integer position and draws the image at its natural size.
	/// </summary>
	public void DrawImage(System.Windows.Media.Imaging.BitmapSource image, Int32 x, Int32 y) {
		this.DrawImage(image, (Double)x, (Double)y);
	}

	/// <summary>
	/// 按图片原始尺寸绘制图片
	/// </summary>
	/// <param name="image"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public void DrawImage(System.Windows.Media.Imaging.BitmapSource image, Double x, Double y) {
		Double width, height;

		// A null image throws before anything is drawn.
		if (image == null) {
			throw new System.ArgumentNullException("image");
		}
		// BitmapSource Width and Height are in device-independent units (1/96 inch), derived from
		// pixel size and DPI. Example: 192 pixels at 192 DPI gives a width of 96.
		width = image.Width;
		height = image.Height;
		ActiveContext.DrawImage(image, new System.Windows.Rect(x, y, width, height));
	}

	/// <summary>
	/// 在指定矩形内绘制图片
	/// </summary>
	/// <param name="image"></param>
	/// <param name="rect"></param>
	public void DrawImage(System.Windows.Media.Imaging.BitmapSource image, System.Windows.Rect rect) {
		// Unpacks the rectangle into the coordinate overload.
		this.DrawImage(image, rect.X, rect.Y, rect.Width, rect.Height);
	}

	/// <summary>
	/// 在指定矩形内绘制图片
	/// </summary>
	/// <param name="image"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	public void DrawImage(System.Windows.Media.Imaging.BitmapSource image, Int32 x, Int32 y, Int32 width, Int32 height) {
		// Widens to Double; the overload checks the image.
		this.DrawImage(image, (Double)x, (Double)y, (Double)width, (Double)height);

	}

	/// <summary>
	/// 在指定矩形内绘制图片
	/// </summary>
	/// <param name="image"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	public void DrawImage(System.Windows.Media.Imaging.BitmapSource image, Double x, Double y, Double width, Double height) {
		// A null image throws before anything is drawn; a non-null image is stretched to fill the
		// given width and height.
		if (image == null) {
			throw new System.ArgumentNullException("image");
		}

		//图片数据自动缩放适应当前输出大小。

		ActiveContext.DrawImage(image, new System.Windows.Rect(x, y, width, height));
	}

	/// <summary>
	/// 在目标矩形内绘制图片
	/// </summary>
	/// <param name="image"></param>
	/// <param name="destRect"></param>
	/// <param name="srcRect"></param>
	/// <param name="srcUnit"></param>
	public void DrawImage(System.Windows.Media.Imaging.BitmapSource image, System.Windows.Rect destRect, System.Windows.Rect srcRect, LanvoDex.General.Render.Graphics.WPFGraphicsUnit srcUnit) {
		// A null image throws before anything is drawn.
		if (image == null) {
			throw new System.ArgumentNullException("image");
		}

		// The whole image is stretched into destRect; srcRect and srcUnit do not affect what is
		// drawn.
		ActiveContext.DrawImage(image, new System.Windows.Rect(destRect.X, destRect.Y, destRect.Width, destRect.Height));
	}


	#endregion

	#region Test

	/// <summary>
	/// 画一个叉叉
	/// </summary>
	public void DrawCrossMarker(System.Windows.Rect rect) {
		Double x = rect.X;
		Double y = rect.Y;
		Double w = rect.Width;
		Double h = rect.Height;
		// A red pen one unit wide draws the rectangle outline and both diagonals, marking the area
		// with an X.
		System.Windows.Media.Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 1);

		ActiveContext.DrawRectangle(null, pen, new System.Windows.Rect(x, y, w, h));
		ActiveContext.DrawLine(pen, new System.Windows.Point(x, y), new System.Windows.Point(x + w, y + h));
		ActiveContext.DrawLine(pen, new System.Windows.Point(x + w, y), new System.Windows.Point(x, y + h));
	}
	#endregion

	#region PdfPath

	/// <summary>
	/// 保存当前图形状态并记录待应用的矩阵
	/// </summary>
	/// <param name="matrix"></param>
	/// <returns></returns>
	internal LanvoDex.General.Render.Graphics.WPFGraphicsState BeginState(System.Windows.Media.Matrix matrix) {

		// The state is captured first, which also resets currentMatrix to the identity. The given
		// matrix is then only stored in pendingTransform, which ApplyState resets later.
		LanvoDex.General.Render.Graphics.WPFGraphicsState state = CaptureState();

		pendingTransform = matrix;

		return state;
	}

	#endregion


	/// <summary>
	/// A per-canvas handle returned by the Scope property; it keeps a reference to the canvas that
	/// created it.
	/// </summary>
	public class ScopeHandle {
		private PdfGraphicsCanvas owner;
		internal ScopeHandle(PdfGraphicsCanvas owner) {
			this.owner = owner;
		}
		public void ApplyWidth(double width) {
		}
	}
	/// <summary>
	/// Holds a reference to the canvas passed to its constructor.
	/// </summary>
	public class RenderFlags {
		private PdfGraphicsCanvas owner;
		internal RenderFlags(PdfGraphicsCanvas owner) {
			this.owner = owner;
		}
	}
}
