/*
 * Holds the row-level table properties read from a binary property stream and makes them available
 * for listing and writing. ApplyProperties fills the fields from the property codes it recognises,
 * GetPropertyEntries lists all ten fields, and WriteRow emits the frame flags, row height and
 * cant-split setting to a PropertyWriter. WriteRow only sees values set earlier by ApplyProperties
 * or the setters, so it must be called after them.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Docx;
using System;
using System.Collections;

internal class TableRowFormat : PropertyBase2
{
	private CellSpanValue paragraphGroup;

	private CellSpanValue spanValue2;

	private CellSpanValue spanValue3;

	private TableWidth widthBefore;

	private TableWidth widthAfter;

	private CellMargin cantSplit;

	private RowHeight rowHeight;

	private CellMargin headerRow;

	private TableWidth tableWidth;

	private FrameFlags frameFlags;

	public RowHeight RowHeight()
	{
		return rowHeight;
	}

	public void SetRowHeight(RowHeight value)
	{
		rowHeight = value;
	}

	public CellMargin HeaderRow()
	{
		return headerRow;
	}

	public void SetHeaderRow(CellMargin value)
	{
		headerRow = value;
	}

	/// <summary>
	/// Reads each property in stream order and keeps only the recognised codes; other codes are
	/// ignored. A code that occurs twice overwrites the earlier value.
	/// </summary>
	internal void ApplyProperties(CellContext context, PropertyStream rProp, PropertyCommand[] rPropModifier)
	{
		foreach (PropertyReader item in rProp.xsb())
		{
			short num;
			switch ((SprmEnum)item.anpx().znh())
			{
			case SprmEnum.sprmTIpgp:
				paragraphGroup = new CellSpanValue(BitConverter.ToInt32(item.anqa(), 0));
				break;
			case SprmEnum.sprmTWidthBefore:
				// The width is read as two bytes starting at offset 1, so the first operand byte
				// is skipped.
				widthBefore = new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, BitConverter.ToInt16(item.anqa(), 1));
				break;
			case SprmEnum.sprmTWidthAfter:
				widthAfter = new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, BitConverter.ToInt16(item.anqa(), 1));
				break;
			case SprmEnum.sprmTDyaRowHeight:
				rowHeight = new RowHeight();
				num = BitConverter.ToInt16(item.anqa(), 0);
				// A positive height is a minimum, while zero or a negative height is exact, using
				// its magnitude. For example, -300 gives Exact with 300 twips.
				if (0 < num)
				{
					rowHeight.ajml(WheightRuleType.At_least);
					rowHeight.ajml(new TwipLength((uint)num));
				}
				else
				{
					rowHeight.ajml(WheightRuleType.Exact);
					// The value is widened to int before Math.Abs, so -32768 becomes 32768 without
					// overflow.
					rowHeight.ajml(new TwipLength((uint)Math.Abs((int)num)));
				}
				break;
			case SprmEnum.sprmTTableHeader:
				headerRow = new CellMargin(item.anqa()[0]);
				break;
			case SprmEnum.sprmTFCantSplit:
			case SprmEnum.sprmTFCantSplit90:
				// Both codes set the flag to true regardless of their operand.
				cantSplit = new CellMargin(true);
				break;
			}
		}
	}

	public ActionInfo[] GetActionInfos()
	{
		return new ActionInfo[0];
	}

	/// <summary>
	/// Returns one entry per field in declaration order, including fields still null.
	/// </summary>
	public ActionEntry[] GetPropertyEntries()
	{
		int num = 5;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), paragraphGroup));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), spanValue2));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), spanValue3));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), widthBefore));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), widthAfter));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), cantSplit));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), rowHeight));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), headerRow));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), tableWidth));
		arrayList.Add(new ActionEntry(PdfNamedAction.b("M\u00b9\u0018N²R(Y\u00b9\u0005J¯g(N¢\nm", num), frameFlags));
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}

	internal void WriteRow(PropertyWriter A_0)
	{
		// Output order is frame flags, row height, then cant-split, and each null part is skipped.
		if (frameFlags != null)
		{
			frameFlags.vlk(A_0);
		}
		if (rowHeight != null)
		{
			rowHeight.ajml(A_0);
		}
		if (cantSplit != null)
		{
			int num = 0;
			// Chooses between the two value strings from the flag state held in cantSplit.
			A_0.ajmd(new ActionEntry2(PdfNamedAction.b("K±X§X¨K꘽\u0092 ", num), (cantSplit.anov() ? PdfNamedAction.b("8f\u0095U\u007f\u0094B\u0010", num) : PdfNamedAction.b("8f\u0080S\u007f¨J\u0019G\ufb9b¡Eà©\u007f", num))));
		}
	}
}
