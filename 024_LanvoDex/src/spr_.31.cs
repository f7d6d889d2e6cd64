/*
 * Collects elements into line items (sprᧀ) ordered by vertical position and measures the spacing
 * between them. The add method routes each incoming element by type: sprᣧ or sprἎ elements may
 * merge into an existing sprᣧ line, nested containers are flattened, and sprᮠ elements are wrapped
 * in a new sprᣧ. The gaps between consecutive items' ᜂ().Y values feed the average and line-height
 * getters. The line-height getter falls back to the parent's gaps, then to child heights, then to
 * 12.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class sprᷳ : fo
{
	/// <summary>
	/// Threshold for tc.ᜑ, checked in both argument orders.
	/// </summary>
	internal static float ilh = 0.75f;

	internal static float ili = 1.5f;

	internal override void ᜀ(sprᱣ A_0)
	{
		base.ᜀ(A_0);
		kw.ᜀ(A_0, ᜇ(), kw.ᜃ);
	}

	internal override bool ᜀ(av A_0)
	{
		bool result = true;
		if (A_0 is sprᣧ || A_0 is sprἎ)
		{
			// If tc.ᜑ falls below ilh in both orders, the element is added directly and no merge
			// is attempted.
			if (!(tc.ᜑ(A_0, this) >= ilh) && !(tc.ᜑ(this, A_0) >= ilh))
			{
				base.ᜀ(A_0);
				return result;
			}
			bool merged = false;
			IEnumerator enumerator = GetEnumerator();
			try
			{
				// The first item is used whose ᜇ() element matches A_0 on ᜂ().Y and on ᜇ().Y
				// (called with 1.5). Only a sprᣧ target absorbs A_0; otherwise the scan continues.
				while (enumerator.MoveNext())
				{
					sprᧀ current = (sprᧀ)enumerator.Current;
					if (!tc.ᜀ(current.ᜇ().ᜂ().Y, A_0.ᜂ().Y))
					{
						continue;
					}
					if (!tc.ᜀ(current.ᜇ().ᜇ().Y, A_0.ᜇ().Y, 1.5))
					{
						continue;
					}
					if (current.ᜇ() is sprᣧ target)
					{
						((fo)target).ᜀ(A_0);
						merged = true;
						break;
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			if (!merged)
			{
				base.ᜀ(A_0);
			}
			return result;
		}
		if (A_0 is sprᷳ sprᷳ2)
		{
			// Each child of the nested block is re-added through this method, so the merge rules
			// apply to it.
			IEnumerator enumerator2 = sprᷳ2.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					sprᧀ current = (sprᧀ)enumerator2.Current;
					ᜀ(current.ᜇ());
				}
			}
			finally
			{
				if (enumerator2 is IDisposable disposable2)
				{
					disposable2.Dispose();
				}
			}
			return result;
		}
		if (A_0 is sprᮠ src)
		{
			// The wrapped element goes back through this method, so it takes the sprᣧ branch.
			sprᣧ line = new sprᣧ(src);
			ᜀ((av)line);
			return result;
		}
		if (A_0 is fo block)
		{
			IEnumerator enumerator3 = block.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					sprᧀ current = (sprᧀ)enumerator3.Current;
					ᜀ(current.ᜇ());
				}
			}
			finally
			{
				if (enumerator3 is IDisposable disposable3)
				{
					disposable3.Dispose();
				}
			}
			return result;
		}
		// Any other element type is rejected and nothing is added.
		result = false;
		return result;
	}

	internal override void ᜀ(ArrayList A_0)
	{
		foreach (object item in A_0)
		{
			av value = (av)item;
			ᜀ(value);
		}
	}

	[SpecialName]
	internal float ᜁ()
	{
		double num = 0.0;
		// Needs more than two items; with two or fewer the result is 0.
		if (ezc() > 2)
		{
			num = sprᩑ.ᜀ(ᜄ());
			num /= (double)ᜎ();
		}
		return (float)num;
	}

	internal ArrayList ᜀ(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > ezc())
		{
			throw new ArgumentException("Init out of IList. Index was out of range. Must be non-negative and less than the size of the collection.\r\n\r\nParameter name: " + ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Yields one fewer gap than the span holds, e.g. A_0=1, A_1=4 gives Y(2)-Y(1) and
		// Y(3)-Y(2).
		int num = A_1 - A_0 - 1;
		int num2 = 0;
		while (num2 < num)
		{
			double value = ᜀ(num2 + A_0 + 1).ᜂ().Y - ᜀ(num2 + A_0).ᜂ().Y;
			arrayList.Add(value);
			num2++;
		}
		return arrayList;
	}

	internal ArrayList ᜄ()
	{
		ArrayList arrayList = new ArrayList();
		// n items give n-1 gaps, where gap k = Y(k+1)-Y(k); zero or one item gives an empty list.
		if (ezc() > 1)
		{
			double num = ᜀ(0).ᜂ().Y;
			int num2 = 1;
			while (num2 < ezc())
			{
				double num3 = ᜀ(num2).ᜂ().Y;
				double value = num3 - num;
				arrayList.Add(value);
				num = num3;
				num2++;
			}
		}
		return arrayList;
	}

	internal int ᜁ(av A_0)
	{
		// Returns i-1, the index in the ᜄ() list of the gap ending at A_0, which matches exactly
		// on Y. Returns -1 if there is no match, including when A_0 is item 0.
		for (int i = 1; i < ezc(); i++)
		{
			double y = ᜀ(i).ᜂ().Y;
			if (y == A_0.ᜂ().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	[SpecialName]
	internal float ᜅ()
	{
		double num = 0.0;
		if (ezc() > 1)
		{
			ArrayList arrayList = ᜄ();
			num = sprᩑ.ᜀ(arrayList);
			// Rounds to the nearest 0.5: 13.3 → 26.6 → 27 → 13.5, which the final int cast
			// truncates to 13.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (ᜧ() != null)
		{
			sprᷳ parent = ᜧ() as sprᷳ;
			if (parent != null)
			{
				ArrayList gaps = parent.ᜄ();
				int index = parent.ᜁ(this);
				if (index <= -1)
				{
					num = parent.ᜅ();
				}
				else
				{
					num = (double)gaps[index];
				}
				// If the parent's gap is under 6 and this block is more than 1 taller, this
				// block's own height is used instead.
				if (num < 6.0 && ᜇ().Height - num > 1.0)
				{
					num = ᜇ().Height;
				}
			}
		}
		if (num == 0.0)
		{
			// For a single item, takes the largest child height plus 0.5, with each sprἎ child
			// counting as 1.
			if (ezc() == 1)
			{
				for (int i = 0; i < ᜀ(0).ᜍ(); i++)
				{
					if (ᜀ(0).ᜀ(i) is sprἎ)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						num = Math.Max(num, ᜀ(0).ᜀ(i).ᜇ().Height + 0.5);
					}
				}
			}
			if (num == 0.0)
			{
				num = 12.0;
			}
		}
		if (num < 0.0)
		{
			return 0;
		}
		return (int)num;
	}

	[SpecialName]
	internal HorizontalAlignmentEnum ᜈ()
	{
		return ᜀ();
	}

	private HorizontalAlignmentEnum ᜀ()
	{
		// Always Left.
		return HorizontalAlignmentEnum.Left;
	}

	private bool ᜀ(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
	{
		bool result = true;
		A_0 = new ArrayList();
		A_1 = new ArrayList();
		A_2 = new ArrayList();
		int num = 0;
		while (num < ezc())
		{
			for (int j = 0; j < ᜀ(num).ᜍ(); j++)
			{
				// Any sprἎ child causes a return of false with empty lists.
				if (ᜀ(num).ᜀ(j) is sprἎ)
				{
					result = false;
					break;
				}
			}
			num++;
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int i = 0; i < ezc(); i++)
		{
			double left = ᜀ(i).ᜇ().Left;
			A_0.Add(Math.Abs(left - ᜇ().Left));
			// Left offsets are recorded for every item. Right and center offsets skip the last
			// item unless it is the only one.
			if (i != ezc() - 1 || ezc() == 1)
			{
				double right = ᜀ(i).ᜇ().Right;
				A_2.Add(Math.Abs(right - ᜇ().Right));
				double center = ᜀ(i).ᜨ().X;
				A_1.Add(Math.Abs(center - ᜨ().X));
				result = true;
			}
		}
		return result;
	}
}
