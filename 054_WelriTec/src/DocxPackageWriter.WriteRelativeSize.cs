internal partial class DocxPackageWriter : System.IDisposable
{
	/// <summary>
	/// Converts a signed value to invariant-culture text that is never negative and never above
	/// 4294967295. A negative input becomes its absolute value plus 6, so -3 becomes 9. Anything
	/// larger is clamped, so 5000000000 becomes 4294967295. Math.Abs throws OverflowException for
	/// long.MinValue.
	/// </summary>
	private string ToUnsignedText(long value)
	{
		if (value < 0L)
		{
			value = System.Math.Abs(value) + 6L;
		}
		if (value > 4294967295L)
		{
			value = 4294967295L;
		}
		return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Writes one picture as a nested run of writer calls. Each two-argument aezt call opens a
	/// level that a later aezq call ends. The level opened first stays open until the final aezq,
	/// after the wrap, picture and relative-size output.
	/// </summary>
	private void WritePicture4(WelriTec.Fields.DocPicture picture)
	{
		int key = 15;
		this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
		// The four wrap distances are multiplied by 12700 but not rounded, so a top distance of
		// 1.5 is written as the float text of 19050.
		float distanceTop = picture.WrapDistanceTop * 12700f;
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), distanceTop.ToString());
		float distanceBottom = picture.WrapDistanceBottom * 12700f;
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), distanceBottom.ToString());
		float distanceLeft = picture.WrapDistanceLeft * 12700f;
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), distanceLeft.ToString());
		float distanceRight = picture.WrapDistanceRight * 12700f;
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), distanceRight.ToString());
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		// OrderIndex goes through ToUnsignedText, so a negative index is still written as a
		// non-negative number. Its sign is used again just below.
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.ToUnsignedText(picture.OrderIndex));

		string behindText;
		// A negative OrderIndex takes the same branch as IsUnderText, so a picture with index -1
		// is treated as under text even when IsUnderText is false.
		if (picture.IsUnderText || picture.OrderIndex < 0L)
		{
			behindText = WelriTec.BookmarkStart.b("", key);
		}
		else
		{
			behindText = WelriTec.BookmarkStart.b("", key);
		}
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), behindText);
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));

		// LayoutInCell and AllowOverlap each pick one of two values for an attribute written at
		// the same point, so the attribute order does not depend on the flags.
		if (!picture.LayoutInCell)
		{
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}
		else
		{
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}

		if (!picture.AllowOverlap)
		{
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}
		else
		{
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		}

		this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		this.writer.aezq();

		this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.FormatHorizontalOriginCode(picture.HorizontalOrigin));
		// When an alignment is set, only the alignment text is written and HorizontalPosition is
		// ignored. When it is None, the position is scaled by 12700 and rounded, so 10.2 becomes
		// 129540.
		if (picture.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None)
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			string horizontalAlignment = this.FormatHorizontalAlignment(picture.HorizontalAlignment);
			this.writer.aezt(horizontalAlignment);
			this.writer.aezq();
		}
		else
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			// Math.Round uses round-half-to-even by default, and the rounded double is then cast
			// to int.
			int horizontalPosition = (int)System.Math.Round((double)(picture.HorizontalPosition * 12700f));
			this.writer.aezt(horizontalPosition.ToString());
			this.writer.aezq();
		}
		this.writer.aezq();

		this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.FormatVerticalOriginOffset(picture.VerticalOrigin));
		// Mirrors the horizontal block: a set vertical alignment replaces the numeric
		// VerticalPosition.
		if (picture.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None)
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			string verticalAlignment = this.FormatVerticalAlignment(picture.VerticalAlignment);
			this.writer.aezt(verticalAlignment);
			this.writer.aezq();
		}
		else
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			int verticalPosition = (int)System.Math.Round((double)(picture.VerticalPosition * 12700f));
			this.writer.aezt(verticalPosition.ToString());
			this.writer.aezq();
		}
		this.writer.aezq();

		this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
		// Width and height apply their scale as a percentage before the 12700 factor. For example,
		// Width 100 at WidthScale 50 gives 100 * 50 / 100 * 12700 = 635000.
		int width = (int)System.Math.Round((double)(picture.Width * picture.WidthScale / 100f * 12700f));
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), width.ToString());
		int height = (int)System.Math.Round((double)(picture.Height * picture.HeightScale / 100f * 12700f));
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), height.ToString());
		this.writer.aezq();
		this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
		// The four effect extents are scaled and rounded the same way as the position, without a
		// percentage scale.
		int effectLeft = (int)System.Math.Round((double)(picture.EffectExtentLeft * 12700f));
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), effectLeft.ToString());
		int effectTop = (int)System.Math.Round((double)(picture.EffectExtentTop * 12700f));
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), effectTop.ToString());
		int effectRight = (int)System.Math.Round((double)(picture.EffectExtentRight * 12700f));
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), effectRight.ToString());
		int effectBottom = (int)System.Math.Round((double)(picture.EffectExtentBottom * 12700f));
		this.writer.aezr(WelriTec.BookmarkStart.b("", key), effectBottom.ToString());
		this.writer.aezq();
		// WriteDocxProperties is called after the extents and before the wrapping element, so its
		// output sits between them.
		this.WriteDocxProperties(picture);

		// Exactly one wrapping element is written. Square, Tight and Through also write the
		// wrapping side.
		switch (picture.TextWrappingStyle)
		{
		case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			this.writer.aezq();
			break;
		case WelriTec.Documents.TextWrappingStyle.Square:
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.FormatTextWrappingSideWithBoth(picture.TextWrappingType));
			this.writer.aezq();
			break;
		case WelriTec.Documents.TextWrappingStyle.Tight:
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.FormatTextWrappingSideWithBoth(picture.TextWrappingType));
			// The wrap polygon is passed to WriteItems only when it is non-null and has at least
			// one entry. Otherwise the element is closed with no points.
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				this.WriteItems(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			this.writer.aezq();
			break;
		case WelriTec.Documents.TextWrappingStyle.Through:
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.FormatTextWrappingSideWithBoth(picture.TextWrappingType));
			if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
			{
				this.WriteItems(picture.WrapPolygon, picture.IsEditWrapPolygonPoint);
			}
			this.writer.aezq();
			break;
		case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
		// InFrontOfText shares the default branch, so any style not listed above is written the
		// same way.
		default:
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			this.writer.aezq();
			break;
		}

		// The picture content comes first and the relative sizes second, and then the final aezq
		// ends the level opened at the start of WritePicture4.
		this.WritePicture(picture);
		this.WriteRelativeSize(picture);
		this.writer.aezq();
	}

	/// <summary>
	/// Writes relative width and height elements only for percentages above zero. Zero or negative
	/// values produce no output for that dimension.
	/// </summary>
	private void WriteRelativeSize(WelriTec.Fields.DocPicture picture)
	{
		int key = 2;
		if (picture.WidthPercent > 0f)
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.FormatHorizontalOrigin(picture.RelationWidth));
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			// The percentage is multiplied by 1000 and written unrounded, so 50 becomes 50000 and
			// 12.5 becomes 12500.
			float widthPercent = picture.WidthPercent * 1000f;
			this.writer.aezt(widthPercent.ToString());
			// Two aezq calls close the inner value level and then the outer relation level opened
			// above.
			this.writer.aezq();
			this.writer.aezq();
		}
		if (picture.HeightPercent > 0f)
		{
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			// Height pairs FormatVerticalOrigin with RelationHeight, while width pairs
			// FormatHorizontalOrigin with RelationWidth.
			this.writer.aezr(WelriTec.BookmarkStart.b("", key), this.FormatVerticalOrigin(picture.RelationHeight));
			this.writer.aezt(WelriTec.BookmarkStart.b("", key), this.tagNames[WelriTec.BookmarkStart.b("", key)]);
			float heightPercent = picture.HeightPercent * 1000f;
			this.writer.aezt(heightPercent.ToString());
			this.writer.aezq();
			this.writer.aezq();
		}
	}

}
