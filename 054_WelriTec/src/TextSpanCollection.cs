/*
 * Typed ArrayList of TextSpan items that sums the lengths returned by each span's ᜅ() and reads a
 * PropertyBlock through the last span.
 */
using System.Collections;

	internal class TextSpanCollection : ArrayList
	{
		public new TextSpan this[int index]
		{
			get
			{
				return (TextSpan)base[index];
			}
		}

		internal TextSpan Last
		{
			get
			{
				// Requires a non-empty list; with no items, index -1 throws
				// ArgumentOutOfRangeException.
				return this[Count - 1];
			}
		}

		internal int TotalTextLength()
		{
			int total = 0;
			int i = 0;
			while (i < Count)
			{
				total += this[i].ᜅ().Length;
				i++;
			}
			return total;
		}

		internal PropertyBlock BuildSummary()
		{
			return Last.ᜆ().ᜁ().ᜁ();
		}
	}
