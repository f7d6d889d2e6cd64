/*
 * Keeps PageInfo entries keyed by their oqe() value, and returns the series default from abmt()
 * for any missing index. Synchronize fills gaps in each stored entry from that default: missing
 * oqi data, a zero zkt, absent opw and opv, and a negative oqf().
 */
using System.Collections;

internal class SegmentIndex
{
	private readonly SeriesData seriesData;

	private readonly Hashtable pages = new Hashtable();

	internal SegmentIndex(SeriesData seriesData)
	{
		this.seriesData = seriesData;
	}

	internal PageInfo this[int index]
	{
		get
		{
			// A missing key reads as the default, while Any still counts only stored entries.
			if (this.pages[index] == null)
			{
				return this.seriesData.abmt();
			}
			return (PageInfo)this.pages[index];
		}
	}

	internal PageInfo First()
	{
		return this[0];
	}

	internal bool Any()
	{
		return this.pages.Count > 0;
	}

	internal void Add(PageInfo pageInfo)
	{
		// A second entry with the same oqe() replaces the first.
		this.pages[pageInfo.oqe()] = pageInfo;
	}

	internal void Synchronize()
	{
		foreach (DictionaryEntry dictionaryEntry in this.pages)
		{
			PageInfo pageInfo = (PageInfo)dictionaryEntry.Value;
			if (!pageInfo.oqj() && this.seriesData.abmt().oqj())
			{
				pageInfo.oqf(this.seriesData.abmt().oqi());
			}
			if (pageInfo.oqj() && this.seriesData.abmt().oqj())
			{
				if ((int)pageInfo.oqi().zkt() == 0)
				{
					pageInfo.oqi().zkt(this.seriesData.abmt().oqi().zkt());
				}
				if (pageInfo.oqi().zkw() && !this.seriesData.abmt().oqi().zkw())
				{
					pageInfo.oqi().zkt(this.seriesData.abmt().oqi().zku());
				}
			}
			if (pageInfo.oqk().opw() == null && pageInfo.oqk().opv() == null)
			{
				if (this.seriesData.abmt().oqk().opv() != null)
				{
					pageInfo.oqk().opw(this.seriesData.abmt().oqk().opv());
				}
				// When the default has both values set, opw wins because it is copied last.
				if (this.seriesData.abmt().oqk().opw() != null)
				{
					pageInfo.oqk().opw(this.seriesData.abmt().oqk().opw());
				}
			}
			if (pageInfo.oqf() < 0 && this.seriesData.abmt().oqf() >= 0)
			{
				pageInfo.oqg(this.seriesData.abmt().oqf());
			}
		}
	}
}
