/*
 * Holds page setup values in a keyed property store and serializes them as a 2-byte length
 * followed by the store's own encoding. The typed properties read each key with a default when it
 * is absent and write only non-default values. ReadFrom fills the store from a stream, and WriteTo
 * writes it back in the same layout.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class PageSetup2 : RecordBase3
{
	private PropertyStore store = new PropertyStore();

	internal PropertyStore Store
	{
		get
		{
			return store;
		}
		set
		{
			store = value;
		}
	}

	internal int ValueCount
	{
		get
		{
			return store.aeqr();
		}
	}

	internal override int GetSize()
	{
		return 2 + store.__n2c624232cdd221771294dfbb();
	}

	internal ushort TopMargin
	{
		get
		{
			return store.aeqw(45079, (ushort)0);
		}
		set
		{
			// A setter given the default value leaves the store untouched, so a value stored
			// earlier stays in place. The other typed setters behave the same way.
			if (value != 0)
			{
				store.__n5feceb66ffc86f38d952786c(45079, value);
			}
		}
	}

	internal ushort BottomMargin
	{
		get
		{
			return store.aeqw(45080, (ushort)0);
		}
		set
		{
			if (value != 0)
			{
				store.__n5feceb66ffc86f38d952786c(45080, value);
			}
		}
	}

	internal bool Landscape
	{
		get
		{
			return store.__n5feceb66ffc86f38d952786c(12298, false);
		}
		set
		{
			if (value)
			{
				store.aeqw(12298, value);
			}
		}
	}

	internal byte PaperKind
	{
		get
		{
			return store.__n5feceb66ffc86f38d952786c(12297, 2);
		}
		set
		{
			if (value != 2)
			{
				store.aeqw(12297, value);
			}
		}
	}

	internal int ColumnCount
	{
		get
		{
			// The key holds the count minus one, so a stored 1 reads as 2 columns and an absent
			// key reads as 1.
			return store.aeqw(20491, (ushort)0) + 1;
		}
		set
		{
			if (value < 1)
			{
				throw new ArgumentOutOfRangeException();
			}
			store.__n5feceb66ffc86f38d952786c(20491, (ushort)(value - 1));
		}
	}

	internal PageSetup2()
	{
	}

	internal PageSetup2(bool useDefaults)
	{
		// Seeds a fixed set of keys with starting values. Without the flag, the store stays empty.
		if (useDefaults)
		{
			store.__n5feceb66ffc86f38d952786c(45071, 720);
			store.__n5feceb66ffc86f38d952786c(45072, 720);
			store.aeqw(12306, true);
			store.aeqw(12293, true);
			store.__n5feceb66ffc86f38d952786c(45087, 12240);
			store.__n5feceb66ffc86f38d952786c(45088, 15840);
			store.__n5feceb66ffc86f38d952786c(45079, 720);
			store.__n5feceb66ffc86f38d952786c(45080, 720);
			store.aeqw(12317, true);
			store.__n5feceb66ffc86f38d952786c(36876, 720);
			store.__n5feceb66ffc86f38d952786c(36899, 1440);
			store.__n5feceb66ffc86f38d952786c(45089, 1440);
			store.__n5feceb66ffc86f38d952786c(36900, 1440);
			store.__n5feceb66ffc86f38d952786c(45090, 1440);
			store.__n5feceb66ffc86f38d952786c(20508, (ushort)1);
		}
	}

	internal PageSetup2(Stream stream)
	{
		this.ReadFrom(stream);
	}

	private void ReadFrom(Stream stream)
	{
		byte[] array = new byte[2];
		int num = stream.Read(array, 0, 2);
		if (num == 2)
		{
			ushort num2 = BitConverter.ToUInt16(array, 0);
			// The prefix gives the byte length of the records that follow, measured from just
			// after the prefix. At position 2 with a prefix of 10, reading stops at 12, clamped to
			// the stream's end.
			int num3 = (int)(checked((long)num2 + stream.Position));
			if (num3 > stream.Length)
			{
				num3 = (int)stream.Length;
			}
			while (stream.Position < num3)
			{
				WordSprm sprm = new WordSprm(stream);
				store.aeqr(sprm);
			}
			return;
		}
		// If fewer than 2 bytes are available for the prefix, the read ends with an exception.
		throw new Exception(WelriTec.Collections.ColumnCollection.b("", 0));
	}

	internal override int WriteTo(byte[] buffer, int offset)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 19));
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 19));
		}
		ushort num = (ushort)store.__n2c624232cdd221771294dfbb();
		if (offset + num > buffer.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 19));
		}
		int num2 = offset;
		BitConverter.GetBytes(num).CopyTo(buffer, offset);
		offset += 2;
		offset += store.cjf(buffer, offset);
		return offset - num2;
	}
}
