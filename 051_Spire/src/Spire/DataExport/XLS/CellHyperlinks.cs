/*
 * Keeps CellHyperlink items in the base Collection, storing the given owner object and casting
 * items back to CellHyperlink on read.
 */
using System;

namespace Spire.DataExport.XLS
{
	public class CellHyperlinks : Spire.DataExport.Collections.Collection
	{
		public CellHyperlinks(object Holder)
		{
			m_holder = Holder;
		}

		public CellHyperlink Add(CellHyperlink Item)
		{
			base.Add(Item);
			return Item;
		}

        public new CellHyperlink this[int Index]
		{
			get
			{
				// Returns null instead of throwing if the stored item is not a CellHyperlink.
				return base[Index] as CellHyperlink;
			}
			set
			{
				base[Index] = value;
			}
		}

	}

}
