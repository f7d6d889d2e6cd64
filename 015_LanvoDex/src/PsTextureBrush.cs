/*
 * Describes a texture brush built from raw image bytes, adding bounds, a threshold and a color
 * array to the transform and wrap mode of PsWrappedBrush. The constructors store the image, assign
 * a fresh TransformMatrix and set the wrap mode, with Tile as the default.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PsTextureBrush : PsWrappedBrush
{
	private byte[] imageBytes;

	/// <summary>
	/// Starts as RectangleF.Empty, with position and size all zero.
	/// </summary>
	private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

	/// <summary>
	/// -3.4028235E+38f equals float.MinValue and stays the value until SetThreshold replaces it.
	/// </summary>
	private float threshold = -3.4028235E+38f;

	/// <summary>
	/// Null until SetColors is called.
	/// </summary>
	private ArgbColor[] colors;

	public PsTextureBrush(byte[] image)
		: this(image, System.Drawing.Drawing2D.WrapMode.Tile)
	{
	}

	public PsTextureBrush(byte[] image, WrapMode mode)
		: base(LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
	{
		SetImageBytes(image);
		SetTransform(new TransformMatrix());
		SetWrapMode(mode);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] ImageBytes()
	{
		return imageBytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetImageBytes(byte[] value)
	{
		imageBytes = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float Threshold()
	{
		return threshold;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetThreshold(float value)
	{
		threshold = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArgbColor[] Colors()
	{
		return colors;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColors(ArgbColor[] value)
	{
		colors = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.RectangleF Bounds()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBounds(System.Drawing.RectangleF value)
	{
		bounds = value;
	}
}
