/*
 * Writes a DocPicture as a sequence of calls on the nzz writer, using an inline form or an
 * anchored form depending on the picture's text wrapping style. WritePicture is the entry point:
 * it skips pictures with no image bytes, sets IsUnderText for Behind pictures, then hands off to
 * WriteInline or WriteAnchor. Both of those end the same way, emitting size, effect extents,
 * DocxProps streams, the ᜅ call and relative sizes in that order. In WritePicture, WriteInline,
 * WriteAnchor and WriteRelativeSize, each nzz.ᜃ call is matched by a later nzz.ᜁ call in the same
 * method.
 */
using System;
using System.Globalization;
using System.IO;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPictureWriter : IDisposable
{
	private void WritePicture(DocPicture picture)
	{
		int key = 16;
		// A picture without image bytes produces no writer calls at all, not even the surrounding
		// ᜃ/ᜁ pair.
		if (picture.ImageBytes == null)
		{
			return;
		}
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		// IsUnderText is set here, before WriteAnchor runs, so the text choice in WriteAnchor
		// takes its first branch for Behind pictures; this changes the caller's picture object.
		if (picture.TextWrappingStyle == TextWrappingStyle.Behind)
		{
			picture.IsUnderText = true;
		}
		// Only Inline goes to WriteInline; every other wrapping style, Behind included, is written
		// through WriteAnchor.
		if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			WriteInline(picture);
		}
		else
		{
			WriteAnchor(picture);
		}
		nzz.ᜁ();
	}

	private void WriteInline(DocPicture picture)
	{
		int key = 18;
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		// Width is scaled by its percentage, multiplied by 12700 and rounded: Width 100 with
		// WidthScale 50 gives 100 * 50 / 100 * 12700 = 635000. WriteAnchor repeats this formula,
		// so the two agree only if they are changed together.
		int width = (int)Math.Round(picture.Width * picture.WidthScale / 100f * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), width.ToString());
		int height = (int)Math.Round(picture.Height * picture.HeightScale / 100f * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), height.ToString());
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		// Effect extents take no percentage scale, so an extent of 0.5 becomes 6350.
		int left = (int)Math.Round(picture.EffectExtentLeft * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), left.ToString());
		int top = (int)Math.Round(picture.EffectExtentTop * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), top.ToString());
		int right = (int)Math.Round(picture.EffectExtentRight * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), right.ToString());
		int bottom = (int)Math.Round(picture.EffectExtentBottom * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), bottom.ToString());
		nzz.ᜁ();
		// The steps after the extents (DocxProps streams, ᜅ, relative sizes) run in the same order
		// as at the end of WriteAnchor.
		WriteDocxProps(picture);
		ᜅ(picture);
		WriteRelativeSize(picture);
		// Matches the first nzz.ᜃ call of this method.
		nzz.ᜁ();
	}

	private void WriteAspectRatioLock(DocPicture picture)
	{
		int key = 14;
		// A null picture writes nothing.
		if (picture == null)
		{
			return;
		}
		nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		// LockAspectRatio selects only the second argument; the first is the same in both cases.
		nzz.ᜂ(ColumnCollection.b("", key), picture.LockAspectRatio ? ColumnCollection.b("", key) : ColumnCollection.b("", key));
		nzz.ᜁ();
		nzz.ᜁ();
	}

	private string FormatRelativeHeight(long value)
	{
		// Negative values are made positive and shifted by 6, so -3 becomes 9 and -1 becomes 7.
		if (value < 0)
		{
			value = Math.Abs(value) + 6;
		}
		// Results are clamped to 4294967295, the largest UInt32 value, so 5000000000 is written as
		// 4294967295.
		if (value > 4294967295L)
		{
			value = 4294967295L;
		}
		// The invariant culture keeps the digits free of culture-specific formatting.
		return value.ToString(CultureInfo.InvariantCulture);
	}

	private void WriteAnchor(DocPicture picture)
	{
		int key = 2;
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		// Wrap distances stay float and are not rounded, unlike the sizes and positions below; a
		// distance of 1.5 becomes 19050.
		float distanceTop = picture.WrapDistanceTop * 12700f;
		nzz.ᜂ(ColumnCollection.b("", key), distanceTop.ToString());
		float distanceBottom = picture.WrapDistanceBottom * 12700f;
		nzz.ᜂ(ColumnCollection.b("", key), distanceBottom.ToString());
		float distanceLeft = picture.WrapDistanceLeft * 12700f;
		nzz.ᜂ(ColumnCollection.b("", key), distanceLeft.ToString());
		float distanceRight = picture.WrapDistanceRight * 12700f;
		nzz.ᜂ(ColumnCollection.b("", key), distanceRight.ToString());
		nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		// A negative OrderIndex goes through FormatRelativeHeight and is written as its absolute
		// value plus 6.
		nzz.ᜂ(ColumnCollection.b("", key), FormatRelativeHeight(picture.OrderIndex));
		// A negative OrderIndex selects the same text as IsUnderText, which WritePicture sets for
		// Behind pictures.
		string text = (picture.IsUnderText || picture.OrderIndex < 0) ? ColumnCollection.b("", key) : ColumnCollection.b("", key);
		nzz.ᜂ(ColumnCollection.b("", key), text);
		nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		// LayoutInCell and AllowOverlap each pick one of two fixed values for the call that
		// follows.
		if (picture.LayoutInCell)
		{
			nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		}
		else
		{
			nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		}
		if (picture.AllowOverlap)
		{
			nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		}
		else
		{
			nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		}
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		nzz.ᜂ(ColumnCollection.b("", key), ColumnCollection.b("", key));
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		nzz.ᜂ(ColumnCollection.b("", key), ᜀ(picture.HorizontalOrigin));
		// An alignment other than None takes precedence: HorizontalPosition is written only when
		// the alignment is None. It is multiplied by 12700 and rounded, so 10.2 gives 129540.
		if (picture.HorizontalAlignment != ShapeHorizontalAlignment.None)
		{
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			string b = ᜀ(picture.HorizontalAlignment);
			nzz.ᜀ(b);
			nzz.ᜁ();
		}
		else
		{
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			int horizontalPosition = (int)Math.Round(picture.HorizontalPosition * 12700f);
			nzz.ᜀ(horizontalPosition.ToString());
			nzz.ᜁ();
		}
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		nzz.ᜂ(ColumnCollection.b("", key), ᜀ(picture.VerticalOrigin));
		// The vertical group follows the same rule: VerticalPosition is used only when
		// VerticalAlignment is None.
		if (picture.VerticalAlignment != ShapeVerticalAlignment.None)
		{
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			string alignment = ᜀ(picture.VerticalAlignment);
			nzz.ᜀ(alignment);
			nzz.ᜁ();
		}
		else
		{
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			int verticalPosition = (int)Math.Round(picture.VerticalPosition * 12700f);
			nzz.ᜀ(verticalPosition.ToString());
			nzz.ᜁ();
		}
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		// Uses the same size and extent formulas as WriteInline.
		int width = (int)Math.Round(picture.Width * picture.WidthScale / 100f * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), width.ToString());
		int height = (int)Math.Round(picture.Height * picture.HeightScale / 100f * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), height.ToString());
		nzz.ᜁ();
		nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
		int left = (int)Math.Round(picture.EffectExtentLeft * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), left.ToString());
		int top = (int)Math.Round(picture.EffectExtentTop * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), top.ToString());
		int right = (int)Math.Round(picture.EffectExtentRight * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), right.ToString());
		int bottom = (int)Math.Round(picture.EffectExtentBottom * 12700f);
		nzz.ᜂ(ColumnCollection.b("", key), bottom.ToString());
		nzz.ᜁ();
		WriteDocxProps(picture);
		TextWrappingStyle textWrappingStyle = picture.TextWrappingStyle;
		// Inline never reaches this switch, because WritePicture sends Inline pictures to
		// WriteInline.
		switch (textWrappingStyle)
		{
		case TextWrappingStyle.TopAndBottom:
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			nzz.ᜁ();
			break;
		case TextWrappingStyle.Square:
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			nzz.ᜂ(ColumnCollection.b("", key), ᜀ(picture.TextWrappingType));
			nzz.ᜁ();
			break;
		// Tight and Through are written the same way. The polygon is passed on only when it exists
		// and is non-empty, so an empty array writes just the wrapping type.
		case TextWrappingStyle.Tight:
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			nzz.ᜂ(ColumnCollection.b("", key), ᜀ(picture.TextWrappingType));
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				ᜀ(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			nzz.ᜁ();
			break;
		case TextWrappingStyle.Through:
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			nzz.ᜂ(ColumnCollection.b("", key), ᜀ(picture.TextWrappingType));
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				ᜀ(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			nzz.ᜁ();
			break;
		// Any other style, Behind included, gets a ᜃ/ᜁ pair with nothing written between the two
		// calls.
		default:
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			nzz.ᜁ();
			break;
		}
		ᜅ(picture);
		WriteRelativeSize(picture);
		nzz.ᜁ();
	}

	private void WriteRelativeSize(DocPicture picture)
	{
		int key = 6;
		// Relative width is written only for a positive percentage; zero or a negative value
		// writes nothing for width. The value is multiplied by 1000, so 50 becomes 50000. Height
		// is checked on its own below.
		if (picture.WidthPercent > 0f)
		{
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			nzz.ᜂ(ColumnCollection.b("", key), ᜁ(picture.RelationWidth));
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			float widthPercent = picture.WidthPercent * 1000f;
			nzz.ᜀ(widthPercent.ToString());
			nzz.ᜁ();
			nzz.ᜁ();
		}
		if (picture.HeightPercent > 0f)
		{
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			nzz.ᜂ(ColumnCollection.b("", key), ᜁ(picture.RelationHeight));
			nzz.ᜃ(ColumnCollection.b("", key), odc[ColumnCollection.b("", key)]);
			float heightPercent = picture.HeightPercent * 1000f;
			nzz.ᜀ(heightPercent.ToString());
			nzz.ᜁ();
			nzz.ᜁ();
		}
	}

	private void WriteDocxProps(DocPicture picture)
	{
		// An empty DocxProps list returns early; otherwise each stream is passed to ᜄ in list
		// order.
		if (picture.DocxProps.Count <= 0)
		{
			return;
		}
		foreach (Stream stream in picture.DocxProps)
		{
			ᜄ(stream);
		}
	}
}
