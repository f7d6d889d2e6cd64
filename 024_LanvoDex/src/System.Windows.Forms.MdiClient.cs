/*
 * A path element with a settable location and highlight flag, plus a number and label fixed at
 * construction. Accept hands the marker to the visitor's method.
 */
using System.Drawing;

internal partial class PointMarker : PathElement
{
	public PointMarker(PointF location, int number, string label)
	{
		this.location = PointF.Empty;
		this.location = location;
		this.number = number;
		this.label = label;
	}

	public PointF Location
	{
		get { return location; }
		set { location = value; }
	}

	public int Number
	{
		get { return number; }
	}

	public string Label
	{
		get { return label; }
	}

	public bool Highlighted
	{
		get { return highlighted; }
		set { highlighted = value; }
	}

	public override void Accept(IElementVisitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}
}
