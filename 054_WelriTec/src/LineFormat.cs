// Written from its callers (src/ShapeObject.cs Line/IsLineVisible/LineWidth/LineColor, 055 DocumentShape GetLineFormat/IsStroked/
// GetStrokeWeight/GetStrokeColor): the shape's line (stroke) over the shape's drawing properties.
using System.Drawing;
using WelriTec.Fields.Shape;

internal class LineFormat
{
	private readonly ShapeBase shape;

	internal LineFormat(ShapeBase shape)
	{
		this.shape = shape;
	}

	// fLine, key 508.
	internal bool IsVisible()
	{
		return (bool)GetAttr(508);
	}

	internal void SetVisible(bool value)
	{
		SetAttr(508, value);
	}

	// lineWidth, key 459, kept in EMUs; callers use points.
	internal double GetWeight()
	{
		return UnitConverter.EmuToPoints((int)GetAttr(459));
	}

	internal void SetWeight(double value)
	{
		SetAttr(459, UnitConverter.PointsToEmu(value));
	}

	// lineColor, key 448.
	internal Color GetColor()
	{
		return (Color)GetAttr(448);
	}

	internal void SetColor(Color value)
	{
		SetAttr(448, value);
	}

	private object GetAttr(int key)
	{
		return shape.GetShapeAttr(key);
	}

	private void SetAttr(int key, object value)
	{
		shape.SetShapeAttr(key, value);
	}
}
