// Written from its callers (EmfGraphicsBase.AddArc/AddPie): the arc segment of a recorded path figure.
using System;
using System.Drawing;

// An arc of the ellipse inside the rectangle at Location with Size (page units), from StartAngle through SweepAngle
// (degrees, clockwise from the x axis, as GDI+ measures them).
internal class RecordedSegment : ChartPageData
{
	private PointF location;
	private SizeF size;
	private float startAngle;
	private float sweepAngle;

	public PointF GetLocation()
	{
		return location;
	}

	public void SetLocation(PointF value)
	{
		location = value;
	}

	public SizeF GetSize()
	{
		return size;
	}

	public void SetSize(SizeF value)
	{
		size = value;
	}

	public float GetStartAngle()
	{
		return startAngle;
	}

	public void SetStartAngle(float value)
	{
		startAngle = value;
	}

	public float GetSweepAngle()
	{
		return sweepAngle;
	}

	public void SetSweepAngle(float value)
	{
		sweepAngle = value;
	}

	// where the figure holding the arc starts: the arc's first point
	public PointF GetArcStart()
	{
		return GetStartPoint();
	}

	public PointF GetStartPoint()
	{
		return PointAt(startAngle);
	}

	public PointF GetEndPoint()
	{
		return PointAt(startAngle + sweepAngle);
	}

	// The point of the ellipse at the given angle (the angle of the ray from the centre, as GDI+ does for arcs).
	private PointF PointAt(float angle)
	{
		double a = size.Width / 2.0;
		double b = size.Height / 2.0;
		double cx = location.X + a;
		double cy = location.Y + b;
		if (a == 0.0 || b == 0.0)
		{
			return new PointF((float)cx, (float)cy);
		}
		double radians = angle * Math.PI / 180.0;
		double cos = Math.Cos(radians);
		double sin = Math.Sin(radians);
		double r = a * b / Math.Sqrt(b * b * cos * cos + a * a * sin * sin);
		return new PointF((float)(cx + r * cos), (float)(cy + r * sin));
	}
}

// What a ShapeStyle5 is and so how it is drawn (ShapeStyle5's paint switch): the drawing-object kinds the sheet reader
// maps to it (ImageRecordFactory.Map) and the drawing forms of its parts. Names from the callers; Group is 0 (the
// renderers test a parent's kind against 0 before taking the text inset, as the twin LayoutItem renderers do with
// their kind 0, the group case of its bounds switch); the other numbers are our own.
internal enum ShadowKind
{
	Group,
	None,
	Label,
	Button,
	GroupBox,
	Chart,
	Spinner,
	ScrollBar,
	Picture,
	CheckBox,
	OptionButton,
	DialogFrame,
	ListBox,
	Frame,
	ComboBox,
	Image,
	Embedded,
	Comment,
	TextBox,
	Connector,
	Basic,
	Rotated,
	Compound,
	RaisedFrame,
	RadioButton,
	Grid,
	FoldedTab,
	StreamImage,
	Arrow,
	AutoShape
}
