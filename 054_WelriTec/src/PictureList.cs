/*
 * A list of floating-layout entries with an in-place quadratic sort. Each pass swaps any earlier
 * entry ranked above the current one, leaving the entries ascending under
 * FloatingLayoutArgs.CompareTo.
 */
using System.Collections.Generic;

internal class PictureList : List<FloatingLayoutArgs>
{
	public void SortItems()
	{
		if (Count == 0)
		{
			return;
		}
		for (int a = Count - 1; a >= 0; a--)
		{
			for (int b = a - 1; b >= 0; b--)
			{
				FloatingLayoutArgs current = base[a];
				FloatingLayoutArgs current2 = base[b];
				if (current.CompareTo(current2) < 0)
				{
					Swap(ref current, ref current2);
					base[a] = current;
					base[b] = current2;
				}
			}
		}
	}

	public void Swap(ref FloatingLayoutArgs A_0, ref FloatingLayoutArgs A_1)
	{
		FloatingLayoutArgs temp = A_0;
		A_0 = A_1;
		A_1 = temp;
	}
}
