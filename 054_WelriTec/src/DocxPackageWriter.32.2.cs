/*
 * Serializes a floating picture's anchored layout into the package XML through writer, taking
 * every element and attribute name from BookmarkStart.b and namespace URIs from namespaceMap.
 * WritePicture3 opens one outer element and fills it in a fixed order: wrap distances and flags,
 * horizontal and vertical position, extent, effect extent, custom property streams, wrapping
 * element, the picture body via WritePicture, then relative size via WriteRelativeSize, before
 * closing it. Each aexu call is paired with a later aexs, so children nest inside the element most
 * recently opened. Lengths are multiplied by 12700 and rounded to integers before being written as
 * attributes.
 */
using System;
using System.IO;
using System.Web;
using System.Security;
using System.Windows;
using System.Drawing.Imaging;
using WelriTec.Fields;
using WelriTec;
using WelriTec.Documents;
using Spire.License;

internal partial class DocxPackageWriter : IDisposable
{
	private void WritePicture3(DocPicture picture)
	{
		TextWrappingStyle wrappingStyle;
		// Every name lookup in this method goes through BookmarkStart.b with this same key.
		int stringKey = 12;
		// This outer element stays open until the final aexs, so everything WritePicture and
		// WriteRelativeSize write lands inside it.
		writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
		// Example: a WrapDistanceTop of 1.5 becomes Math.Round(19050.0), which is written as
		// "19050".
		int distanceTop = (int)Math.Round((double)(picture.WrapDistanceTop * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), distanceTop.ToString());
		int distanceBottom = (int)Math.Round((double)(picture.WrapDistanceBottom * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), distanceBottom.ToString());
		int distanceLeft = (int)Math.Round((double)(picture.WrapDistanceLeft * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), distanceLeft.ToString());
		int distanceRight = (int)Math.Round((double)(picture.WrapDistanceRight * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), distanceRight.ToString());
		writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		writer.aext(BookmarkStart.b("", stringKey), FormatUInt32(picture.OrderIndex));
		string behindDocument;
		if (picture.IsUnderText || picture.OrderIndex < 0)
		{
			behindDocument = BookmarkStart.b("", stringKey);
		}
		else
		{
			behindDocument = BookmarkStart.b("", stringKey);
		}
		writer.aext(BookmarkStart.b("", stringKey), behindDocument);
		writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		if (picture.LayoutInCell)
		{
			writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		else
		{
			writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		if (picture.AllowOverlap)
		{
			writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		else
		{
			writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		// The first child element, opened here, closes at the following aexs and carries only
		// constant attributes.
		writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
		writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		writer.aexs();
		writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
		writer.aext(BookmarkStart.b("", stringKey), HorizontalOriginAlias(picture.HorizontalOrigin));
		// An alignment other than None is written as text from WriteHorizontalPosition; otherwise
		// the numeric offset is written instead, so exactly one of the two child elements appears.
		if (picture.HorizontalAlignment != HorizontalPosition.None)
		{
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			string horizontalAlignment = WriteHorizontalPosition(picture.HorizontalAlignment);
			writer.aext(horizontalAlignment);
			writer.aexs();
		}
		else
		{
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			// Example: a HorizontalPosition of 10 gives 127000.
			int horizontalOffset = (int)Math.Round((double)(picture.HorizontalPosition * 12700f));
			writer.aext(horizontalOffset.ToString());
			writer.aexs();
		}
		writer.aexs();
		writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
		writer.aext(BookmarkStart.b("", stringKey), VerticalOriginAlias(picture.VerticalOrigin));
		// Same choice as the horizontal case: named alignment first, numeric offset only when the
		// alignment is None.
		if (picture.VerticalAlignment != VerticalPosition.None)
		{
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			string verticalAlignment = WriteVerticalPosition(picture.VerticalAlignment);
			writer.aext(verticalAlignment);
			writer.aexs();
		}
		else
		{
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			int verticalOffset = (int)Math.Round((double)(picture.VerticalPosition * 12700f));
			writer.aext(verticalOffset.ToString());
			writer.aexs();
		}
		writer.aexs();
		writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
		// Scale is a percentage, so a Width of 100 with WidthScale 50 gives 50 * 12700 = 635000;
		// the height below follows the same rule.
		int extentWidth = (int)Math.Round((double)(picture.Width * picture.WidthScale / 100f * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), extentWidth.ToString());
		int extentHeight = (int)Math.Round((double)(picture.Height * picture.HeightScale / 100f * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), extentHeight.ToString());
		writer.aexs();
		writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
		int effectLeft = (int)Math.Round((double)(picture.EffectExtentLeft * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), effectLeft.ToString());
		int effectTop = (int)Math.Round((double)(picture.EffectExtentTop * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), effectTop.ToString());
		int effectRight = (int)Math.Round((double)(picture.EffectExtentRight * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), effectRight.ToString());
		int effectBottom = (int)Math.Round((double)(picture.EffectExtentBottom * 12700f));
		writer.aext(BookmarkStart.b("", stringKey), effectBottom.ToString());
		writer.aexs();
		// Custom property streams are written after the extents and before the wrapping element,
		// which keeps them in this position inside the outer element.
		WriteCustomProps(picture);
		wrappingStyle = picture.TextWrappingStyle;
		// Each case opens and immediately closes its own wrapping element; TopAndBottom,
		// InFrontOfText and any unlisted style write it without attributes.
		switch (wrappingStyle)
		{
		case TextWrappingStyle.TopAndBottom:
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			writer.aexs();
			break;
		case TextWrappingStyle.Square:
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			writer.aext(BookmarkStart.b("", stringKey), WrapTypeName(picture.TextWrappingType));
			writer.aexs();
			break;
		case TextWrappingStyle.Tight:
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			writer.aext(BookmarkStart.b("", stringKey), WrapTypeName(picture.TextWrappingType));
			// The polygon is written only when it exists and has at least one entry; a null or
			// empty polygon leaves the element with just its wrap-type attribute.
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				WriteStyleEntries(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			writer.aexs();
			break;
		case TextWrappingStyle.Through:
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			writer.aext(BookmarkStart.b("", stringKey), WrapTypeName(picture.TextWrappingType));
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				WriteStyleEntries(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			writer.aexs();
			break;
		case TextWrappingStyle.InFrontOfText:
		default:
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			writer.aexs();
			break;
		}
		// The picture body must follow the wrapping element and precede the relative size, because
		// both are emitted inside the still-open outer element.
		WritePicture(picture);
		WriteRelativeSize(picture);
		writer.aexs();
	}
	/// <summary>
	/// Writes up to two relative-size elements, each with an origin attribute and a nested text
	/// value, using string key 11 for all names.
	/// </summary>
	private void WriteRelativeSize(DocPicture picture)
	{
		int stringKey = 11;
		// Zero or negative percentages skip the element entirely, so a picture with neither set
		// writes nothing here.
		if (picture.WidthPercent > 0f)
		{
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			writer.aext(BookmarkStart.b("", stringKey), HorizontalOriginName(picture.RelationWidth));
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			// The percentage is scaled by 1000, so 50 becomes 50000, and is written with float
			// formatting rather than rounded to an integer.
			float widthPercent = picture.WidthPercent * 1000f;
			writer.aext(widthPercent.ToString());
			writer.aexs();
			writer.aexs();
		}
		if (picture.HeightPercent > 0f)
		{
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			writer.aext(BookmarkStart.b("", stringKey), VerticalOriginName(picture.RelationHeight));
			writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
			float heightPercent = picture.HeightPercent * 1000f;
			writer.aext(heightPercent.ToString());
			writer.aexs();
			writer.aexs();
		}
	}
	/// <summary>
	/// Hands each stream in DocxProps, in enumeration order, to WriteCustomProp; an empty
	/// collection returns before any output.
	/// </summary>
	private void WriteCustomProps(DocPicture picture)
	{
		if (picture.DocxProps.Count <= 0)
		{
			return;
		}
		foreach (Stream item in picture.DocxProps)
		{
			WriteCustomProp(item);
		}
	}
}
