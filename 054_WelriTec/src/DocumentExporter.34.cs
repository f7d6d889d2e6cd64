/*
 * Writes a floating picture's layout through writer, in a fixed order: wrap distances and layering
 * flags, horizontal and vertical placement, scaled size, effect extents, stored DocX property
 * streams, the wrap style with an optional polygon, picture properties and relative size.
 * WriteFloatingAnchor drives the whole sequence and calls WriteDocxProperties and
 * WriteRelativeSize at set points, so the output order follows the statement order. Lengths are
 * multiplied by 12700. Every key string comes from BookmarkStart.b with 12 as its second argument,
 * or 15 in WriteRelativeSize, and namespaceMap is indexed with the same calls.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Reads only from picture and writes straight to writer, so each block is emitted as soon as
	/// its values are computed.
	/// </summary>
	private void WriteFloatingAnchor(DocPicture picture)
	{
		writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		// The wrap distances are scaled but not rounded, so a fractional input keeps a fraction:
		// 1.5 gives 19050, while 0.3 gives 3810 plus whatever float error the product carries.
		float distanceTop = picture.WrapDistanceTop * 12700f;
		writer.ᜂ(BookmarkStart.b("", 12), distanceTop.ToString());
		float distanceBottom = picture.WrapDistanceBottom * 12700f;
		writer.ᜂ(BookmarkStart.b("", 12), distanceBottom.ToString());
		float distanceLeft = picture.WrapDistanceLeft * 12700f;
		writer.ᜂ(BookmarkStart.b("", 12), distanceLeft.ToString());
		float distanceRight = picture.WrapDistanceRight * 12700f;
		writer.ᜂ(BookmarkStart.b("", 12), distanceRight.ToString());
		writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.ᜂ(BookmarkStart.b("", 12), FormatUnsignedLong(picture.OrderIndex));

		string behindText;
		// The second value is chosen when IsUnderText is set or when OrderIndex is negative, even
		// if IsUnderText is false.
		if (picture.IsUnderText || picture.OrderIndex < 0L)
		{
			behindText = BookmarkStart.b("", 12);
		}
		else
		{
			behindText = BookmarkStart.b("", 12);
		}
		writer.ᜂ(BookmarkStart.b("", 12), behindText);
		writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));

		if (picture.LayoutInCell)
		{
			writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		}
		else
		{
			writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		}

		if (picture.AllowOverlap)
		{
			writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		}
		else
		{
			writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		}

		writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.ᜂ(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		writer.ᜁ();

		writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		writer.ᜂ(BookmarkStart.b("", 12), HorizontalRelationName(picture.HorizontalOrigin));
		// A set alignment takes precedence, and HorizontalPosition is then ignored entirely.
		if (picture.HorizontalAlignment != ShapeHorizontalAlignment.None)
		{
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			string alignment = HorizontalAlignmentValue(picture.HorizontalAlignment);
			writer.ᜂ(alignment);
			writer.ᜁ();
		}
		else
		{
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			// The offset is rounded to the nearest integer: a position of 0.5 gives 6350.
			int offset = (int)Math.Round(picture.HorizontalPosition * 12700f);
			writer.ᜂ(offset.ToString());
			writer.ᜁ();
		}
		writer.ᜁ();

		writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		writer.ᜂ(BookmarkStart.b("", 12), VerticalRelativeValue(picture.VerticalOrigin));
		// Follows the same rule as the horizontal block: an alignment other than None replaces
		// VerticalPosition.
		if (picture.VerticalAlignment != ShapeVerticalAlignment.None)
		{
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			string alignment = VerticalAlignmentValue(picture.VerticalAlignment);
			writer.ᜂ(alignment);
			writer.ᜁ();
		}
		else
		{
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			int offset = (int)Math.Round(picture.VerticalPosition * 12700f);
			writer.ᜂ(offset.ToString());
			writer.ᜁ();
		}
		writer.ᜁ();

		writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		// The scale is treated as a percentage: Width 50 with WidthScale 200 gives 50 × 200 / 100
		// = 100, then 1,270,000.
		int width = (int)Math.Round(picture.Width * picture.WidthScale / 100f * 12700f);
		writer.ᜂ(BookmarkStart.b("", 12), width.ToString());
		int height = (int)Math.Round(picture.Height * picture.HeightScale / 100f * 12700f);
		writer.ᜂ(BookmarkStart.b("", 12), height.ToString());
		writer.ᜁ();

		writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		// The four extents use the same rounding as the positions, for example 0.25 gives 3175.
		int extentLeft = (int)Math.Round(picture.EffectExtentLeft * 12700f);
		writer.ᜂ(BookmarkStart.b("", 12), extentLeft.ToString());
		int extentTop = (int)Math.Round(picture.EffectExtentTop * 12700f);
		writer.ᜂ(BookmarkStart.b("", 12), extentTop.ToString());
		int extentRight = (int)Math.Round(picture.EffectExtentRight * 12700f);
		writer.ᜂ(BookmarkStart.b("", 12), extentRight.ToString());
		int extentBottom = (int)Math.Round(picture.EffectExtentBottom * 12700f);
		writer.ᜂ(BookmarkStart.b("", 12), extentBottom.ToString());
		writer.ᜁ();

		// Any stored property streams are written here, after the extents and before the wrap
		// style.
		WriteDocxProperties(picture);

		TextWrappingStyle textWrappingStyle = picture.TextWrappingStyle;
		switch (textWrappingStyle)
		{
		case TextWrappingStyle.TopAndBottom:
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.ᜁ();
			break;
		case TextWrappingStyle.Square:
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.ᜂ(BookmarkStart.b("", 12), ConvertTextWrappingSide(picture.TextWrappingType));
			writer.ᜁ();
			break;
		case TextWrappingStyle.Tight:
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.ᜂ(BookmarkStart.b("", 12), ConvertTextWrappingSide(picture.TextWrappingType));
			// The polygon is passed on only when it is non-null and has at least one point, so an
			// empty array writes nothing extra.
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				ᜀ(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			writer.ᜁ();
			break;
		case TextWrappingStyle.Through:
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.ᜂ(BookmarkStart.b("", 12), ConvertTextWrappingSide(picture.TextWrappingType));
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				ᜀ(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			writer.ᜁ();
			break;
		case TextWrappingStyle.InFrontOfText:
		// InFrontOfText and any style not listed above share this branch.
		default:
			writer.ᜃ(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.ᜁ();
			break;
		}

		WritePictureProperties(picture);
		WriteRelativeSize(picture);
		writer.ᜁ();
	}

	private void WriteDocxProperties(DocPicture picture)
	{
		// An empty collection writes nothing. Otherwise the streams are passed to WriteBinaryPart
		// one at a time, in collection order.
		if (picture.DocxProps.Count > 0)
		{
			foreach (Stream stream in picture.DocxProps)
			{
				WriteBinaryPart(stream);
			}
		}
	}

	private void WriteRelativeSize(DocPicture picture)
	{
		// Here the key strings use 15 instead of the 12 used in WriteFloatingAnchor.
		int num = 15;
		// A width percent of zero or less skips this block entirely.
		if (picture.WidthPercent > 0f)
		{
			writer.ᜃ(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
			writer.ᜂ(BookmarkStart.b("", num), HorizontalOriginName(picture.RelationWidth));
			writer.ᜃ(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
			string value;
			// The value is not rounded: 50 gives 50000, and 12.3456 gives a fractional string near
			// 12345.6.
			value = (picture.WidthPercent * 1000f).ToString();
			writer.ᜂ(value);
			writer.ᜁ();
			writer.ᜁ();
		}
		// The height is handled independently of the width, so either block, both or neither may
		// be written.
		if (picture.HeightPercent > 0f)
		{
			writer.ᜃ(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
			writer.ᜂ(BookmarkStart.b("", num), VerticalOriginValue(picture.RelationHeight));
			writer.ᜃ(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
			string value;
			value = (picture.HeightPercent * 1000f).ToString();
			writer.ᜂ(value);
			writer.ᜁ();
			writer.ᜁ();
		}
	}
}
