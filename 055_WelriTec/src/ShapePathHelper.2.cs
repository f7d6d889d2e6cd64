/*
 * Fills in default path segments for a shape's property set, and packs single segments to and from
 * an integer. ApplyPathAttributes builds segments from the path kind and the point count, or
 * copies the arc template's segments. It does this only when points exist and no segments are
 * stored yet.
 */
using System.Collections.Generic;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

internal class ShapePathHelper
{
	/// <summary>
	/// Top-three-bit values that mark an escape segment, whose type then takes the whole high byte.
	/// </summary>
	private const int msoPathEscape = 5;
	private const int msoPathClientEscape = 6;

	private ShapePathHelper() { }

	internal static void ApplyPathAttributes(sprὓ props)
	{
		EsShapePath shapePath = EsShapePath.LinesClosed;
		// Defaults to LinesClosed; the entry is removed once read, even if the method returns
		// early below.
		object shapePathValue = props.ᜁ(324);
		if (shapePathValue != null)
		{
			shapePath = (EsShapePath)shapePathValue;
			props.Remove(324);
		}

		PathPoint[] rgvxcxfs = (PathPoint[])props.ᜁ(325);
		if (rgvxcxfs == null || rgvxcxfs.Length == 0)
		{
			return;
		}

		spr᩶[] cgvs = (spr᩶[])props.ᜁ(326);
		if (cgvs != null && cgvs.Length > 0)
		{
			return;
		}

		ShapeType shapeType = (ShapeType)props.ᜁ(4155);
		if (shapeType == ShapeType.Arc)
		{
			cgvs = GetDefaultSegementInfoForArc();
		}
		else
		{
			switch (shapePath)
			{
				case EsShapePath.Lines:
					cgvs = GetDefaultSegementInfoForConnector(rgvxcxfs);
					break;

				case EsShapePath.LinesClosed:
					cgvs = new spr᩶[4];
					cgvs[0] = new spr᩶(PathType.MoveTo, 0);
					cgvs[1] = new spr᩶(PathType.LineTo, rgvxcxfs.Length - 1);
					cgvs[2] = new spr᩶(PathType.Close, 1);
					cgvs[3] = new spr᩶(PathType.End, 0);
					break;

				case EsShapePath.Curves:
					cgvs = new spr᩶[3];
					cgvs[0] = new spr᩶(PathType.MoveTo, 0);
					// One start point plus three per curve: 7 points give a count of 2.
					cgvs[1] = new spr᩶(PathType.CurveTo, (rgvxcxfs.Length - 1) / 3);
					cgvs[2] = new spr᩶(PathType.End, 0);
					break;

				case EsShapePath.CurvesClosed:
					cgvs = new spr᩶[4];
					cgvs[0] = new spr᩶(PathType.MoveTo, 0);
					cgvs[1] = new spr᩶(PathType.CurveTo, (rgvxcxfs.Length - 1) / 3);
					cgvs[2] = new spr᩶(PathType.Close, 1);
					cgvs[3] = new spr᩶(PathType.End, 0);
					break;

				default:
					cgvs = GetDefaultSegementInfoForConnector(rgvxcxfs);
					break;
			}
		}

		props.ᜁ(326, cgvs);
	}

	#region 构造当前形状的默认路径
	private static spr᩶[] GetDefaultSegementInfoForConnector(PathPoint[] rgvxcxfs)
	{
		spr᩶[] cgvs = new spr᩶[3];
		cgvs[0] = new spr᩶(PathType.MoveTo, 0);
		cgvs[1] = new spr᩶(PathType.LineTo, rgvxcxfs.Length - 1);
		cgvs[2] = new spr᩶(PathType.End, 0);
		return cgvs;
	}

	private static spr᩶[] GetDefaultSegementInfoForArc()
	{
		sprὓ byw = ShapeFactory.ᜀ(ShapeType.Arc);
		return (spr᩶[])byw.ᜁ(326);
	}
	#endregion
	/// <summary>
	/// Converts path segment info from signed integer to spr᩶.
	/// </summary>
	internal static spr᩶ DecodePathSegment(int infoAsInt)
	{
		// Ordinary segments hold the type in the top three bits and the count in the low 13 bits;
		// escapes use the high byte for the type and the low byte for the count. Example: 0xA00F
		// has top bits 5, so it decodes to type 0xA0, count 15.
		int pt = (infoAsInt & 0xE000) >> 13;
		switch (pt)
		{
			case msoPathEscape:
			case msoPathClientEscape:
				pt = (infoAsInt & 0xFF00) >> 8;
				return new spr᩶((PathType)pt, infoAsInt & 0xFF);

			default:
				return new spr᩶((PathType)pt, infoAsInt & 0x1FFF);
		}
	}

	/// <summary>
	/// Converts path segment info from spr᩶ to signed integer
	/// </summary>
	internal static int EncodePathSegment(spr᩶ info)
	{
		int retVal;
		// Types from 0xA0 up go into the high byte, as in the escape branch of DecodePathSegment;
		// smaller ones go into the top three bits.
		if ((int)info.ᜀ() >= 0xA0)
		{
			retVal = info.ᜅ();
			retVal |= (int)info.ᜀ() << 8;
		}
		else
		{
			retVal = info.ᜅ();
			retVal |= (int)info.ᜀ() << 13;
		}

		return retVal;
	}
}

internal class PaddingValues
{
	internal int LeftInset;
	internal int RightInset;
	internal int TopInset;
}
