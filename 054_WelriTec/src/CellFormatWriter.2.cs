/*
 * Writes a cell format's attributes through the Utf8RtfWriter taken from the session.
 * WriteCellFormat wraps the output in a jha/jhb pair. When the format carries a FormatRevision and
 * is marked changed, it writes the current attributes, then the revision through WriteRunProperty,
 * then the revision's own attributes, and closes with Finish. WriteAttributes reads the key/value
 * collection in one pass into locals, then writes them in a fixed order. The session's ᜂ() flag
 * picks which keyword strings are used and wraps the revision's attributes.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

#pragma warning disable 1591

internal class CellFormatWriter
{
	private CellFormatWriter()
	{
	}

	/// <summary>
	/// A null format or one with no entries returns before the writer is touched, so not even the
	/// opening jha call is made.
	/// </summary>
	internal static void WriteCellFormat(CellFormat format, IWriterContext session)
	{
		if (format == null)
		{
			return;
		}
		if (format.Count == 0)
		{
			return;
		}
		WordAttrCollection attrs = format;
		Utf8RtfWriter writer = session.ᜁ();
		writer.jha(BookmarkStart.b("", 4));
		// Every branch ends at the jhb below, which balances the jha above. When session.ᜂ() is
		// true, the revision's attributes get their own inner jha/jhb pair.
		if (attrs.FormatRevision != null && attrs.IsChangedFormat)
		{
			WriteAttributes(attrs, session);
			writer.WriteRunProperty(attrs.FormatRevision, BookmarkStart.b("", 4), session.ᜃ());
			if (session.ᜂ())
			{
				writer.jha(BookmarkStart.b("", 4));
			}
			WriteAttributes(attrs.FormatRevision.Attributes, session);
			if (session.ᜂ())
			{
				writer.jhb();
			}
			writer.Finish();
		}
		else
		{
			WriteAttributes(attrs, session);
		}
		writer.jhb();
	}

	/// <summary>
	/// Output order comes from the write section after the loop, not from the collection, so
	/// entries stored in any order produce the same text. A key that never appears leaves its local
	/// null.
	/// </summary>
	private static void WriteAttributes(WordAttrCollection attributes, IWriterContext session)
	{
		bool alternate = session.ᜂ();
		Utf8RtfWriter writer = session.ᜁ();
		PreferredWidth width = null;
		object widthType = null;
		object twipWidth = null;
		object percentWidth = null;
		string mergeText = null;
		string secondMergeText = null;
		Border topBorder = null;
		Border leftBorder = null;
		Border bottomBorder = null;
		Border rightBorder = null;
		Border diagonalDownBorder = null;
		Border diagonalUpBorder = null;
		Border horizontalBorder = null;
		Border verticalBorder = null;
		ShadingInfo shading = null;
		object negatedFlag = null;
		string paddingTop = null;
		string paddingLeft = null;
		string paddingBottom = null;
		string paddingRight = null;
		string textDirection = null;
		object firstFlag = null;
		string verticalAlignment = null;
		object secondFlag = null;
		object spanValue = null;
		// Keys not listed in the switch are ignored. A repeated key overwrites the value stored
		// earlier.
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.GetKeyAt(i);
			object value = attributes.GetValueAt(i);
			switch (key)
			{
			case 1:
			{
				// The value for key 1 must be a Borders instance, because the result of the as
				// cast is dereferenced. Default borders leave all eight border locals null.
				Borders borders = value as Borders;
				if (!borders.IsDefault)
				{
					topBorder = borders.Top;
					leftBorder = borders.Left;
					bottomBorder = borders.Bottom;
					rightBorder = borders.Right;
					diagonalDownBorder = borders.DiagonalDown;
					diagonalUpBorder = borders.DiagonalUp;
					horizontalBorder = borders.Horizontal;
					verticalBorder = borders.Vertical;
				}
				break;
			}
			case 2:
			{
				Paddings paddings = value as Paddings;
				// A negative padding counts as unset and becomes a fixed string. A zero or
				// positive padding is scaled with factor 20.
				paddingTop = paddings.Top >= 0f ? writer.ScaleValue(paddings.Top, 20f).ToString() : BookmarkStart.b("", 0);
				paddingLeft = paddings.Left >= 0f ? writer.ScaleValue(paddings.Left, 20f).ToString() : BookmarkStart.b("", 0);
				paddingBottom = paddings.Bottom >= 0f ? writer.ScaleValue(paddings.Bottom, 20f).ToString() : BookmarkStart.b("", 0);
				paddingRight = paddings.Right >= 0f ? writer.ScaleValue(paddings.Right, 20f).ToString() : BookmarkStart.b("", 0);
				break;
			}
			case 6:
				// Percent widths use factor 50 and twip widths factor 20. Both are later unboxed
				// with (int), so ScaleValue must return a boxed int.
				percentWidth = writer.ScaleValue(value, 50f);
				break;
			case 3012:
				twipWidth = writer.ScaleValue(value, 20f);
				break;
			case 3014:
				widthType = (WidthUnit2)value;
				break;
			case 3020:
				width = (PreferredWidth)value;
				break;
			case 3030:
				secondMergeText = AlignmentConverter.FormatCellMerge((CellMerge)value);
				break;
			case 3040:
				mergeText = AlignmentConverter.FormatCellMerge((CellMerge)value);
				break;
			case 3050:
				// The default text direction and Top alignment are skipped, so WriteText later
				// receives null for them.
				if ((TextDirection)value != default(TextDirection))
				{
					textDirection = EmptyMarker.FormatTextDirection((TextDirection)value, alternate);
				}
				break;
			case 3060:
				if ((VerticalAlignment)value != VerticalAlignment.Top)
				{
					verticalAlignment = AlignmentConverter.FormatVerticalAlignment((VerticalAlignment)value);
				}
				break;
			case 3170:
				shading = (ShadingInfo)value;
				break;
			case 3180:
				// Key 3180 is recorded only when false, while keys 3190 and 3220 are recorded only
				// when true. Any other value leaves the local null.
				if (!(bool)value)
				{
					negatedFlag = true;
				}
				break;
			case 3190:
				if ((bool)value)
				{
					firstFlag = true;
				}
				break;
			case 3220:
				if ((bool)value)
				{
					secondFlag = true;
				}
				break;
			case 3900:
				spanValue = (short)value;
				break;
			}
		}
		// A separate width value plus width type takes priority over a whole PreferredWidth from
		// key 3020. Percentage uses the factor-50 value and Twip the factor-20 value. Any other
		// type writes no width at all.
		if ((twipWidth != null || percentWidth != null) && widthType != null)
		{
			if ((WidthType)widthType == WidthType.Percentage)
			{
				width = new PreferredWidth((WidthUnit2)widthType, (short)(int)percentWidth);
				writer.WritePreferredWidth(BookmarkStart.b("", 0), width);
			}
			else if ((WidthType)widthType == WidthType.Twip)
			{
				width = new PreferredWidth((WidthUnit2)widthType, (short)(int)twipWidth);
				writer.WritePreferredWidth(BookmarkStart.b("", 0), width);
			}
		}
		else if (width != null)
		{
			writer.WritePreferredWidth(BookmarkStart.b("", 0), width);
		}
		// The span count is written only when it is above 1, for example 3. A span of 1 or none
		// writes nothing.
		if (mergeText != BookmarkStart.b("", 0) && spanValue != null && (short)spanValue > 1)
		{
			writer.WriteValue(BookmarkStart.b("", 0), spanValue);
		}
		string mergeName = alternate ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0);
		// When mergeText equals the fixed string, only the name goes to jhg. Otherwise WriteText
		// gets the name and the text, which may be null.
		if (mergeText == BookmarkStart.b("", 0))
		{
			writer.jhg(mergeName);
		}
		else
		{
			writer.WriteText(mergeName, mergeText);
		}
		string secondMergeName = alternate ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0);
		if (secondMergeText == BookmarkStart.b("", 0))
		{
			writer.jhg(secondMergeName);
		}
		else
		{
			writer.WriteText(secondMergeName, secondMergeText);
		}
		// The borders are passed as name/value pairs in the order top, left, bottom, right,
		// horizontal, vertical, diagonal down, diagonal up.
		writer.WriteBorders(BookmarkStart.b("", 0), alternate, new object[]
		{
			BookmarkStart.b("", 0), topBorder,
			BookmarkStart.b("", 0), leftBorder,
			BookmarkStart.b("", 0), bottomBorder,
			BookmarkStart.b("", 0), rightBorder,
			BookmarkStart.b("", 0), horizontalBorder,
			BookmarkStart.b("", 0), verticalBorder,
			BookmarkStart.b("", 0), diagonalDownBorder,
			BookmarkStart.b("", 0), diagonalUpBorder
		});
		writer.VisitNode(shading);
		writer.WriteValue(BookmarkStart.b("", 0), negatedFlag);
		// Paddings are skipped only when the owner is a TableCell whose own CellFormat reports
		// SamePaddingsAsTable.
		if (!(attributes.OwnerBase is TableCell) || !((TableCell)attributes.OwnerBase).CellFormat.SamePaddingsAsTable)
		{
			writer.WriteNonEmptyAttributes(BookmarkStart.b("", 0), paddingTop, paddingLeft, paddingBottom, paddingRight);
		}
		string directionName = alternate ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0);
		writer.WriteText(directionName, textDirection);
		writer.WriteValue(BookmarkStart.b("", 0), firstFlag);
		writer.WriteText(BookmarkStart.b("", 0), verticalAlignment);
		writer.WriteValue(BookmarkStart.b("", 0), secondFlag);
	}
}
