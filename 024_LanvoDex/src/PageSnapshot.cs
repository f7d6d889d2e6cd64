/*
 * Holds a page's size, index and rotation. An ElementVisitor can visit it, with the base traversal
 * wrapped between two visitor callbacks.
 */
using System.Drawing;
using LanvoDex;

internal class PageSnapshot : AnnotationStyle
{
	private SizeF size;

	private int index;

	private PdfPageRotateAngle rotationAngle;

	/// <summary>
	/// Constructing from width and height alone gives index 0.
	/// </summary>
	public PageSnapshot(float A_0, float A_1)
		: this(new SizeF(A_0, A_1), 0)
	{
	}

	public PageSnapshot(SizeF A_0, int A_1)
	{
		size = SizeF.Empty;
		size = A_0;
		index = A_1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SizeF Size()
	{
		return size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSize(SizeF A_0)
	{
		size = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float Width()
	{
		return size.Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float Height()
	{
		return size.Height;
	}

	/// <summary>
	/// Rounding is handed to UnitConverter.alek, while Width and Height stay unrounded floats.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int RoundedWidth()
	{
		return UnitConverter.alek(Width());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RoundedHeight()
	{
		return UnitConverter.alek(Height());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Index()
	{
		return index;
	}

	/// <summary>
	/// Neither constructor sets the rotation, so it starts at the enum's zero value.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public PdfPageRotateAngle RotationAngle()
	{
		return rotationAngle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRotationAngle(PdfPageRotateAngle A_0)
	{
		rotationAngle = A_0;
	}

	public override void Accept(ElementVisitor A_0)
	{
		// Order matters here: the first callback runs before base.ihm and the second runs after
		// it.
		A_0.__n9400f1b21cb527d7fa3d3eab(this);
		base.ihm(A_0);
		A_0.__nf5ca38f748a1d6eaf726b8a4(this);
	}
}
