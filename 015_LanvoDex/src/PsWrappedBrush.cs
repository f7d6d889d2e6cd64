/*
 * Adds a transform and a WrapMode to PsBrush. The wrap mode is set only by the second constructor
 * or by SetWrapMode.
 */
using System.Drawing.Drawing2D;

internal abstract class PsWrappedBrush : PsBrush
{
	private TransformMatrix transform;

	/// <summary>
	/// Without SetWrapMode this holds the enum's zero value, WrapMode.Tile.
	/// </summary>
	private WrapMode wrapMode;

	protected PsWrappedBrush(LanvoDex.General.Paper.Drawing.PsBrushType type)
		: base(type)
	{
	}

	protected PsWrappedBrush(WrapMode mode, LanvoDex.General.Paper.Drawing.PsBrushType type)
		: this(type)
	{
		SetWrapMode(mode);
	}

	/// <summary>
	/// Creates and stores a new TransformMatrix when TransformMatrix.ahbg(transform, null) is true.
	/// Later calls then return that same stored matrix.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public TransformMatrix Transform()
	{
		if (TransformMatrix.ahbg(transform, null))
		{
			transform = new TransformMatrix();
		}
		return transform;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTransform(TransformMatrix value)
	{
		transform = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public WrapMode WrapMode()
	{
		return wrapMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWrapMode(WrapMode value)
	{
		wrapMode = value;
	}
}
