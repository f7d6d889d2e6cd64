/*
 * Writes a table cell's format attributes through the AttributeWriter that an AttributeSource
 * hands out. ApplyCellFormat opens one group around the whole output. When the format carries a
 * format revision, it writes a revision-accepted copy first and then the current attributes inside
 * a revision block; otherwise it writes the attributes once. WriteAttributes reads the attribute
 * collection into locals by key, then emits them in a fixed order: width, row span, merges,
 * borders, shading, marks, paddings, text direction and vertical alignment. CellEntryList is an
 * ArrayList whose indexer casts to CellEntry.
 */
using System.Collections;

/// <summary>
/// Holds only static methods; the private constructor below keeps it from being instantiated.
/// </summary>
internal class CellFormatWriter2
{
	/// <summary>
	/// Attribute keys matched against A_0.uzb(i) in the WriteAttributes switch; a key not listed
	/// here is skipped.
	/// </summary>
	private const int KeyBorders = 1;
	private const int KeyPaddings = 2;
	private const int KeyPercentWidth = 6;
	private const int KeyTwipWidth = 3012;
	private const int KeyWidthType = 3014;
	private const int KeyPreferredWidth = 3020;
	private const int KeyRowMerge = 3030;
	private const int KeyCellMerge = 3040;
	private const int KeyTextDirection = 3050;
	private const int KeyVerticalAlignment = 3060;
	private const int KeyShading = 3170;
	private const int KeyFirstMark = 3180;
	private const int KeySecondMark = 3190;
	private const int KeyThirdMark = 3220;
	private const int KeyRowSpan = 3900;

	private CellFormatWriter2()
	{
	}

	/// <summary>
	/// A null or empty format returns before anything is written, so no group is opened. Otherwise
	/// the omd call below is paired with the ome call at the end on both branches.
	/// </summary>
	internal static void ApplyCellFormat(WelriTec.Formatting.CellFormat A_0, AttributeSource A_1)
	{
		int num = 16;
		if (A_0 == null || A_0.Count == 0)
		{
			return;
		}
		WelriTec.Formatting.WordAttrCollection collection = A_0;
		AttributeWriter inner = A_1.__n6b86b273ff34fce19d6b804e();
		inner.omd(WelriTec.Collections.ColumnCollection.b("", num));
		if (collection.FormatRevision != null)
		{
			// AcceptFormatRevision runs on a clone so that the original keeps its revision for the
			// second WriteAttributes call. The accepted clone is written before the revision block
			// and the original after, so the order of these calls matters.
			WelriTec.Formatting.WordAttrCollection collection2 = (WelriTec.Formatting.WordAttrCollection)collection.Clone();
			collection2.AcceptFormatRevision();
			WriteAttributes(collection2, A_1);
			inner.omt(collection.FormatRevision, WelriTec.Collections.ColumnCollection.b("", num), A_1.__n4e07408562bedb8b60ce05c1());
			// The inner omd and its ome are guarded by the same call on A_1, so the extra group
			// appears only when that call returns true.
			if (A_1.__nd4735e3a265e16eee03f5971())
			{
				inner.omd(WelriTec.Collections.ColumnCollection.b("", num));
			}
			WriteAttributes(collection, A_1);
			if (A_1.__nd4735e3a265e16eee03f5971())
			{
				inner.ome();
			}
			inner.oms();
		}
		else
		{
			WriteAttributes(collection, A_1);
		}
		inner.ome();
	}

