/*
 * Turns an integer into text by greedily spelling it from the context's runs, each carrying a
 * number asrx() and a string asry(), and hands the value to ynn().sdb when it is negative or
 * cannot be spelled that way.
 */
using System.Text;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Impl;

	internal class TextJoiner : EncoderBase
	{
		public TextJoiner(EncodingContext2 context)
			: base(context)
		{ }

		public override string __n5feceb66ffc86f38d952786c(int value)
		{
			if (value < 0)
			{
				return sdb().ynn().sdb(value);
			}
			// Sorts the shared run list in place, largest asrx() first, so the loop tries big runs
			// first and the last entry holds the smallest value; the list stays reordered after
			// the call.
			sdb().ynq().Sort(CompareByValueDescending);
			if (value == 0)
			{
				return sdb().ynq()[sdb().ynq().Count - 1].asrx() != 0
					? sdb().ynn().sdb(value)
					: sdb().ynq()[sdb().ynq().Count - 1].asry();
			}
			StringBuilder stringBuilder = new StringBuilder();
			IEnumerator<EncodingContext2.TextRun> enumerator = (IEnumerator<EncodingContext2.TextRun>)sdb().ynq().GetEnumerator();
			int remaining = value;
			while (remaining > 0)
			{
				if (!enumerator.MoveNext())
				{
					return stringBuilder.ToString();
				}
				// Example with runs 10 "X", 5 "V", 1 "I": 13 gives "X", skips 5 because 3/5 is 0,
				// then "III"; 14 would need four "I", and more than three repeats sends the whole
				// value to the fallback.
				int repeat = remaining / enumerator.Current.asrx();
				if (repeat > 3)
				{
					return sdb().ynn().sdb(value);
				}
				for (; repeat > 0; repeat--)
				{
					stringBuilder.Append(enumerator.Current.asry());
					remaining -= enumerator.Current.asrx();
				}
			}
			return stringBuilder.ToString();
		}

		private static int CompareByValueDescending(EncodingContext2.TextRun first, EncodingContext2.TextRun second)
		{
			return first.asrx().CompareTo(second.asrx()) * -1;
		}
	}
