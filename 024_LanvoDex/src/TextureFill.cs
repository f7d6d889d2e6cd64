/*
 * Builds a texture brush for a page from an ordered list of fill layers, each of which becomes one
 * color stop. CreateBrush takes the page bounds, transformed only if a context was assigned, asks
 * the source for a brush, then attaches the stops from CreateStops. CreateStops sizes the array,
 * pads missing ends at 0 and 1, places the layer stops and, for a mirrored source, swaps their
 * colors, in that order. Layers, Source and Context are created on first read.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class TextureFill : Fill {
	private ArrayList layers;
	private IFillSource source;
	private FillContext context;
	private DmlTileFlipMode flipMode;
	private bool isEnabled;

	#region Properties
	/// <summary>
	/// 获取或设置图像件翻转的类型
	/// </summary>
	/// <value>图像件翻转的类型</value>
	public DmlTileFlipMode FlipMode
	{
		get { return flipMode; }
		set { flipMode = value; }
	}

	public bool IsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	/// <summary>
	/// 获取当前渐变光圈列表
	/// </summary>
	/// <value>当前渐变光圈列表</value>
	public ArrayList Layers
	{
		get
		{
			if (layers == null) {
				layers = new ArrayList();
			}
			return layers;
		}
		set { layers = value; }
	}

	public IFillSource Source
	{
		get
		{
			if (source == null) {
				source = new DefaultFillSource();
			}
			return source;
		}
		set { source = value; }
	}

	public FillContext Context
	{
		get
		{
			if (context == null) {
				context = new FillContext();
			}
			return context;
		}
		set { context = value; }
	}

	/// <summary>
	/// True when the first layer does not sit exactly at 0.0; false with no layers.
	/// </summary>
	private bool HasLeadingGap
	{
		get
		{
			if (FirstLayer != null) {
				return !(FirstLayer.GetPosition().GetValue() == 0.0);
			}
			return false;
		}
	}

	private bool HasTrailingGap
	{
		get
		{
			if (LastLayer != null) {
				return !(LastLayer.GetPosition().GetValue() == 1.0);
			}
			return false;
		}
	}

	/// <summary>
	/// 获取第一支光圈
	/// </summary>
	private FillLayer FirstLayer
	{
		get
		{
			if (Layers.Count == 0) {
				return null;
			}
			return (FillLayer)Layers[0];
		}
	}

	/// <summary>
	/// 获取最后一支光圈
	/// </summary>
	private FillLayer LastLayer
	{
		get
		{
			if (Layers.Count == 0) {
				return null;
			}
			return (FillLayer)Layers[Layers.Count - 1];
		}
	}
	#endregion

	public override PageResult CreateBrush(Page page)
	{
		RectangleF bounds = GetBrushBounds(page);
		TexturePaintBrush brush = Source.CreateBrush(bounds, page, IsEnabled);
		brush.SetStops(CreateStops(page));
		// The wrap mode is fixed here and does not read FlipMode.
		brush.SetWrapMode(WrapMode.TileFlipXY);
		return brush;
	}

	public override void Accept(Brush brush)
	{
		foreach (FillLayer layer in Layers) {
			// Forwards the brush to every layer's fill, in list order.
			layer.GetFill().Accept(brush);
		}
	}

	/// <summary>
	/// 返回此对象的副本
	/// </summary>
	public override Fill Clone()
	{
		TextureFill fill = new TextureFill();
		fill.IsEnabled = IsEnabled;
		fill.FlipMode = FlipMode;
		foreach (FillLayer layer in Layers) {
			fill.Layers.Add(layer.Clone());
		}
		// Reading Source and Context through their properties creates defaults if they were unset,
		// so the copy always gets both.
		fill.Source = Source.Clone();
		fill.Context = Context.Clone();
		return fill;
	}

	public override PaintColor GetKind(Page page)
	{
		return PaintColor.Empty;
	}

	/// <summary>
	/// 计算设置渐变区域大小的矩形
	/// </summary>
	private RectangleF GetBrushBounds(Page page)
	{
		// Checks the field rather than the property, so a context is not created just to transform
		// the bounds.
		if (context != null) {
			return Context.Transform(page.GetBounds());
		}
		return page.GetBounds();
	}

	/// <summary>
	/// 返回每个色标所在的相对坐标
	/// </summary>
	private ColorStop[] CreateStops(Page page)
	{
		if (Layers.Count == 0) {
			// With no layers the brush receives null stops.
			return null;
		}
		ColorStop[] stops = CreateStopArray();
		FillEndStops(stops, page);
		AssignStops(stops, page);
		ReverseStops(stops);
		return stops;
	}

	/// <summary>
	/// 基于类型化处理色标的左右互调
	/// </summary>
	/// <param name="stops">色标存储数组</param>
	private void ReverseStops(ColorStop[] stops)
	{
		if (!Source.IsMirrored()) {
			return;
		}
		// Only colors swap and positions stay, so the stops remain in ascending order. With 3
		// stops, i runs 0 and 1, and i = 1 swaps the middle stop with itself.
		for (int i = 0; i < stops.Length / 2f; i++) {
			PaintColor color = stops[i].GetColor();
			int opposite = stops.Length - 1 - i;
			stops[i] = new ColorStop(stops[opposite].GetColor(), stops[i].GetPosition());
			stops[opposite] = new ColorStop(color, stops[opposite].GetPosition());
		}
	}

	private ColorStop[] CreateStopArray()
	{
		int count = Layers.Count;
		// For layers at 0.2, 0.5 and 1.0 the count becomes 4: one stop is added at 0, and none at
		// the end.
		if (HasLeadingGap) {
			count++;
		}
		if (HasTrailingGap) {
			count++;
		}
		return new ColorStop[count];
	}

	/// <summary>
	/// 按照变换后的赋值给各色标的位置
	/// </summary>
	private void AssignStops(ColorStop[] stops, Page page)
	{
		// Moves past the padding stop at index 0, which FillEndStops must fill first.
		int offset = HasLeadingGap ? 1 : 0;
		for (int i = 0; i < Layers.Count; i++) {
			FillLayer layer = (FillLayer)Layers[i];
			stops[offset + i] = layer.CreateStop(page.GetTheme(), page.GetColorMap());
		}
	}

	/// <summary>
	/// 当线型渐变或两端的光圈未设置时按照两端点颜色填充
	/// </summary>
	private void FillEndStops(ColorStop[] stops, Page page)
	{
		if (HasLeadingGap) {
			// The padding stop at 0 takes the first layer's color, so the region before it is
			// flat.
			stops[0] = FirstLayer.CreateStop(0f, page.GetTheme(), page.GetColorMap());
		}
		if (HasTrailingGap) {
			stops[stops.Length - 1] = LastLayer.CreateStop(1f, page.GetTheme(), page.GetColorMap());
		}
	}

	public TextureFill()
	{
	}
}
