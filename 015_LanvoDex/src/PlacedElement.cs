/*
 * Records an element's bounds, a primary and a secondary coordinate, and a flag byte. IsAbsolute
 * picks which reading the getters use: the primary coordinate with the bounds' X and width, or the
 * secondary with Y and height. The low two flag bits hold one of four rotation codes, and bit
 * value 4 marks a flip.
 */
using System;
using System.Drawing;

 class PlacedElement
 {
	internal bool IsAbsolute;

	internal float PrimaryCoord;

	internal float SecondaryCoord;

	internal RectangleF Bounds;

	internal byte Flags;

	public static byte Rotation0;

	public static byte Rotation90;

	public static byte Rotation180;

	public static byte Rotation270;

	public static byte FlipFlag;


	/// <summary>
	/// Sets IsAbsolute and leaves SecondaryCoord at zero, so the coordinate getters read the
	/// primary value and the X side of the bounds.
	/// </summary>
	public PlacedElement(float primary, RectangleF bounds, byte flags)
	{
		Bounds = default(RectangleF);
		Bounds = bounds;
		SecondaryCoord = 0f;
		IsAbsolute = true;
		PrimaryCoord = primary;
		Flags = flags;
	}

	public PlacedElement(bool isAbsolute, float primary, float secondary, RectangleF bounds, byte flags)
	{
		Bounds = default(RectangleF);
		Bounds = bounds;
		PrimaryCoord = primary;
		SecondaryCoord = secondary;
		Flags = flags;
		IsAbsolute = isAbsolute;
	}

	/// <summary>
	/// For an absolute element with primary 100, bounds X 10 and width 30, this gives 100 - 10 - 30
	/// = 60.
	/// </summary>
	public float GetMirroredCoord()
	{
		if (IsAbsolute)
		{
			return PrimaryCoord - Bounds.X - Bounds.Width;
		}
		return SecondaryCoord - Bounds.Y - Bounds.Height;
	}

	public int GetFlags()
	{
		return Flags;
	}

	/// <summary>
	/// Only bits 0–1 are compared, so flags 5 (flip plus rotation code 1) still count as
	/// Rotation90.
	/// </summary>
	public bool HasRotation0()
	{
		return (Flags & 3) == Rotation0;
	}

	public bool HasRotation90()
	{
		return (Flags & 3) == Rotation90;
	}

	public bool HasRotation180()
	{
		return (Flags & 3) == Rotation180;
	}

	public bool HasRotation270()
	{
		return (Flags & 3) == Rotation270;
	}

	/// <summary>
	/// Tests bit value 4 alone, whatever the rotation bits hold.
	/// </summary>
	public bool IsFlipped()
	{
		return (Flags & 4) == FlipFlag;
	}

	public float GetAxisCoord()
	{
		if (IsAbsolute)
		{
			return PrimaryCoord;
		}
		return SecondaryCoord;
	}

	public float GetPrimary()
	{
		return PrimaryCoord;
	}

	public float GetSecondary()
	{
		return SecondaryCoord;
	}

	public RectangleF GetBounds()
	{
		return new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
	}

	public float GetOrigin()
	{
		if (IsAbsolute)
		{
			return Bounds.X;
		}
		return Bounds.Y;
	}

	/// <summary>
	/// Sets the rotation codes 0–3 and the flip bit 4 that the tests above compare against. These
	/// fields are public and writable, so the tests follow any later change to them.
	/// </summary>
	static PlacedElement()
	{
		Rotation0 = 0;
		Rotation90 = 1;
		Rotation180 = 2;
		Rotation270 = 3;
		FlipFlag = 4;
	}
}
