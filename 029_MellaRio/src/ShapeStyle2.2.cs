/*
 * Holds a fill object, two colours, fourteen double settings and two flags as private fields. Each
 * field is exposed through a get and set method pair that only reads or stores it, with no
 * validation and no side effects. Nothing in the class links one setting to another, so values can
 * be set in any order.
 */
using System.Drawing;

internal class ShapeStyle2
{
	/// <summary>
	/// Starts null, since the constructor sets nothing.
	/// </summary>
	private FillStyle2 fill;
	/// <summary>
	/// Both colours start as default(Color), which is Color.Empty, until set.
	/// </summary>
	private Color fillColor;
	private Color strokeColor;
	/// <summary>
	/// All fourteen double settings start at 0 and accept any value, including negative numbers and
	/// NaN, because no setter checks its input.
	/// </summary>
	private double scale;
	private double offsetX;
	private double weight;
	private double margin;
	private double spacing;
	private double tilt;
	private double depth;
	private double inset;
	private double gain;
	private double bias;
	/// <summary>
	/// This is a separate field from offsetX; setting one leaves the other unchanged.
	/// </summary>
	private double offset;
	private double factor;
	private double threshold;
	private double ratio;
	/// <summary>
	/// Starts false, so a new style reads as not visible until SetIsVisible(true) is called.
	/// </summary>
	private bool isVisible;
	private bool isLocked;

	internal FillStyle2 GetFill()
	{
		return fill;
	}

	/// <summary>
	/// Stores the given reference as is; null is accepted and is later returned by GetFill.
	/// </summary>
	internal void SetFill(FillStyle2 value)
	{
		fill = value;
	}

	internal Color GetFillColor()
	{
		return fillColor;
	}

	internal void SetFillColor(Color value)
	{
		fillColor = value;
	}

	internal Color GetStrokeColor()
	{
		return strokeColor;
	}

	internal void SetStrokeColor(Color value)
	{
		strokeColor = value;
	}

	internal double GetScale()
	{
		return scale;
	}

	internal void SetScale(double value)
	{
		scale = value;
	}

	internal double GetOffsetX()
	{
		return offsetX;
	}

	internal void SetOffsetX(double value)
	{
		offsetX = value;
	}

	internal double GetWeight()
	{
		return weight;
	}

	internal void SetWeight(double value)
	{
		weight = value;
	}

	internal double GetMargin()
	{
		return margin;
	}

	internal void SetMargin(double value)
	{
		margin = value;
	}

	internal double GetSpacing()
	{
		return spacing;
	}

	internal void SetSpacing(double value)
	{
		spacing = value;
	}

	internal double GetTilt()
	{
		return tilt;
	}

	internal void SetTilt(double value)
	{
		tilt = value;
	}

	internal double GetDepth()
	{
		return depth;
	}

	internal void SetDepth(double value)
	{
		depth = value;
	}

	internal double GetInset()
	{
		return inset;
	}

	internal void SetInset(double value)
	{
		inset = value;
	}

	internal double GetGain()
	{
		return gain;
	}

	internal void SetGain(double value)
	{
		gain = value;
	}

	internal double GetBias()
	{
		return bias;
	}

	internal void SetBias(double value)
	{
		bias = value;
	}

	internal double GetOffset()
	{
		return offset;
	}

	internal void SetOffset(double value)
	{
		offset = value;
	}

	internal double GetFactor()
	{
		return factor;
	}

	internal void SetFactor(double value)
	{
		factor = value;
	}

	internal double GetThreshold()
	{
		return threshold;
	}

	internal void SetThreshold(double value)
	{
		threshold = value;
	}

	internal double GetRatio()
	{
		return ratio;
	}

	internal void SetRatio(double value)
	{
		ratio = value;
	}

	internal bool GetIsVisible()
	{
		return isVisible;
	}

	internal void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	internal bool GetIsLocked()
	{
		return isLocked;
	}

	internal void SetIsLocked(bool value)
	{
		isLocked = value;
	}

	/// <summary>
	/// Leaves every field at its default; callers set the values they need afterwards.
	/// </summary>
	public ShapeStyle2()
	{
	}
}
