/*
 * Adds a transform matrix and a wrap mode on top of the brush type kept by PsBrush.
 */
using System.Drawing.Drawing2D;

internal abstract partial class PsWrappedBrush : PsBrush
{
	private TransformMatrix transform;

	/// <summary>
	/// Holds the WrapMode default value unless the second constructor or SetWrapMode sets it.
	/// </summary>
	private WrapMode wrapMode;

	protected PsWrappedBrush(LanvoDex.General.Paper.Drawing.PsBrushType A_0)
		: base(A_0)
	{
	}

	protected PsWrappedBrush(WrapMode A_0, LanvoDex.General.Paper.Drawing.PsBrushType A_1)
		: this(A_1)
	{
		SetWrapMode(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TransformMatrix GetTransform()
	{
		// Created on first read, so GetTransform never returns null, even after
		// SetTransform(null).
		if (transform == null)
		{
			transform = new TransformMatrix();
		}
		return transform;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTransform(TransformMatrix A_0)
	{
		transform = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public WrapMode GetWrapMode()
	{
		return wrapMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWrapMode(WrapMode A_0)
	{
		wrapMode = A_0;
	}
}
