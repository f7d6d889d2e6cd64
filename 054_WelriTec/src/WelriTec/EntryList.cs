/*
 * Holds list entries and makes this list the owner of each added entry.
 */
using System.Collections.Generic;

namespace WelriTec
{
	internal class EntryList : List<ListEntry>

	{
		public EntryList()
		{
		}

		public void AddEntry(ListEntry A_0)
		{
			base.Add(A_0);
			A_0.SetOwner(this);
		}
	}
}
