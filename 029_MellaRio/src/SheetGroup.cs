/*
 * Represents a grouping object in a sheet's book, with a locked flag and a shadow row.
 * CollectCells finds the other top-level items whose placement falls within the group's, comparing
 * twip boxes or cell anchors and pixel extents depending on each item's mode, and also pulls in
 * the members of container items it collects.
 */
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
internal class SheetGroup : CellStyle9
{
    private bool locked;

    internal SheetGroup(SheetContext2 book) : base(book, RecordKind.const_19, book) 
    {
        Shadow = new SheetRow(this);
    }

    public bool Locked() 
    {
        return locked;
    }

    public void SetLocked(bool value) 
    {
        locked = value;
    }

	internal ArrayList CollectCells()
	{
		ArrayList arrayList = new ArrayList();
		Alignment5 mode = Mode();
		// The group's anchors and extents are read in mode const_2, then the original mode is
		// restored so the call leaves the group as it found it.
		SetMode(Alignment5.const_2);
		int num = StartX();
		int num2 = StartY();
		int num3 = EndX();
		int num4 = EndY();
		int num5 = ComputeTotalExtent();
		int num6 = ComputeBaseline();
		int num7 = ComputeStartPixels();
		int num8 = ComputeEndPixels();
		Mode(mode);
		int num9 = -1;
		int num10 = -1;
		int num11 = -1;
		int num12 = -1;
		// Items with a parent view are skipped, so only top-level items are tested directly.
		foreach (CellStyle9 item in GetBook())
		{
			if (item == this || item.HasParentView())
			{
				continue;
			}
			bool flag = false;
			Alignment5 itemMode = item.Mode();
			switch (itemMode)
			{
			case Alignment5.const_0:
				if (num9 == -1)
				{
					// The group's own twip box is computed once, on the first const_0 item, and
					// reused for the rest.
					num9 = GetAlignedOffset();
					num10 = GetEndOffsetTwips();
					num11 = num10 + GetWidthTwips();
					num12 = num9 + GetHeightTwips();
				}
				int num13 = item.GetAlignedOffset();
				int num14 = item.GetEndOffsetTwips();
				int num15 = num14 + item.GetWidthTwips();
				int num16 = num13 + item.GetHeightTwips();
				// The item's whole box must lie inside the group's box on all four sides.
				if (num13 >= num9 && num16 <= num12 && num14 >= num10 && num15 <= num11)
				{
					flag = true;
				}
				break;
			case Alignment5.const_1:
			case Alignment5.const_2:
				int num17 = item.StartX();
				int num18 = item.StartY();
				int num19 = item.EndX();
				int num20 = item.EndY();
				// Anchors are compared column first, then row: with a group start of column 2, row
				// 5, an item starting at column 2, row 7 passes, while column 2, row 4 fails.
				if ((num17 > num || (num17 == num && num18 >= num2)) && (num19 > num3 || (num19 == num3 && num20 >= num4)))
				{
					item.SetMode(Alignment5.const_2);
					int num21 = item.ComputeTotalExtent();
					int num22 = item.ComputeBaseline();
					int num23 = item.ComputeStartPixels();
					int num24 = item.ComputeEndPixels();
					// The extents are read after switching the item to const_2, and its own mode
					// is put back right after.
					flag = (num21 < num5 || (num21 == num5 && num22 <= num6)) && (num23 < num7 || (num23 == num7 && num24 <= num8));
					item.Mode(itemMode);
				}
				break;
			}
			if (!flag)
			{
				continue;
			}
			arrayList.Add(item);
			if (item.IsEmpty())
			{
				// Container items contribute their elements as well, so a collected group brings
				// its members along.
				arrayList.AddRange(((ContainerNode)(object)item).ToArray());
			}
		}
		return arrayList;
	}

	internal void CopyStateFrom(SheetGroup source, CopyOptions options)
	{
		CopyFrom(source, options);
		locked = source.locked;
	}
}
