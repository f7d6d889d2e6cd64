/*
 * Holds the settings and data for one chart series: a line format created from the preview, the
 * owning ChartSeries2, a scale, a chart kind, a step style, two flags and two item lists. Each
 * setting has a getter and setter pair that reads or writes its field directly. The item lists can
 * be replaced whole by their setters or appended to by the params add methods. AddPoint collects
 * Marker objects separately in the internal points list.
 */
using System;
using System.Drawing;

internal partial class ChartSeries4 : SeriesBase
{
	private ChartSeries2 series;

	private double scale;

	private ChartKind kind;

	private StepKind2 style;

	private bool visible;

	private System.Collections.IList primaryItems = new System.Collections.ArrayList();

	private System.Collections.IList secondaryItems = new System.Collections.ArrayList();

	private bool enabled = true;

	private LineFormat lineFormat;

	/// <summary>
	/// Markers appended by AddPoint in call order; nothing in this class removes them.
	/// </summary>
	internal System.Collections.IList points = new System.Collections.ArrayList();

	internal LineFormat GetLayer()
	{
		return this.lineFormat;
	}

	internal void AddPoint(PointF location, float width, float height)
	{
		Marker marker = new Marker(location, width, height);
		this.points.Add(marker);
	}

	/// <summary>
	/// Defaults are scale 0, a Line chart, Step style and both flags true.
	/// </summary>
	public ChartSeries4(PagePreview preview, ChartSeries2 series)
	{
		this.lineFormat = new LineFormat(preview, BrushStyle.SeriesLine);
		this.series = series;
		this.scale = 0.0;
		this.kind = ChartKind.Line;
		this.style = StepKind2.Step;
		this.visible = true;
	}

	/// <summary>
	/// Returns the same LineFormat instance as GetLayer, typed as a BorderWriter.
	/// </summary>
	public BorderWriter Border()
	{
		return this.lineFormat;
	}

	internal ChartSeries2 GetOptions()
	{
		return this.series;
	}

	public CellItem Owner()
	{
		return this.series;
	}

	public double Weight()
	{
		return this.scale;
	}

	public void SetScale(double value)
	{
		this.scale = value;
	}

	public ChartKind Kind()
	{
		return this.kind;
	}

	public void SetKind(ChartKind value)
	{
		this.kind = value;
	}

	public System.Collections.IList Items()
	{
		return this.primaryItems;
	}

	/// <summary>
	/// Stores the caller's list reference, so later AddPrimaryItems calls add to that same list,
	/// and a null list makes them throw.
	/// </summary>
	public void SetItems(System.Collections.IList items)
	{
		this.primaryItems = items;
	}

	public System.Collections.IList Values()
	{
		return this.secondaryItems;
	}

	public void SetValues(System.Collections.IList values)
	{
		this.secondaryItems = values;
	}

	public StepKind2 Bounds()
	{
		return this.style;
	}

	public void SetStyle(StepKind2 value)
	{
		this.style = value;
	}

	public bool IsEmpty()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	public bool IsLocked()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public void AddPrimaryItems(params object[] items)
	{
		foreach (object item in items)
		{
			this.primaryItems.Add(item);
		}
	}

	public void AddSecondaryItems(params object[] items)
	{
		foreach (object item in items)
		{
			this.secondaryItems.Add(item);
		}
	}

	/// <summary>
	/// Only Int32, Boolean and Double values convert; null and every other type, such as long,
	/// float or string, yield 0.0. For example, 5 gives 5.0, true gives 1.0 and "5" gives 0.0.
	/// </summary>
	internal double ConvertToDouble(object value)
	{
		switch (System.Type.GetTypeCode((value != null) ? value.GetType() : null))
		{
		case System.TypeCode.Int32:
			return System.Convert.ToInt32(value);
		case System.TypeCode.Boolean:
			return System.Convert.ToDouble(value);
		case System.TypeCode.Double:
			return System.Convert.ToDouble(value);
		}
		return 0.0;
	}
}
