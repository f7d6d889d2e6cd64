/*
 * Holds a size and an integer rotation and gives float and integer forms of the width and height.
 * Accept places the base class's emu traversal between two visitor calls on this object.
 */
using System.Drawing;

internal partial class SizedElement : SizedBase
{
	/// <summary>
	/// Rotation defaults to 0.
	/// </summary>
	public SizedElement(float width, float height)
		: this(new SizeF(width, height), 0)
	{
	}

	public SizedElement(SizeF size, int rotation)
	{
		pzk = SizeF.Empty;
		pzk = size;
		pzj = rotation;
	}

	public SizeF Size()
	{
		return pzk;
	}

	public void SetSize(SizeF size)
	{
		pzk = size;
	}

	public float Width()
	{
		return pzk.Width;
	}

	public float Height()
	{
		return pzk.Height;
	}

	public int PixelWidth()
	{
		return FloatRounder.qnw(Width());
	}

	public int PixelHeight()
	{
		return FloatRounder.qnw(Height());
	}

	public int Rotation()
	{
		return pzj;
	}

	public override void Accept(IVisitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
		base.emu(visitor);
		visitor.__nf5ca38f748a1d6eaf726b8a4(this);
	}
}
