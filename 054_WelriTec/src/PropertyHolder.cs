/*
 * Wraps a lazily created PropertyStore of coded entries, exposing typed getters and setters for
 * fixed numeric codes, each with its own default. Bytes are parsed into the store, after which
 * ResolveConflictingEntries settles the case where codes 2049 and 2048 both appear. WriteTo and
 * SerializeToStream emit a one-byte length prefix followed by the store's bytes, and GetSize
 * counts that prefix. IsEquivalentTo first compares every entry of this store against the entry
 * with the same code in the other store, using a comparison chosen by GetCompareType, and then
 * compares the typed accessors in HasSameValues.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class PropertyHolder : RecordBase3
{
	/// <summary>
	/// Length byte read by WriteRange; one byte, so it can only hold 0 to 255.
	/// </summary>
	private byte payloadLength;

	protected PropertyStore propertyStore;

	/// <summary>
	/// Creates the store on first use, so callers going through here never see null.
	/// </summary>
	internal PropertyStore GetStore()
	{
		if (propertyStore == null)
		{
			propertyStore = new PropertyStore();
		}
		return propertyStore;
	}

	/// <summary>
	/// Passing null is accepted; the next GetStore call then creates a fresh, empty store.
	/// </summary>
	internal void SetStore(PropertyStore A_0)
	{
		propertyStore = A_0;
	}

	internal int EntryCount()
	{
		return GetStore().aeqr();
	}

	internal override int GetSize()
	{
		// The extra 1 is the length-prefix byte that WriteTo writes before the store's bytes.
		return 1 + GetStore().__n2c624232cdd221771294dfbb();
	}

	/// <summary>
	/// The three reserved flags always read false and their setters ignore the value, so the
	/// HasSameValues checks on them never differ.
	/// </summary>
	internal bool ReservedFlagA()
	{
		return false;
	}

	internal void SetReservedFlagA(bool A_0)
	{
	}

	internal bool ReservedFlagB()
	{
		return false;
	}

	internal void SetReservedFlagB(bool A_0)
	{
	}

	internal bool ReservedFlagC()
	{
		return false;
	}

	internal void SetReservedFlagC(bool A_0)
	{
	}

	internal ushort ShortProperty18992()
	{
		return propertyStore.aeqw(18992, (ushort)0);
	}

	internal void SetShortProperty18992(ushort A_0)
	{
		// A zero argument writes nothing, leaving any earlier value in place.
		if (A_0 != 0)
		{
			propertyStore.__n5feceb66ffc86f38d952786c(18992, A_0);
		}
	}

	internal bool FlagProperty2101()
	{
		return GetStore().__n5feceb66ffc86f38d952786c(2101, false);
	}

	internal void SetFlagProperty2101(bool A_0)
	{
		GetStore().aeqw(2101, A_0);
	}

	internal bool FlagProperty2102()
	{
		return GetStore().__n5feceb66ffc86f38d952786c(2102, false);
	}

	internal void SetFlagProperty2102(bool A_0)
	{
		GetStore().aeqw(2102, A_0);
	}

	internal bool FlagProperty2103()
	{
		return GetStore().__n5feceb66ffc86f38d952786c(2103, false);
	}

	internal void SetFlagProperty2103(bool A_0)
	{
		GetStore().aeqw(2103, A_0);
	}

	internal byte ByteProperty10814()
	{
		return GetStore().__n5feceb66ffc86f38d952786c(10814, (byte)0);
	}

	internal void SetByteProperty10814(byte A_0)
	{
		GetStore().aeqw(10814, A_0);
	}

	internal ushort ShortProperty19023()
	{
		// Codes 19023, 19024 and 19025 default to 65535, while 19011 defaults to 1.
		return GetStore().aeqw(19023, (ushort)65535);
	}

	internal void SetShortProperty19023(ushort A_0)
	{
		GetStore().__n5feceb66ffc86f38d952786c(19023, A_0);
	}

	internal ushort ShortProperty19024()
	{
		return GetStore().aeqw(19024, (ushort)65535);
	}

	internal void SetShortProperty19024(ushort A_0)
	{
		GetStore().__n5feceb66ffc86f38d952786c(19024, A_0);
	}

	internal ushort ShortProperty19025()
	{
		return GetStore().aeqw(19025, (ushort)65535);
	}

	internal void SetShortProperty19025(ushort A_0)
	{
		GetStore().__n5feceb66ffc86f38d952786c(19025, A_0);
	}

	internal ushort ShortProperty19011()
	{
		return GetStore().aeqw(19011, (ushort)1);
	}

	internal void SetShortProperty19011(ushort A_0)
	{
		GetStore().__n5feceb66ffc86f38d952786c(19011, A_0);
	}

	internal byte ByteProperty10818()
	{
		return GetStore().__n5feceb66ffc86f38d952786c(10818, (byte)0);
	}

	internal void SetByteProperty10818(byte A_0)
	{
		GetStore().aeqw(10818, A_0);
	}

	/// <summary>
	/// The stored byte maps 0 to Black and 255 to White; any other byte maps to Red.
	/// </summary>
	internal Color ColorValue()
	{
		byte b = ByteProperty10818();
		if (b == 0)
		{
			return Color.Black;
		}
		if (b == byte.MaxValue)
		{
			return Color.White;
		}
		return Color.Red;
	}

	internal void SetColorValue(Color A_0)
	{
		byte b;
		if (A_0 == Color.Black)
		{
			b = 0;
		}
		else if (A_0 == Color.White)
		{
			b = byte.MaxValue;
		}
		else
		{
			// Every colour other than Black or White is stored as 1, so setting Blue and reading
			// it back gives Red.
			b = 1;
		}
		SetByteProperty10818(b);
	}

	internal bool FlagProperty2104()
	{
		return GetStore().__n5feceb66ffc86f38d952786c(2104, false);
	}

	internal void SetFlagProperty2104(bool A_0)
	{
		GetStore().aeqw(2104, A_0);
	}

	internal bool FlagProperty2105()
	{
		return GetStore().__n5feceb66ffc86f38d952786c(2105, false);
	}

	internal void SetFlagProperty2105(bool A_0)
	{
		GetStore().aeqw(2105, A_0);
	}

	internal PropertyHolder()
	{
	}

	internal PropertyHolder(byte[] A_0, int A_1)
	{
		cjf(A_0, A_1, A_0.Length);
	}

	internal PropertyHolder(ByteSource A_0)
	{
		GetStore().cjf(A_0.jnh(), 0, A_0.jnh().Length);
		ResolveConflictingEntries();
	}

	/// <summary>
	/// Runs only when aeqv reports both 2049 and 2048. aeqr is then called on whichever code's
	/// entry sits later in the aeqv() list: with 2049 at index 3 and 2048 at index 1 it gets 2049,
	/// and with the positions swapped it gets 2048.
	/// </summary>
	private void ResolveConflictingEntries()
	{
		if (!GetStore().aeqv(2049))
		{
			return;
		}
		if (!GetStore().aeqv(2048))
		{
			return;
		}
		int index = GetStore().aeqv().IndexOf(GetStore().aeqx(2049));
		if (index > GetStore().aeqv().IndexOf(GetStore().aeqx(2048)))
		{
			GetStore().aeqr(2049);
		}
		else
		{
			GetStore().aeqr(2048);
		}
	}

	internal PropertyHolder(byte[] A_0)
	{
		GetStore().cjf(A_0, 0, A_0.Length);
		ResolveConflictingEntries();
	}

	/// <summary>
	/// Reads a length byte at A_1 and parses exactly that many following bytes; for example, a byte
	/// of 5 at offset 10 parses offsets 11 through 15.
	/// </summary>
	internal override void WriteRange(byte[] A_0, int A_1, int A_2)
	{
		payloadLength = A_0[A_1];
		A_1++;
		GetStore().cjf(A_0, A_1, (int)payloadLength);
		ResolveConflictingEntries();
	}

	internal override int WriteTo(byte[] A_0, int A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("", 18));
		}
		// The store's size is cast to one byte, matching the single-byte prefix.
		byte a = (byte)propertyStore.__n2c624232cdd221771294dfbb();
		if (A_1 < 0)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("", 18));
		}
		// The check counts the prefix byte too: a 9-byte payload written at offset 0 needs an
		// array of at least 10 bytes.
		if (A_1 + a + 1 > A_0.Length)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("", 18));
		}
		A_0[A_1++] = a;
		if (propertyStore != null)
		{
			propertyStore.cjf(A_0, A_1);
		}
		return a + 1;
	}

	internal int SerializeToStream(BinaryWriter A_0, Stream A_1, int A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("", 18));
		}
		// A_2 counts the prefix byte, so A_2 of 10 writes 9 as the length and returns 10.
		byte a = (byte)(A_2 - 1);
		A_0.Write(a);
		if (propertyStore != null)
		{
			propertyStore.__n5feceb66ffc86f38d952786c(A_0, A_1, (int)a);
		}
		return a + 1;
	}

	internal bool HasEntries()
	{
		if (propertyStore == null)
		{
			return false;
		}
		return propertyStore.aeqr() > 0;
	}

	public bool IsEquivalentTo(PropertyHolder A_0)
	{
		// Starts false, so an empty store never enters the loop and compares as not equivalent.
		bool flag = false;
		System.Collections.IEnumerator enumerator = GetStore().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WordSprm sprm = (WordSprm)enumerator.Current;
				ushort code = sprm.GetRawValue();
				// Only this store's codes are looked up in the other one, so extra entries in the
				// other store go unnoticed here; HasSameValues later compares EntryCount to catch
				// them.
				if (!A_0.GetStore().aeqv((int)code))
				{
					flag = false;
					break;
				}
				WordSprm other = A_0.GetStore().aeqx(sprm.GetRawValue());
				flag = CompareSprms(sprm, other, GetCompareType(code));
				if (!flag)
				{
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (!flag)
		{
			return flag;
		}
		return HasSameValues(A_0);
	}

	/// <summary>
	/// Chooses how two operands with this code are compared; any code not listed is compared byte
	/// by byte.
	/// </summary>
	private static SprmCompareType GetCompareType(ushort code)
	{
		switch (code)
		{
		case 2048:
		case 2049:
		case 2050:
		case 2054:
		case 2058:
		case 2101:
		case 2102:
		case 2103:
		case 2104:
		case 2105:
		case 2106:
		case 2107:
		case 2108:
		case 2132:
		case 2133:
		case 2136:
		case 2138:
		case 2140:
		case 2141:
		case 2165:
		case 2166:
		case 2178:
		case 10351:
		case 10835:
		case 18568:
			return SprmCompareType.Boolean;
		case 10764:
		case 10814:
		case 10818:
		case 10824:
			return SprmCompareType.ByteValue;
		case 18527:
		case 18534:
		case 18541:
		case 18542:
		case 18547:
		case 18548:
		case 19009:
		case 34880:
			return SprmCompareType.ShortValue;
		case 18501:
		case 18992:
		case 19011:
		case 19023:
		case 19024:
		case 19025:
		case 19038:
			return SprmCompareType.UShortValue;
		case 26759:
		case 27139:
			return SprmCompareType.IntValue;
		case 18514:
		case 26736:
			return SprmCompareType.UIntValue;
		default:
			return SprmCompareType.ByteArray;
		}
	}

	/// <summary>
	/// Reads both holders through their typed accessors, so a code missing from both holders counts
	/// as equal because both sides return the same default.
	/// </summary>
	private bool HasSameValues(PropertyHolder A_0)
	{
		if (FlagProperty2101() != A_0.FlagProperty2101())
		{
			return false;
		}
		if (ShortProperty18992() != A_0.ShortProperty18992())
		{
			return false;
		}
		if (!(ColorValue() == A_0.ColorValue()))
		{
			return false;
		}
		if (ReservedFlagB() != A_0.ReservedFlagB())
		{
			return false;
		}
		if (ShortProperty19023() != A_0.ShortProperty19023())
		{
			return false;
		}
		if (ByteProperty10818() != A_0.ByteProperty10818())
		{
			return false;
		}
		if (ShortProperty19024() != A_0.ShortProperty19024())
		{
			return false;
		}
		if (ShortProperty19025() != A_0.ShortProperty19025())
		{
			return false;
		}
		if (ShortProperty19011() != A_0.ShortProperty19011())
		{
			return false;
		}
		if (ReservedFlagC() != A_0.ReservedFlagC())
		{
			return false;
		}
		if (FlagProperty2102() != A_0.FlagProperty2102())
		{
			return false;
		}
		// GetSize and EntryCount catch stores that match on every checked entry but differ in
		// total length or number of entries.
		if (GetSize() != A_0.GetSize())
		{
			return false;
		}
		if (EntryCount() != A_0.EntryCount())
		{
			return false;
		}
		if (FlagProperty2104() != A_0.FlagProperty2104())
		{
			return false;
		}
		if (FlagProperty2105() != A_0.FlagProperty2105())
		{
			return false;
		}
		if (ReservedFlagA() != A_0.ReservedFlagA())
		{
			return false;
		}
		if (FlagProperty2103() != A_0.FlagProperty2103())
		{
			return false;
		}
		if (ByteProperty10814() != A_0.ByteProperty10814())
		{
			return false;
		}
		return true;
	}

	private bool CompareSprms(WordSprm A_0, WordSprm A_1, SprmCompareType A_2)
	{
		switch (A_2)
		{
		case SprmCompareType.Boolean:
			return A_0.IsOperandTrue() == A_1.IsOperandTrue();
		// The two arrays match only when their lengths are equal and every byte at the same index
		// is equal.
		case SprmCompareType.ByteArray:
		{
			byte[] data = A_0.GetOperandData();
			byte[] otherData = A_1.GetOperandData();
			if (data.Length != otherData.Length)
			{
				return false;
			}
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] != otherData[i])
				{
					return false;
				}
			}
			return true;
		}
		case SprmCompareType.ByteValue:
			return A_0.GetOperandByte() == A_1.GetOperandByte();
		case SprmCompareType.IntValue:
			return A_0.GetOperandInt32() == A_1.GetOperandInt32();
		case SprmCompareType.ShortValue:
			return A_0.GetOperandInt16() == A_1.GetOperandInt16();
		case SprmCompareType.UIntValue:
			return A_0.GetOperandUInt32() == A_1.GetOperandUInt32();
		case SprmCompareType.UShortValue:
			return A_0.GetOperandUInt16() == A_1.GetOperandUInt16();
		// Any type without a case here is treated as unequal.
		default:
			return false;
		}
	}
}
