/*
 * Holds the art indices for one page border type. Top and bottom keep one byte array for each of
 * three element positions, while left and right keep a single array each and ignore the position.
 */
using System;

internal class PageBorderArt
{
	private int index;
	private int basePoints;
	private int width;
	private int height;
	private byte[][] topArt;
	private byte[] rightArt;
	private byte[][] bottomArt;
	private byte[] leftArt;

	internal PageBorderArt(int type, int basePoints, int width, int height)
	{
		this.index = type;
		this.basePoints = basePoints;
		this.width = width;
		this.height = height;
		// Three slots, so the element position cast to int must be 0, 1 or 2 for top and bottom.
		this.topArt = new byte[3][];
		this.bottomArt = new byte[3][];
	}
	internal int Index
	{
		get
		{
			return index;
		}
	}
	internal float StartRatio
	{
		get
		{
			// Float division, so width 24 over basePoints 12 gives 2.0. A basePoints of zero
			// yields infinity, or NaN when width is also zero.
			return (float)width / basePoints;
		}
	}
	internal float EndRatio
	{
		get
		{
			return (float)height / basePoints;
		}
	}
	internal void SetArt(WelriTec.Fields.Shape.BorderType borderType, WelriTec.Fields.Shape.PageBorderArtElementPosition element, byte[] indices)
	{
		// Border types not listed here fall through without storing anything.
		switch (borderType)
		{
			case WelriTec.Fields.Shape.BorderType.Bottom:
				bottomArt[(int)element] = indices;
				break;
			case WelriTec.Fields.Shape.BorderType.Top:
				topArt[(int)element] = indices;
				break;
			case WelriTec.Fields.Shape.BorderType.Left:
				leftArt = indices;
				break;
			case WelriTec.Fields.Shape.BorderType.Right:
				rightArt = indices;
				break;
		}
	}
	internal byte[] GetArt(WelriTec.Fields.Shape.BorderType borderType, WelriTec.Fields.Shape.PageBorderArtElementPosition element)
	{
		switch (borderType)
		{
			case WelriTec.Fields.Shape.BorderType.Bottom:
				return bottomArt[(int)element];
			case WelriTec.Fields.Shape.BorderType.Left:
				return leftArt;
			case WelriTec.Fields.Shape.BorderType.Right:
				return rightArt;
			case WelriTec.Fields.Shape.BorderType.Top:
				return topArt[(int)element];
			default:
				// Slots that were never set return null, not this empty array.
				return new byte[0];
		}
	}
}
