using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

#pragma warning disable 1591

internal class CellFormatWriter
{
	private CellFormatWriter()
	{
	}

	internal static void WriteCellFormat(CellFormat format, DocumentSession session)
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
		ContentWriter writer = session.__n6b86b273ff34fce19d6b804e();
		writer.jha(BookmarkStart.b("", 4));
		if (attrs.FormatRevision != null && attrs.IsChangedFormat)
		{
			WriteAttributes(attrs, session);
			writer.WriteUnsupportedField(attrs.FormatRevision, BookmarkStart.b("", 4), session.__n4e07408562bedb8b60ce05c1());
			if (session.__nd4735e3a265e16eee03f5971())
			{
				writer.jha(BookmarkStart.b("", 4));
			}
			WriteAttributes((AttrCollection)attrs.FormatRevision.Attributes, session);
			if (session.__nd4735e3a265e16eee03f5971())
			{
				writer.jhb();
			}
			writer.Reset();
		}
		else
		{
			WriteAttributes(attrs, session);
		}
		writer.jhb();
	}

	private static void WriteAttributes(AttrCollection attributes, DocumentSession session)
	{
		bool alternate = session.__nd4735e3a265e16eee03f5971();
		ContentWriter writer = session.__n6b86b273ff34fce19d6b804e();
		PreferredWidth2 width = null;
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
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.jcq(i);
			object value = attributes.jcr(i);
			switch (key)
			{
			case 1:
			{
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
				paddingTop = paddings.Top >= 0f ? writer.ScaleToInt(paddings.Top, 20f).ToString() : BookmarkStart.b("", 0);
				paddingLeft = paddings.Left >= 0f ? writer.ScaleToInt(paddings.Left, 20f).ToString() : BookmarkStart.b("", 0);
				paddingBottom = paddings.Bottom >= 0f ? writer.ScaleToInt(paddings.Bottom, 20f).ToString() : BookmarkStart.b("", 0);
				paddingRight = paddings.Right >= 0f ? writer.ScaleToInt(paddings.Right, 20f).ToString() : BookmarkStart.b("", 0);
				break;
			}
			case 6:
				percentWidth = writer.ScaleToInt(value, 50f);
				break;
			case 3012:
				twipWidth = writer.ScaleToInt(value, 20f);
				break;
			case 3014:
				widthType = (WidthUnit2)value;
				break;
			case 3020:
				width = (PreferredWidth2)value;
				break;
			case 3030:
				secondMergeText = EnumStringConverter.CellMergeToString((CellMerge)value);
				break;
			case 3040:
				mergeText = EnumStringConverter.CellMergeToString((CellMerge)value);
				break;
			case 3050:
				if ((TextDirection)value != default(TextDirection))
				{
					textDirection = ColorFormatter.jpl((TextDirection)value, alternate);
				}
				break;
			case 3060:
				if ((VerticalAlignment)value != VerticalAlignment.Top)
				{
					verticalAlignment = EnumStringConverter.VerticalAlignmentToString((VerticalAlignment)value);
				}
				break;
			case 3170:
				shading = (ShadingInfo)value;
				break;
			case 3180:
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
		if ((twipWidth != null || percentWidth != null) && widthType != null)
		{
			if ((WidthType)widthType == WidthType.Percentage)
			{
				width = new PreferredWidth2((WidthUnit2)widthType, (short)(int)percentWidth);
				writer.WriteMeasure(BookmarkStart.b("", 0), width);
			}
			else if ((WidthType)widthType == WidthType.Twip)
			{
				width = new PreferredWidth2((WidthUnit2)widthType, (short)(int)twipWidth);
				writer.WriteMeasure(BookmarkStart.b("", 0), width);
			}
		}
		else if (width != null)
		{
			writer.WriteMeasure(BookmarkStart.b("", 0), width);
		}
		if (mergeText != BookmarkStart.b("", 0) && spanValue != null && (short)spanValue > 1)
		{
			writer.WriteValue(BookmarkStart.b("", 0), spanValue);
		}
		string mergeName = alternate ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0);
		if (mergeText == BookmarkStart.b("", 0))
		{
			writer.jhg(mergeName);
		}
		else
		{
			writer.WriteNonEmptyString(mergeName, mergeText);
		}
		string secondMergeName = alternate ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0);
		if (secondMergeText == BookmarkStart.b("", 0))
		{
			writer.jhg(secondMergeName);
		}
		else
		{
			writer.WriteNonEmptyString(secondMergeName, secondMergeText);
		}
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
		writer.WriteNode(shading);
		writer.WriteValue(BookmarkStart.b("", 0), negatedFlag);
		if (!(attributes.OwnerBase is TableCell) || !((TableCell)attributes.OwnerBase).CellFormat.SamePaddingsAsTable)
		{
			writer.WriteStrings(BookmarkStart.b("", 0), paddingTop, paddingLeft, paddingBottom, paddingRight);
		}
		string directionName = alternate ? BookmarkStart.b("", 0) : BookmarkStart.b("", 0);
		writer.WriteNonEmptyString(directionName, textDirection);
		writer.WriteValue(BookmarkStart.b("", 0), firstFlag);
		writer.WriteNonEmptyString(BookmarkStart.b("", 0), verticalAlignment);
		writer.WriteValue(BookmarkStart.b("", 0), secondFlag);
	}
}
