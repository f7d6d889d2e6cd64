/*
 * Resolves a cell's slot index through a chain of fallbacks, and gathers cell ranges from two
 * optional document sources into one list.
 */
using System.Collections;

internal partial class SheetDataWriter : IEnumerable
{
	internal int FindSlot(Cell3 cell, int row, int column)
	{
		// A cell's own Position is used unless it is -1, which marks it as unset.
		if (cell != null && cell.Position != -1)
		{
			return cell.Position;
		}
		Track track = this.cellBlocks.ttd(row, true, false);
		if (track != null && track.HasTarget())
		{
			return track.ItemIndex();
		}
		int index = this.cells.aogm(column);
		// When the column lookup gives -1, the result comes from aogf instead of from an entry.
		if (index == -1)
		{
			return this.cells.aogf(column);
		}
		Cell entry = this.cells.aogh(index);
		if (!entry.vlz())
		{
			return -1;
		}
		return entry.vlw();
	}

	internal ArrayList GetEntries()
	{
		ArrayList ranges = new ArrayList();
		if (this.document.jrn != null)
		{
			Hashtable table = this.document.jrn.avqi;
			if (table != null && table.Count > 0)
			{
				foreach (DictionaryEntry item in table)
				{
					CellEntry4 entry = (CellEntry4)item.Value;
					if (entry == null)
					{
						continue;
					}
					CellRange7 range = CellTokenMapper.ParseArea(entry.nit);
					ranges.Add(range);
				}
			}
		}
		if (this.document.jqx != null)
		{
			ArrayList extra = this.document.jqx.rln();
			ranges.AddRange(extra);
		}
		// An empty result comes back as null, so callers must check for null rather than Count.
		if (ranges.Count != 0)
		{
			return ranges;
		}
		return null;
	}
}