	private static void WriteAttributes(WelriTec.Formatting.FormatBase A_0, AttributeSource A_1)
	{
		// Read once and reused to choose between alternative key strings in the output steps
		// below.
		bool flag = A_1.__nd4735e3a265e16eee03f5971();
		AttributeWriter inner = A_1.__n6b86b273ff34fce19d6b804e();
		PreferredWidth2 preferredWidth = null;
		object widthType = null;
		object widthTwips = null;
		object widthPercent = null;
		string cellMerge = null;
		string rowMerge = null;
		WelriTec.Formatting.Border borderTop = null;
		WelriTec.Formatting.Border borderLeft = null;
		WelriTec.Formatting.Border borderBottom = null;
		WelriTec.Formatting.Border borderRight = null;
		WelriTec.Formatting.Border borderDiagonalDown = null;
		WelriTec.Formatting.Border borderDiagonalUp = null;
		WelriTec.Formatting.Border borderHorizontal = null;
		WelriTec.Formatting.Border borderVertical = null;
		CellShading shading = null;
		object firstMark = null;
		string paddingTop = null;
		string paddingLeft = null;
		string paddingBottom = null;
		string paddingRight = null;
		string textDirection = null;
		object secondMark = null;
		string verticalAlignment = null;
		object thirdMark = null;
		object rowSpan = null;
		int num = 15;
		// Each case assigns its local, so when a key occurs more than once the last entry wins.
		for (int i = 0; i < A_0.Count; i++)
		{
			int attributeKey = A_0.uzb(i);
			object value = A_0.uzc(i);
			switch (attributeKey)
			{
			case KeyPreferredWidth:
				preferredWidth = (PreferredWidth2)value;
				break;
			case KeyPercentWidth:
				// Percent and twip widths are both scaled through omt, with factors of 50 and 20;
				// the results are only used once the loop has ended.
				widthPercent = inner.omt(value, 50f);
				break;
			case KeyWidthType:
				widthType = (WelriTec.FtsWidth)value;
				break;
			case KeyTwipWidth:
				widthTwips = inner.omt(value, 20f);
				break;
			case KeyCellMerge:
				cellMerge = AlignmentConverter.FormatCellMerge((WelriTec.Documents.CellMerge)value);
				break;
			case KeyRowMerge:
				rowMerge = AlignmentConverter.FormatCellMerge((WelriTec.Documents.CellMerge)value);
				break;
			case KeyBorders:
			{
				borderTop = ((WelriTec.Documents.Borders)value).Top;
				borderLeft = ((WelriTec.Documents.Borders)value).Left;
				borderBottom = ((WelriTec.Documents.Borders)value).Bottom;
				borderRight = ((WelriTec.Documents.Borders)value).Right;
				borderDiagonalDown = ((WelriTec.Documents.Borders)value).DiagonalDown;
				borderDiagonalUp = ((WelriTec.Documents.Borders)value).DiagonalUp;
				borderHorizontal = ((WelriTec.Documents.Borders)value).Horizontal;
				borderVertical = ((WelriTec.Documents.Borders)value).Vertical;
				break;
			}
			case KeyShading:
				shading = (CellShading)value;
				break;
			case KeyPaddings:
				// Each side is checked separately: zero or above is scaled by 20 and turned into a
				// string, while a negative side gets a fixed string instead.
				if (((WelriTec.Formatting.Paddings)value).Top >= 0f)
				{
					paddingTop = A_1.__n6b86b273ff34fce19d6b804e().omt((object)((WelriTec.Formatting.Paddings)value).Top, 20f).ToString();
				}
				else
				{
					paddingTop = WelriTec.Collections.ColumnCollection.b("", num);
				}
				if (((WelriTec.Formatting.Paddings)value).Left >= 0f)
				{
					paddingLeft = A_1.__n6b86b273ff34fce19d6b804e().omt((object)((WelriTec.Formatting.Paddings)value).Left, 20f).ToString();
				}
				else
				{
					paddingLeft = WelriTec.Collections.ColumnCollection.b("", num);
				}
				if (((WelriTec.Formatting.Paddings)value).Bottom >= 0f)
				{
					paddingBottom = A_1.__n6b86b273ff34fce19d6b804e().omt((object)((WelriTec.Formatting.Paddings)value).Bottom, 20f).ToString();
				}
				else
				{
					paddingBottom = WelriTec.Collections.ColumnCollection.b("", num);
				}
				if (((WelriTec.Formatting.Paddings)value).Right >= 0f)
				{
					paddingRight = A_1.__n6b86b273ff34fce19d6b804e().omt((object)((WelriTec.Formatting.Paddings)value).Right, 20f).ToString();
				}
				else
				{
					paddingRight = WelriTec.Collections.ColumnCollection.b("", num);
				}
				break;
			case KeyFirstMark:
				// Unlike the second and third marks, the first mark is set only when the stored
				// bool is false; in every other case each mark stays null.
				if (!(bool)value)
				{
					firstMark = true;
				}
				break;
			case KeySecondMark:
				if ((bool)value)
				{
					secondMark = true;
				}
				break;
			case KeyThirdMark:
				if ((bool)value)
				{
					thirdMark = true;
				}
				break;
			case KeyTextDirection:
				// The enum's default value leaves textDirection null, and the same applies to
				// vertical alignment below.
				if ((WelriTec.Documents.TextDirection)value != default(WelriTec.Documents.TextDirection))
				{
					textDirection = ScreenSizeConverter.tbe((WelriTec.Documents.TextDirection)value, flag);
				}
				break;
			case KeyVerticalAlignment:
				if ((WelriTec.Documents.VerticalAlignment)value != default(WelriTec.Documents.VerticalAlignment))
				{
					verticalAlignment = AlignmentConverter.FormatVerticalAlignment((WelriTec.Documents.VerticalAlignment)value);
				}
				break;
			case KeyRowSpan:
				// Unboxed as short, so a boxed value of any other type throws
				// InvalidCastException.
				rowSpan = (short)value;
				break;
			}
		}
		// Separate twip or percent values with a width type take precedence over a
		// KeyPreferredWidth entry. If the type is neither Percentage nor Twip, no width is written
		// at all, even when preferredWidth was read.
		if ((widthTwips != null || widthPercent != null) && widthType != null)
		{
			if ((WelriTec.WidthType)widthType == WelriTec.WidthType.Percentage)
			{
				preferredWidth = new PreferredWidth2((WelriTec.FtsWidth)widthType, (int)(short)(int)widthPercent);
				inner.oms(WelriTec.Collections.ColumnCollection.b("", num), preferredWidth);
			}
			else if ((WelriTec.WidthType)widthType == WelriTec.WidthType.Twip)
			{
				preferredWidth = new PreferredWidth2((WelriTec.FtsWidth)widthType, (int)(short)(int)widthTwips);
				inner.oms(WelriTec.Collections.ColumnCollection.b("", num), preferredWidth);
			}
		}
		else if (preferredWidth != null)
		{
			inner.oms(WelriTec.Collections.ColumnCollection.b("", num), preferredWidth);
		}
		// Row span is written only when it is above 1 and the cell merge differs from the fixed
		// string; a span of 1 is never written.
		if (cellMerge != WelriTec.Collections.ColumnCollection.b("", num) && rowSpan != null && (short)rowSpan > 1)
		{
			inner.oms(WelriTec.Collections.ColumnCollection.b("", num), rowSpan);
		}
		string mergeKey = flag ? WelriTec.Collections.ColumnCollection.b("", num) : WelriTec.Collections.ColumnCollection.b("", num);
		// When the merge equals the fixed string, omj gets only the key; any other value goes to
		// omu with the key.
		if (cellMerge == WelriTec.Collections.ColumnCollection.b("", num))
		{
			inner.omj(mergeKey);
		}
		else
		{
			inner.omu(mergeKey, cellMerge);
		}
		string rowMergeKey = flag ? WelriTec.Collections.ColumnCollection.b("", num) : WelriTec.Collections.ColumnCollection.b("", num);
		if (rowMerge == WelriTec.Collections.ColumnCollection.b("", num))
		{
			inner.omj(rowMergeKey);
		}
		else
		{
			inner.omu(rowMergeKey, rowMerge);
		}
		string bordersKey = WelriTec.Collections.ColumnCollection.b("", num);
		// Eight pairs, each a name string followed by a border, in the order top, left, bottom,
		// right, horizontal, vertical, diagonal down, diagonal up; this differs from the order in
		// which they were read.
		object[] borders = new object[16]
		{
			WelriTec.Collections.ColumnCollection.b("", num),
			borderTop,
			WelriTec.Collections.ColumnCollection.b("", num),
			borderLeft,
			WelriTec.Collections.ColumnCollection.b("", num),
			borderBottom,
			WelriTec.Collections.ColumnCollection.b("", num),
			borderRight,
			WelriTec.Collections.ColumnCollection.b("", num),
			borderHorizontal,
			WelriTec.Collections.ColumnCollection.b("", num),
			borderVertical,
			WelriTec.Collections.ColumnCollection.b("", num),
			borderDiagonalDown,
			WelriTec.Collections.ColumnCollection.b("", num),
			borderDiagonalUp
		};
		inner.omt(bordersKey, flag, borders);
		inner.omt(shading);
		inner.oms(WelriTec.Collections.ColumnCollection.b("", num), firstMark);
		// Paddings are skipped only when the owner is a TableCell whose CellFormat reports
		// SamePaddingsAsTable; an owner of any other type always gets them.
		if (!(A_0.OwnerBase is WelriTec.TableCell) || !(A_0.OwnerBase as WelriTec.TableCell).CellFormat.SamePaddingsAsTable)
		{
			inner.omt(WelriTec.Collections.ColumnCollection.b("", num), paddingTop, paddingLeft, paddingBottom, paddingRight);
		}
		inner.omu(flag ? WelriTec.Collections.ColumnCollection.b("", num) : WelriTec.Collections.ColumnCollection.b("", num), textDirection);
		inner.oms(WelriTec.Collections.ColumnCollection.b("", num), secondMark);
		inner.omu(WelriTec.Collections.ColumnCollection.b("", num), verticalAlignment);
		inner.oms(WelriTec.Collections.ColumnCollection.b("", num), thirdMark);
	}
}

internal class CellEntryList : ArrayList
{
	/// <summary>
	/// Reads cast to CellEntry, so an element of another type added through the base class throws
	/// InvalidCastException when it is read here.
	/// </summary>
	public new CellEntry this[int index]
	{
		get
		{
			return (CellEntry)base[index];
		}
		set
		{
			base[index] = value;
		}
	}
}
