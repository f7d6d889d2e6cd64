/*
 * Stores how a picture fill is shown: scale, format and border, shadow and transparency flags,
 * each read and written through getter and setter methods.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class PictureOptions
{
	private double scale;

	private bool isBordered;

	private bool isShadowed;

	private bool isTransparent;

	private PictureFormat format;

	internal bool IsBordered()
	{
		return isBordered;
	}

	internal void IsBordered(bool value)
	{
		isBordered = value;
	}

	internal bool IsShadowed()
	{
		return isShadowed;
	}

	internal void IsShadowed(bool value)
	{
		isShadowed = value;
	}

	internal bool IsTransparent()
	{
		return isTransparent;
	}

	internal void IsTransparent(bool value)
	{
		isTransparent = value;
	}

	internal PictureFormat Format()
	{
		return format;
	}

	internal void Format(PictureFormat value)
	{
		format = value;
	}

	internal double Scale()
	{
		return scale;
	}

	/// <summary>
	/// Zero and negative scales are ignored, so the scale stays 0 until a positive value such as
	/// 0.5 is set.
	/// </summary>
	internal void Scale(double value)
	{
		if (value > 0d)
		{
			scale = value;
		}
	}

	public PictureOptions()
	{
	}
}
