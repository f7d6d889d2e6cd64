/*
 * Serializes a floating picture into nested XML elements through the shared writer, looking up
 * each element's namespace in namespaceMap. WriteFloatingPicture opens an outer element and fills
 * its attributes from the picture's wrap distances, order and flags. It then writes these children
 * in order: positioning, extent, effect extent, stored extra streams, the wrap element, the
 * picture itself and relative sizing. Only then does it close the outer element. WriteRelativeSize
 * and WriteDocxProperties are helpers it calls at fixed points inside that element. Each
 * StartElementInNamespace is paired with an EndElement, so the calls must stay balanced and in
 * this order for the nesting to come out right.
 */
using System;
using System.IO;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Scales the picture's measurements by 12700 before writing them. The wrap distances are
	/// written unrounded through float ToString. Offsets and extents are rounded to int first.
	/// </summary>
	private void WriteFloatingPicture(global::WelriTec.Fields.DocPicture picture)
	{
		this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
		// A wrap distance of 1.5 gives 1.5 * 12700 = 19050, written as "19050". No rounding is
		// applied, so a fractional product keeps its decimals.
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), (picture.WrapDistanceTop * 12700f).ToString());
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), (picture.WrapDistanceBottom * 12700f).ToString());
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), (picture.WrapDistanceLeft * 12700f).ToString());
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), (picture.WrapDistanceRight * 12700f).ToString());
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), this.FormatLongValue(picture.OrderIndex));

		string behindDocument;
		// A picture marked under text, or one with a negative order index, takes the first value.
		// For example, OrderIndex -5 with IsUnderText false still takes the first branch.
		if (picture.IsUnderText || picture.OrderIndex < 0L)
		{
			behindDocument = global::WelriTec.BookmarkStart.b("", 0);
		}
		else
		{
			behindDocument = global::WelriTec.BookmarkStart.b("", 0);
		}
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), behindDocument);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));

		// Each boolean flag selects one of two constant attribute values, so the attribute is
		// always written whether the flag is set or not.
		if (picture.LayoutInCell)
		{
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));
		}
		else
		{
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));
		}

		if (picture.AllowOverlap)
		{
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));
		}
		else
		{
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));
		}

		// A child element with two constant attributes, closed at once so that the positioning
		// elements that follow become its siblings.
		this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), global::WelriTec.BookmarkStart.b("", 0));
		this.writer.EndElement();

		this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), this.FormatHorizontalOrigin(picture.HorizontalOrigin));
		// An explicit alignment takes precedence over the numeric offset. HorizontalPosition is
		// used only when the alignment is None, e.g. 2 * 12700 = 25400.
		if (picture.HorizontalAlignment != global::WelriTec.Documents.ShapeHorizontalAlignment.None)
		{
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			string horizontalAlignment = this.GetHorizontalAlignmentName(picture.HorizontalAlignment);
			this.writer.AddText(horizontalAlignment);
			this.writer.EndElement();
		}
		else
		{
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			int horizontalOffset = (int)Math.Round(picture.HorizontalPosition * 12700f);
			this.writer.AddText(horizontalOffset.ToString());
			this.writer.EndElement();
		}
		// Closes the horizontal positioning element, which holds exactly one child: either the
		// alignment or the offset.
		this.writer.EndElement();

		this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), this.GetVerticalOriginKey(picture.VerticalOrigin));
		// Mirrors the horizontal case: a non-None vertical alignment replaces VerticalPosition,
		// which is otherwise rounded after scaling.
		if (picture.VerticalAlignment != global::WelriTec.Documents.ShapeVerticalAlignment.None)
		{
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			string verticalAlignment = this.GetVerticalAlignmentName(picture.VerticalAlignment);
			this.writer.AddText(verticalAlignment);
			this.writer.EndElement();
		}
		else
		{
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			int verticalOffset = (int)Math.Round(picture.VerticalPosition * 12700f);
			this.writer.AddText(verticalOffset.ToString());
			this.writer.EndElement();
		}
		this.writer.EndElement();

		this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
		// The percentage scale is applied before converting. Width 100 and WidthScale 50 give 100
		// * 50 / 100 * 12700 = 635000, and a scale of 0 yields a zero extent.
		int extentWidth = (int)Math.Round(picture.Width * picture.WidthScale / 100f * 12700f);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), extentWidth.ToString());
		int extentHeight = (int)Math.Round(picture.Height * picture.HeightScale / 100f * 12700f);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), extentHeight.ToString());
		this.writer.EndElement();

		this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
		// Each effect extent side is scaled and rounded on its own, so the four values can differ
		// by rounding.
		int effectLeft = (int)Math.Round(picture.EffectExtentLeft * 12700f);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), effectLeft.ToString());
		int effectTop = (int)Math.Round(picture.EffectExtentTop * 12700f);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), effectTop.ToString());
		int effectRight = (int)Math.Round(picture.EffectExtentRight * 12700f);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), effectRight.ToString());
		int effectBottom = (int)Math.Round(picture.EffectExtentBottom * 12700f);
		this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), effectBottom.ToString());
		this.writer.EndElement();

		// Any stored extra streams are emitted here, after the effect extent and before the wrap
		// element.
		this.WriteDocxProperties(picture);

		global::WelriTec.Documents.TextWrappingStyle textWrappingStyle = picture.TextWrappingStyle;
		// Exactly one wrap child is written. TopAndBottom and the default branch produce empty
		// elements. Square, Tight and Through add a wrap-type attribute from
		// GetTextWrappingTypeCode.
		switch (textWrappingStyle)
		{
		case global::WelriTec.Documents.TextWrappingStyle.TopAndBottom:
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			this.writer.EndElement();
			break;
		case global::WelriTec.Documents.TextWrappingStyle.Square:
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), this.GetTextWrappingTypeCode(picture.TextWrappingType));
			this.writer.EndElement();
			break;
		case global::WelriTec.Documents.TextWrappingStyle.Tight:
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), this.GetTextWrappingTypeCode(picture.TextWrappingType));
			// With a null or empty polygon, the element keeps only its attribute. Otherwise the
			// points and the edit flag are passed to WriteGradientStops inside this element.
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				this.WriteGradientStops(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			this.writer.EndElement();
			break;
		case global::WelriTec.Documents.TextWrappingStyle.Through:
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 0), this.GetTextWrappingTypeCode(picture.TextWrappingType));
			// Same polygon rule as the Tight branch: the points are written only when the array
			// has at least one entry.
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				this.WriteGradientStops(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			this.writer.EndElement();
			break;
		case global::WelriTec.Documents.TextWrappingStyle.InFrontOfText:
		// Any style not listed above, including InFrontOfText, ends up in this branch.
		default:
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 0), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 0)]);
			this.writer.EndElement();
			break;
		}

		// Picture content and relative sizing are written last, and then the outer element opened
		// at the top of the method is closed.
		this.WritePicture(picture);
		this.WriteRelativeSize(picture);
		this.writer.EndElement();
	}

	private void WriteRelativeSize(global::WelriTec.Fields.DocPicture picture)
	{
		// Width and height relative sizes are independent, and each is written only when its
		// percentage is positive, so zero or a negative value writes nothing. The percentage is
		// multiplied by 1000 and written unrounded: 50 becomes "50000".
		if (picture.WidthPercent > 0f)
		{
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 15), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 15)]);
			// The width relation is named through HorizontalOriginName, while the height block
			// below uses GetVerticalOriginName.
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 15), this.HorizontalOriginName(picture.RelationWidth));
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 15), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 15)]);
			this.writer.AddText((picture.WidthPercent * 1000f).ToString());
			this.writer.EndElement();
			this.writer.EndElement();
		}
		if (picture.HeightPercent > 0f)
		{
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 15), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 15)]);
			this.writer.WriteQualifiedAttribute(global::WelriTec.BookmarkStart.b("", 15), this.GetVerticalOriginName(picture.RelationHeight));
			this.writer.StartElementInNamespace(global::WelriTec.BookmarkStart.b("", 15), this.namespaceMap[global::WelriTec.BookmarkStart.b("", 15)]);
			this.writer.AddText((picture.HeightPercent * 1000f).ToString());
			this.writer.EndElement();
			this.writer.EndElement();
		}
	}

	private void WriteDocxProperties(global::WelriTec.Fields.DocPicture picture)
	{
		// An empty collection writes nothing. Otherwise each stream is handed to WriteStreamPart
		// in enumeration order, so they land inside the outer picture element before the wrap
		// child.
		if (picture.DocxProps.Count > 0)
		{
			foreach (Stream current in picture.DocxProps)
			{
				this.WriteStreamPart(current);
			}
		}
	}
}
