using System;

/// <summary>
/// This class represents a color defined by its red, green and blue
/// components, each referencing a value that is scaled to the 0-255 range
/// when the color is rendered.
/// </summary>
internal partial class RgbColorNode : ActionNode
{

	/// <summary>
	/// Red component reference.
	/// </summary>
	public ColorComponent Red
	{
		get
		{
			return redChannel;
		}
		set
		{
			redChannel = value;
		}
	}

	/// <summary>
	/// Green component reference.
	/// </summary>
	public ColorComponent Green
	{
		get
		{
			return greenChannel;
		}
		set
		{
			greenChannel = value;
		}
	}

	/// <summary>
	/// Blue component reference.
	/// </summary>
	public ColorComponent Blue
	{
		get
		{
			return blueChannel;
		}
		set
		{
			blueChannel = value;
		}
	}

	/// <summary>
	/// Transforms the color components to an RGB color.
	/// </summary>
	/// <param name="context">Parent context.</param>
	/// <returns>Transformed color RGB.</returns>
	protected override ColorValue2 Render(ParentContext context)
	{
		// Components are scaled from 0-1 to 0-255, for example 1.0 gives 255 and 0.5 gives 127.5
		// before rounding. Nothing here clamps the result, so values outside 0-1 give channels
		// outside 0-255.
		int red = MathUtil.Round(this.Red.Value * 255d);
		int green = MathUtil.Round(this.Green.Value * 255d);
		int blue = MathUtil.Round(this.Blue.Value * 255d);
		return new ColorValue2(red, green, blue);
	}

	/// <summary>
	/// Makes a copy of this class.
	/// </summary>
	/// <returns>Clone object.</returns>
	public override CellRow Clone()
	{
		RgbColorNode clone = new RgbColorNode();
		clone.Red = this.Red;
		clone.Green = this.Green;
		clone.Blue = this.Blue;
		this.CopyTo(clone);
		return clone;
	}

	/// <summary>
	/// Creates a new <code>RgbColorNode</code> instance with default values.
	/// </summary>
	public RgbColorNode()
	{
		// All components start at zero, so a new node renders as black (0, 0, 0).
		blueChannel = new ColorComponent(0d);
		greenChannel = new ColorComponent(0d);
		redChannel = new ColorComponent(0d);
	}
}
