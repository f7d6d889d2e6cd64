/*
 * Holds the editing state of one drawing canvas: it builds a CanvasSurface over the given renderer
 * in Drawing orientation, keeps the host series, and stores scale, label mode, tool, enabled and
 * grid flags behind paired getter and setter methods. Items and layers are ArrayLists that
 * AddItems and AddLayers append to, and AddShape adds Marker objects to Shapes.
 */
using System;
using System.Collections;
using System.Drawing;

internal class DrawingSurface : CellSink
{
	private DataSeries2 host;

	private double scale;

	private LabelPosition3 mode;

	private LabelPosition tool;

	private bool enabled;

	private CanvasSurface canvas;

	private IList items = new ArrayList();

	private IList layers = new ArrayList();

	private bool showGrid = true;

	internal IList Shapes = new ArrayList();

	/// <summary>
	/// Defaults: scale 0.0, Center mode, Pointer tool, enabled; showGrid starts true from its field
	/// initializer.
	/// </summary>
	public DrawingSurface(PageRenderer2 renderer, DataSeries2 host)
	{
		this.canvas = new CanvasSurface(renderer, BarOrientation.Drawing);
		this.host = host;
		this.scale = 0.0;
		this.mode = LabelPosition3.Center;
		this.tool = LabelPosition.Pointer;
		this.enabled = true;
	}

	internal void AddShape(PointF location, float width, float height)
	{
		Marker marker = new Marker(location, width, height);
		this.Shapes.Add(marker);
	}

	internal CanvasSurface Canvas()
	{
			return this.canvas;
		}

	/// <summary>
	/// Returns the same CanvasSurface object as Canvas(), typed as CanvasView; HostView likewise
	/// exposes the host field as a FormulaCell.
	/// </summary>
	public CanvasView View
	{
		get
		{
			return this.canvas;
		}
	}

	internal DataSeries2 Host
	{
		get
		{
			return this.host;
		}
	}

	public FormulaCell HostView
	{
		get
		{
			return this.host;
		}
	}

	public double Scale()
	{
			return this.scale;
		}

	public void Scale(double value)
	{
			this.scale = value;
		}

	public LabelPosition3 Mode()
	{
			return this.mode;
		}

	public void Mode(LabelPosition3 value)
	{
			this.mode = value;
		}

	public IList Items()
	{
			return this.items;
		}

	/// <summary>
	/// Replaces the list reference, so later AddItems calls append to the new list instead of the
	/// old one.
	/// </summary>
	public void Items(IList value)
	{
			this.items = value;
		}

	public IList Layers
	{
		get
		{
			return this.layers;
		}
		set
		{
			this.layers = value;
		}
	}

	public LabelPosition Tool()
	{
			return this.tool;
		}

	public void Tool(LabelPosition value)
	{
			this.tool = value;
		}

	public bool Enabled()
	{
			return this.enabled;
		}

	public void Enabled(bool value)
	{
			this.enabled = value;
		}

	public bool ShowGrid()
	{
			return this.showGrid;
		}

	public void ShowGrid(bool value)
	{
			this.showGrid = value;
		}

	public void AddItems(params object[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			object item = values[i];
			this.items.Add(item);
		}
	}

	public void AddLayers(params object[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			object item = values[i];
			this.layers.Add(item);
		}
	}

	/// <summary>
	/// Only bool, double and int are converted, so true gives 1.0 and 5 gives 5.0; null maps to
	/// TypeCode.Empty and, like float or a numeric string, gives 0.0.
	/// </summary>
	internal double ConvertToDouble(object value)
	{
		switch (Type.GetTypeCode(value?.GetType()))
		{
		case TypeCode.Boolean:
		case TypeCode.Double:
		case TypeCode.Int32:
			return Convert.ToDouble(value);
		default:
			return 0.0;
		}
	}
}
