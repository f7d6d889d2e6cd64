/*
 * Keeps IRegistrable items in the anmo dictionary under lowercased keys, so Add, Find and Contains
 * match names case-insensitively and enumeration yields the stored items.
 */
using SPR = System;

internal partial class ItemRegistry : SPR.Collections.Generic.IEnumerable<IRegistrable>
{
	private static ItemRegistry instance;

	public void Add(IRegistrable A_0)
	{
		SPR.String a = A_0.zhm().ToLower();
		if (anmo.ContainsKey(a))
		{
			// An item whose lowercased key is already present replaces the earlier one instead of
			// throwing.
			anmo[a] = A_0;
		}
		else
		{
			anmo.Add(a, A_0);
		}
		A_0.zhl(this);
	}

	public IRegistrable Find(SPR.String A_0)
	{
		A_0 = A_0.ToLower();
		if (anmo.ContainsKey(A_0))
		{
			return anmo[A_0];
		}
		// An unknown name gives null rather than an exception.
		return null;
	}

	public SPR.Boolean Contains(SPR.String A_0)
	{
		return anmo.ContainsKey(A_0.ToLower());
	}

	public SPR.Collections.Generic.IEnumerator<IRegistrable> GetEnumerator()
	{
		return anmo.Values.GetEnumerator();
	}

	SPR.Collections.IEnumerator SPR.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
