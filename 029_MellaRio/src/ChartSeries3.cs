/*
 * Holds one chart series: label items and values as untyped lists, an ElementStyle built on the
 * view, the parent group, a weight, a chart kind, a step layout, two flags, and the layout boxes
 * that AddPoint collects. Most members are plain get and set pairs. IsEmpty returns the enabled
 * flag, IsLocked returns showLabels, Bounds returns the step layout, and SetPosition sets the
 * chart kind.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

internal partial class ChartSeries3 : SeriesBase
{
	private ElementStyle style;

	private ChartSeriesGroup parent;

	private double scale;

	private ChartKind kind;

	private IList items;

	private IList values;

	private bool showLabels;

	/// <summary>
	/// Gets one LayoutBox per AddPoint call, in call order.
	/// </summary>
	internal IList points;

	private StepKind2 layout;

	private bool enabled;

	/// <summary>
	/// New series are enabled, show labels, draw as Line with Normal layout, and have a weight of
	/// 0.
	/// </summary>
	public ChartSeries3(ChartView view, ChartSeriesGroup parent)
	{
		this.items = new ArrayList();
		this.values = new ArrayList();
		this.showLabels = true;
		this.points = new ArrayList();
		this.style = new ElementStyle(view);
		this.parent = parent;
		this.scale = 0.0;
		this.kind = ChartKind.Line;
		this.layout = StepKind2.Normal;
		this.enabled = true;
	}

	internal ElementStyle GetStyle()
	{
		return this.style;
	}

	/// <summary>
	/// This is the same object that GetStyle returns, typed as BorderWriter.
	/// </summary>
	public BorderWriter Format()
	{
		return this.style;
	}

	internal ChartSeriesGroup GetParent()
	{
		return this.parent;
	}

	// SeriesBase's name for the format.
	BorderWriter SeriesBase.Border()
	{
		return this.Format();
	}

	public CellItem Owner()
	{
		return this.parent;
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

	public void SetPosition(ChartKind value)
	{
		this.kind = value;
	}

	public IList Items()
	{
		return this.items;
	}

	/// <summary>
	/// The list passed in replaces the current one, and later AddLabels calls append into it. A
	/// null list makes AddLabels throw.
	/// </summary>
	public void SetItems(IList value)
	{
		this.items = value;
	}

	public IList Values()
	{
		return this.values;
	}

	public void SetValues(IList value)
	{
		this.values = value;
	}

	public StepKind2 Bounds()
	{
		return this.layout;
	}

	public void SetLayout(StepKind2 value)
	{
		this.layout = value;
	}

	public bool IsEmpty()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public bool IsLocked()
	{
		return this.showLabels;
	}

	public void SetShowLabels(bool value)
	{
		this.showLabels = value;
	}

	/// <summary>
	/// Appends each argument in order. A call with no arguments changes nothing.
	/// </summary>
	public void AddLabels(params object[] labels)
	{
		foreach (object obj in labels)
		{
			this.items.Add(obj);
		}
	}

	public void AddValues(params object[] newValues)
	{
		foreach (object obj in newValues)
		{
			this.values.Add(obj);
		}
	}

	internal void AddPoint(PointF location, float width, float height)
	{
		LayoutBox box = new LayoutBox(location, width, height);
		this.points.Add(box);
	}

	/// <summary>
	/// Only double, int and bool values convert, with true giving 1.0. Null and every other type,
	/// such as the string "3.5" or a float, give 0.0.
	/// </summary>
	internal double ToDouble(object value)
	{
		if (value == null)
		{
			return 0.0;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Double || typeCode == TypeCode.Int32 || typeCode == TypeCode.Boolean)
		{
			return Convert.ToDouble(value);
		}
		return 0.0;
	}
}
