/*
 * Stores a bounds rectangle, an anchor point, an orientation and a flag byte. The start, position
 * and trailing-gap readers use X when IsHorizontal is true and Y otherwise. The low two bits of
 * Flags select one of four modes, and bit value 4 is a separate flag. Both constructors copy the
 * given bounds into a new rectangle.
 */
using System;
using System.Drawing;

internal class TextBlock
{
	/// <summary>
	/// Distance from the far edge of the bounds to the anchor on the active axis. For example,
	/// horizontal, AnchorX 100, X 20 and width 50 give 100-20-50 = 30. The result is negative when
	/// the anchor lies before that edge.
	/// </summary>
	public float GetTrailingGap()
	{
		if (this.IsHorizontal)
		{
			return this.AnchorX - this.Bounds.X - this.Bounds.Width;
		}
		return this.AnchorY - this.Bounds.Y - this.Bounds.Height;
	}

	public int GetFlags()
	{
		return this.Flags;
	}

	public float GetStart()
	{
		if (this.IsHorizontal)
		{
			return this.Bounds.X;
		}
		return this.Bounds.Y;
	}

	/// <summary>
	/// Masking with 3 keeps only bits 0-1, so exactly one of the four mode tests is true. For
	/// example, flags 6 (binary 110) gives mode 2, center, and also sets the extended bit.
	/// </summary>
	public bool IsModeDefault()
	{
		return (this.Flags & 3) == TextBlock.ModeDefault;
	}

	public bool IsModeLeft()
	{
		return (this.Flags & 3) == TextBlock.ModeLeft;
	}

	public bool IsModeCenter()
	{
		return (this.Flags & 3) == TextBlock.ModeCenter;
	}

	public bool IsModeRight()
	{
		return (this.Flags & 3) == TextBlock.ModeRight;
	}

	public bool HasExtendedFlag()
	{
		return (this.Flags & 4) == TextBlock.FlagExtended;
	}

	public float GetPosition()
	{
		if (!this.IsHorizontal)
		{
			return this.AnchorY;
		}
		return this.AnchorX;
	}

	public float GetAnchorX()
	{
		return this.AnchorX;
	}

	public float GetAnchorY()
	{
		return this.AnchorY;
	}

	public RectangleF GetBounds()
	{
		return new RectangleF(this.Bounds.X, this.Bounds.Y, this.Bounds.Width, this.Bounds.Height);
	}

	/// <summary>
	/// This form always makes a horizontal block, with AnchorY fixed at 0.
	/// </summary>
	public TextBlock(float position, RectangleF bounds, byte flags)
	{
		this.Bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		this.AnchorY = 0f;
		this.IsHorizontal = true;
		this.AnchorX = position;
		this.Flags = flags;
	}

	public TextBlock(bool isHorizontal, float anchorX, float anchorY, RectangleF bounds, byte flags)
	{
		this.Bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		this.AnchorX = anchorX;
		this.AnchorY = anchorY;
		this.Flags = flags;
		this.IsHorizontal = isHorizontal;
	}

	static TextBlock()
	{
		// Values 0 to 3 cover every result of the two-bit mask, and 4 is the bit that
		// HasExtendedFlag tests.
		TextBlock.ModeDefault = 0;
		TextBlock.ModeLeft = 1;
		TextBlock.ModeCenter = 2;
		TextBlock.ModeRight = 3;
		TextBlock.FlagExtended = 4;
	}

	internal bool IsHorizontal;

	internal float AnchorX;

	internal float AnchorY;

	internal RectangleF Bounds;

	internal byte Flags;

	public static byte ModeDefault;

	public static byte ModeLeft;

	public static byte ModeCenter;

	public static byte ModeRight;

	public static byte FlagExtended;
}
