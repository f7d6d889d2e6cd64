/*
 * Enumerates every item of every track in a CellRunList in order, one item per MoveNext, and skips
 * tracks whose item list is null or empty. Current yields the item as Cell3, or null when the
 * position is outside any item.
 */
using System;
using System.Collections;

internal class PageEnumerator : IEnumerator
{
		private CellRunList rows;

		private ArrayList currentItems;

		private int itemIndex = -1;

		private int trackIndex = -1;

		internal PageEnumerator(CellRunList rows)
	    {
			this.rows = rows;
		}

		public bool MoveNext()
		{
			if (rows.CellTotal == 0)
			{
				return false;
			}
			// A trackIndex of -1 means enumeration has not started, so the first call goes
			// straight to the track scan.
			if (trackIndex != -1)
			{
				itemIndex++;
				if (itemIndex < currentItems.Count)
				{
					return true;
				}
			}
			trackIndex++;
			while (trackIndex < rows.Count)
			{
				Track track = rows.tte(trackIndex);
				currentItems = track.Items();
				if (currentItems != null && currentItems.Count > 0)
				{
					itemIndex = 0;
					return true;
				}
				trackIndex++;
			}
			return false;
		}

		public void Reset()
		{
			itemIndex = (trackIndex = -1);
			currentItems = null;
		}

		object IEnumerator.Current
		{
			get
			{
				if (trackIndex < 0)
				{
					return null;
				}
				if (trackIndex >= rows.Count)
				{
					return null;
				}
				if (itemIndex < 0)
				{
					return null;
				}
				if (itemIndex >= currentItems.Count)
				{
					return null;
				}
				return (Cell3)currentItems[itemIndex];
			}
		}
}
