/*
 * Texture brush that keeps raw image bytes together with a color array, a bounds rectangle and a
 * scale, each behind a plain getter and setter. Both constructors mark the brush as Texture, store
 * the bytes, give it a new TransformMatrix and set the wrap mode, which is Tile when none is
 * given.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PsTextureBrush : PsWrappedBrush
{
	private byte[] image;

	private ArgbColor[] colors;

	private RectangleF bounds = RectangleF.Empty;

	/// <summary>
	/// Stays float.MinValue until SetScale is called.
	/// </summary>
	private float scale = float.MinValue;

	public PsTextureBrush(byte[] A_0)
		: this(A_0, WrapMode.Tile)
	{
	}

	public PsTextureBrush(byte[] A_0, WrapMode A_1)
		: base(LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
	{
		SetImageData(A_0);
		SetTransform(new TransformMatrix());
		SetWrapMode(A_1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] GetImageData()
	{
		return image;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetImageData(byte[] A_0)
	{
		image = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetScale()
	{
		return scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetScale(float A_0)
	{
		scale = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArgbColor[] GetColors()
	{
		return colors;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColors(ArgbColor[] A_0)
	{
		colors = A_0;
	}

	/// <summary>
	/// Hides the static factory on PsBrush and returns bounds, which is RectangleF.Empty until
	/// SetBounds is called.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public new RectangleF CreateDefault()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBounds(RectangleF A_0)
	{
		bounds = A_0;
	}
}
