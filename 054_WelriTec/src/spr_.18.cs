/*
 * Serializes a list of property entries, where each entry is a 16-bit header followed by a 32-bit
 * value. The header's low 14 bits hold the id, and its 0x8000 bit flags an entry that carries
 * extra data. Reading builds one entry per header and chooses its type by id, then reads the extra
 * data of flagged entries after all headers. Writing mirrors that layout.
 */
using System.IO;

internal class sprᩦ : sprᴆ
{
	internal void ᜀ(bu property)
	{
		ᜂ(property.ᜋ(), property);
	}

	internal void ᜂ(int id, int value)
	{
		ᜀ(new sprᥟ(id, value));
	}

	internal void ᜀ(int id, string value)
	{
		ᜀ(new ib(id, value));
	}

	internal void ᜀ(BinaryReader reader, int count)
	{
		int a = 0;
		while (a < count)
		{
			ushort num = reader.ReadUInt16();
			// For example, header 0x8186 gives id 390 with the flag set, and the 0x4000 bit is
			// dropped here.
			int num2 = (int)num & 0x3FFF;
			bool flag = ((num & 0x8000) != 0);
			int num3 = reader.ReadInt32();
			bu p;
			if (!flag)
			{
				p = new sprᥟ(num2, num3);
			}
			else
			{
				// Clearing the low six bits gives the 64-id block, so 1350 gives 1344, and six
				// listed blocks take the grouped path.
				int group = num2 & ~0x3F;
				if (group == 448 || group == 1344 || group == 1408 || group == 1472 || group == 1536 || group == 1600)
				{
					p = CreateGroupedProperty(num2, num3);
				}
				else
				{
					p = CreateProperty(num2, num3);
				}
			}
			if (p != null)
			{
				ᜀ(p);
			}
			a++;
		}
		// Extra data sits after every header, in entry order, so it is read only once all headers
		// are consumed.
		int num5 = 0;
		while (num5 < ᜆ())
		{
			bu bu = (bu)ᜁ(num5);
			if (bu.ᜁ())
			{
				((sprᜫ)(object)bu).ᜀ(reader);
			}
			num5++;
		}
	}

	private static bu CreateGroupedProperty(int id, int value)
	{
		int num = id & ~0x3F;
		// Maps each group onto the 448 group's ids, e.g. id 1350 in group 1344 gives 454.
		int num2 = id - (num - 448);
		switch (num2)
		{
		case 454:
			return new ib(id, value);
		case 463:
			return new bv(id, value);
		}
		return new abn(id, value);
	}

	private static bu CreateProperty(int id, int value)
	{
		switch (id)
		{
		case 192:
		case 197:
		case 261:
		case 272:
		case 391:
		case 896:
		case 897:
		case 909:
		case 910:
		case 919:
		case 922:
		case 1921:
		case 1922:
		case 1923:
		case 1924:
		case 1925:
		case 1926:
		case 1927:
		case 1928:
			return new ib(id, value);
		case 325:
		case 326:
		case 337:
		case 338:
		case 341:
		case 342:
		case 343:
		case 407:
		case 899:
		case 1284:
		case 1288:
			return new bv(id, value);
		case 898:
			return new ql(id, value);
		case 780:
			return new ei(id, value);
		case 1792:
			return new pc(id, value);
		}
		return new abn(id, value);
	}

	internal int ᜀ(BinaryWriter writer)
	{
		int position = (int)writer.BaseStream.Position;
		int num = 0;
		while (num < ᜆ())
		{
			bu bu = (bu)ᜁ(num);
			int header = bu.ᜋ();
			if (IsMarkedProperty(bu.ᜋ()))
			{
				// The reader masks this bit away, so it only affects the written bytes.
				header |= 0x4000;
			}
			if (bu.ᜁ())
			{
				header |= 0x8000;
			}
			writer.Write((short)header);
			int num2;
			if (bu.ᜁ())
			{
				num2 = ((sprᜫ)(object)bu).ᜊ();
			}
			else
			{
				num2 = bu.ᜂ();
			}
			writer.Write(num2);
			num++;
		}
		int num4 = 0;
		while (num4 < ᜆ())
		{
			bu bu2 = (bu)ᜁ(num4);
			if (bu2.ᜁ())
			{
				((sprᜫ)(object)bu2).ᜀ(writer);
			}
			num4++;
		}
		// Returns the number of bytes written, covering the headers plus the extra data.
		return (int)writer.BaseStream.Position - position;
	}

	private static bool IsMarkedProperty(int id)
	{
		switch (id)
		{
		case 260:
		case 261:
		case 390:
		case 391:
		case 453:
		case 454:
			return true;
		}
		return false;
	}
}
