/*
 * Copies the collection by enumerating it and adding a clone of each CounterStyle2 to a new, empty
 * instance, so later changes to the copy's membership leave the original alone.
 */
using System.Collections;
using System.Collections.Generic;

internal partial class ItemCollection3 : IEnumerable<CounterStyle2>
{
		private ItemCollection3 Clone()
		{
			ItemCollection3 copy = new ItemCollection3();
			foreach (CounterStyle2 item in this)
			{
				copy.Add(item.Clone());
			}
			return copy;
		}

		private Dictionary<string, CounterStyle2> items = new Dictionary<string, CounterStyle2>();
}
