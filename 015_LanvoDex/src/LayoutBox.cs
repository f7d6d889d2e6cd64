/*
 * Describes a box placed along one axis, with two extents, a bounding rectangle and a flag byte.
 * When IsHorizontal is set, GetRemainingSpace, GetOffset and GetOrigin use PrimaryExtent and the X
 * axis; otherwise they use SecondaryExtent and the Y axis.
 */
using System;
using System.Drawing;

internal class LayoutBox
{
	internal bool IsHorizontal;
	internal float PrimaryExtent;
	internal float SecondaryExtent;
	internal RectangleF Bounds;
	internal byte Flags;

    public static byte KindNone = 0;
    public static byte KindOne = 1;
    public static byte KindTwo = 2;
    public static byte KindThree = 3;
    public static byte ExtraFlagBit = 4;

	public LayoutBox(float primaryExtent, RectangleF bounds, byte flags)
	{
		Bounds = default(System.Drawing.RectangleF);
		Bounds = bounds;
		SecondaryExtent = 0f;
		// This constructor always makes a horizontal box with SecondaryExtent 0.
		IsHorizontal = true;
		PrimaryExtent = primaryExtent;
		Flags = flags;
	}

	public LayoutBox(bool isHorizontal, float primaryExtent, float secondaryExtent, RectangleF bounds, byte flags)
	{
		Bounds = default(System.Drawing.RectangleF);
		Bounds = bounds;
		PrimaryExtent = primaryExtent;
		SecondaryExtent = secondaryExtent;
		Flags = flags;
		IsHorizontal = isHorizontal;
	}

	public float GetRemainingSpace()
	{
		if (IsHorizontal)
		{
			// Space left past the box's far edge: PrimaryExtent 100, X 10 and Width 30 give 60,
			// and the result goes negative once the box runs past the extent.
			return PrimaryExtent - Bounds.X - Bounds.Width;
		}
		return SecondaryExtent - Bounds.Y - Bounds.Height;
	}

	public int GetFlags()
	{
		return Flags;
	}

	public bool IsKindNone()
	{
		// The two low bits hold a kind from 0 to 3, checked against the static Kind fields; Flags
		// 6 gives kind 2 with bit 4 also set.
		return (Flags & 0x03) == KindNone;
	}

	public bool IsKindOne()
	{
		return (Flags & 0x03) == KindOne;
	}

	public bool IsKindTwo()
	{
		return (Flags & 0x03) == KindTwo;
	}

	public bool IsKindThree()
	{
		return (Flags & 0x03) == KindThree;
	}

	public bool HasExtraFlag()
	{
		// Bit 4 is tested apart from the kind bits, so it can go with any kind.
		return (Flags & 0x04) == ExtraFlagBit;
	}

	public float GetOffset()
	{
		if (IsHorizontal)
		{
			return PrimaryExtent;
		}
		return SecondaryExtent;
	}

	public float GetPrimaryExtent()
	{
		return PrimaryExtent;
	}

	public float GetSecondaryExtent()
	{
		return SecondaryExtent;
	}

	public RectangleF GetBounds()
	{
		return new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
	}

	public float GetOrigin()
	{
		if (IsHorizontal)
		{
			return Bounds.X;
		}
		return Bounds.Y;
	}
}
