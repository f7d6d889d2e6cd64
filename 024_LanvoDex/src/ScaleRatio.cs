/*
 * Scales a size by the ratio of target to source dimensions, separately for width and height.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;

internal class ScaleRatio
{
	private readonly int _sourceWidth;

	private readonly int _targetWidth;

	private readonly int _sourceHeight;

	private readonly int _targetHeight;

	/// <summary>
	/// The parameter order puts heights before widths.
	/// </summary>
	public ScaleRatio(int sourceHeight, int targetHeight, int sourceWidth, int targetWidth)
	{
		_sourceHeight = sourceHeight;
		_targetHeight = targetHeight;
		_sourceWidth = sourceWidth;
		_targetWidth = targetWidth;
	}

	public int SourceHeight
	{
		get
		{
			return _sourceHeight;
		}
	}

	public int TargetHeight
	{
		get
		{
			return _targetHeight;
		}
	}

	public int SourceWidth
	{
		get
		{
			return _sourceWidth;
		}
	}

	public int TargetWidth
	{
		get
		{
			return _targetWidth;
		}
	}

	public SizeF Scale(SizeF size)
	{
		// Only zero source dimensions are rejected, and a zero target yields zero. Example: 100x50
		// with a source 200 wide and 100 high and a target of 100 by 100 gives 50x50.
		if (SourceHeight == 0 || SourceWidth == 0)
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 8));
		}
		return new SizeF(size.Width * TargetWidth / SourceWidth, size.Height * TargetHeight / SourceHeight);
	}
}
