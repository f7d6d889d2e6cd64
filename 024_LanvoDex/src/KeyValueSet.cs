/*
 * Holds sets of allowed values for the four header fields (kind, size, level and instance), used
 * to test record headers read from a stream or to build one key header. Add appends a value, while
 * Set replaces the list with one value. MatchesAny and ReadFrom treat each list as a filter.
 * BuildKey turns lists holding at most one value into a ClientData.
 */
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class KeyValueSet
{
	/// <summary>
	/// Each ArrayList holds boxed values, so the casts in MatchesAny and BuildKey must match the
	/// Add type.
	/// </summary>
	private ArrayList shortValues = new ArrayList();

	private ArrayList longValues = new ArrayList();

	private ArrayList intValues = new ArrayList();

	private ArrayList altShortValues = new ArrayList();

	internal void AddShort(short value)
	{
		shortValues.Add(value);
	}

	internal void AddLong(long value)
	{
		longValues.Add(value);
	}

	internal void AddInt(int value)
	{
		intValues.Add(value);
	}

	internal void AddAltShort(short value)
	{
		altShortValues.Add(value);
	}

	internal void SetShort(short value)
	{
		shortValues.Clear();
		shortValues.Add(value);
	}

	internal void SetLong(long value)
	{
		longValues.Clear();
		longValues.Add(value);
	}

	internal void SetInt(int value)
	{
		intValues.Clear();
		intValues.Add(value);
	}

	internal void SetAltShort(short value)
	{
		altShortValues.Clear();
		altShortValues.Add(value);
	}

	/// <summary>
	/// At end of stream this returns false without reading. Otherwise it reads a header, rewinds 8
	/// bytes so the caller can read the record itself, and tests the header.
	/// </summary>
	internal static bool ReadFrom(KeyValueSet set, BinaryReader reader)
	{
		if (reader.BaseStream.Position == reader.BaseStream.Length)
		{
			return false;
		}
		ClientData header = new ClientData();
		header.Read(reader);
		reader.BaseStream.Position -= 8L;
		return set.MatchesAny(header);
	}

	internal bool MatchesAny(ClientData header)
	{
		// An empty list acts as a wildcard, and a non-empty one passes if any value equals the
		// header field. For example, kinds {1,2} with header kind 2 passes, but levels {0} with
		// level 3 fails.
		bool flag = shortValues.Count == 0;
		foreach (short item in shortValues)
		{
			flag |= (item == header.GetKind());
		}
		if (!flag)
		{
			return false;
		}
		flag = longValues.Count == 0;
		foreach (long item2 in longValues)
		{
			flag |= (item2 == header.GetSize());
		}
		if (!flag)
		{
			return false;
		}
		flag = intValues.Count == 0;
		foreach (int item3 in intValues)
		{
			flag |= (item3 == header.GetLevel());
		}
		if (!flag)
		{
			return false;
		}
		flag = altShortValues.Count == 0;
		foreach (short item4 in altShortValues)
		{
			flag |= (item4 == header.GetInstance());
		}
		return flag;
	}

	/// <summary>
	/// Throws ArgumentException when any list holds more than one value. An empty list leaves that
	/// field as a new ClientData has it.
	/// </summary>
	internal ClientData BuildKey()
	{
		ClientData key = new ClientData();
		if (shortValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("[8\u007f\u001b\u0017EbW(H*\u0012<.Xn77]c3\"TqNT=\u0017,s=)*[wdd\"Z\u007fO\u0001k6~:dddddd", 15));
		}
		if (longValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("\u001a`+\u0018\u001d<U\u0012c+P:\r^A\u001bc,cG\u0016x!>\u0003^c\u0019z\u0018_xu~\u001037T\u001fo?\u0017\u007f-r!dddddd\n\u0003}P\u0002i6|d<P@ ", 15));
		}
		if (intValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("\u001bd#\u0003&\u001aa$\u000bs:\\$O\\F\u0016f7cI\u000b+(8\u0012mf\u0000s\u0001Wp:q!dddddd#\b}_\u0002*!sy\"ddddddC", 15));
		}
		if (altShortValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("\u001a`+\u0018\u001d<s<;.\u007fU`j\u0018*'D|c:[$_cl9\u000e_~'~\"dddddd&\u000e\u001a9_a,v,_ttdddddd<\u007f T~~", 15));
		}
		if (shortValues.Count != 0)
		{
			key.SetKind((short)shortValues[0]);
		}
		if (longValues.Count != 0)
		{
			key.SetSize((long)longValues[0]);
		}
		if (intValues.Count != 0)
		{
			key.SetLevel((int)intValues[0]);
		}
		if (altShortValues.Count != 0)
		{
			key.SetInstance((short)altShortValues[0]);
		}
		return key;
	}

	/// <summary>
	/// Every list holds only -1, so MatchesAny passes only headers whose four fields all equal -1.
	/// </summary>
	internal static KeyValueSet CreateDefault()
	{
		KeyValueSet set = new KeyValueSet();
		set.SetShort(-1);
		set.SetLong(-1L);
		set.SetInt(-1);
		set.SetAltShort(-1);
		return set;
	}
}
