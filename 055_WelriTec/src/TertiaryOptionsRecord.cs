/*
 * Holds an Escher record's numbered properties in a PropertyCollection and reads or writes some of
 * them as 32-bit values by id. Property 959 is a packed bitfield: each IsFlagN/SetFlagN pair tests
 * or changes a bit of it through Property959 and SetProperty959, which add the property on first
 * write. Read clears and refills the collection from the stream using the header's length and
 * instance. Write first sets the header instance to the count of properties with id below 10000,
 * then writes the collection. ReleaseResources sets the collection to null, so no property
 * accessor may be called after it.
 */
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class TertiaryOptionsRecord : EscherRecord2
{
	/// <summary>
	/// Builds the OptionsTable over the current collection with 511 on the first call and caches
	/// it; later calls return that same object, and SetProperties does not rebuild it.
	/// </summary>
	[SpecialName]
	internal OptionsTable GetPropertyView()
	{
		if (optionsTable == null)
		{
			return optionsTable = new OptionsTable(properties, 511);
		}
		return optionsTable;
	}

	[SpecialName]
	internal PropertyCollection GetProperties()
	{
		return properties;
	}

	[SpecialName]
	internal void SetProperties(PropertyCollection value)
	{
		properties = value;
	}

	[SpecialName]
	public uint Property911()
	{
		return GetPropertyValue(911);
	}

	[SpecialName]
	public void SetProperty911(uint value)
	{
		SetPropertyValue(911, value);
	}

	[SpecialName]
	public uint Property912()
	{
		return GetPropertyValue(912);
	}

	[SpecialName]
	public void SetProperty912(uint value)
	{
		SetPropertyValue(912, value);
	}

	[SpecialName]
	public uint Property913()
	{
		return GetPropertyValue(913);
	}

	[SpecialName]
	public void SetProperty913(uint value)
	{
		SetPropertyValue(913, value);
	}

	[SpecialName]
	public uint Property914()
	{
		return GetPropertyValue(914);
	}

	[SpecialName]
	public void SetProperty914(uint value)
	{
		SetPropertyValue(914, value);
	}

	[SpecialName]
	public uint Property1343()
	{
		return GetPropertyValue(1343);
	}

	[SpecialName]
	public void SetProperty1343(uint value)
	{
		SetPropertyValue(1343, value);
	}

	[SpecialName]
	public uint Property447()
	{
		return GetPropertyValue(447);
	}

	[SpecialName]
	public void SetProperty447(uint value)
	{
		SetPropertyValue(447, value);
	}

	/// <summary>
	/// Reads and writes id 1343 exactly as Property1343 does, so the two pairs share one stored
	/// value.
	/// </summary>
	[SpecialName]
	public uint Property1343Fallback()
	{
		return GetPropertyValue(1343);
	}

	[SpecialName]
	public void SetProperty1343Fallback(uint value)
	{
		SetPropertyValue(1343, value);
	}

	[SpecialName]
	public uint Property959()
	{
		return GetPropertyValue(959);
	}

	[SpecialName]
	public void SetProperty959(uint value)
	{
		SetPropertyValue(959, value);
	}

	[SpecialName]
	internal bool IsFlag31()
	{
		// False only when bit 15 is clear and bit 31 is set. For example, 0x80000000 gives false,
		// 0 gives true, and an absent property reads as uint.MaxValue and gives true.
		if ((Property959() & 0x8000) == 0)
		{
			if ((Property959() & 0x80000000u) == 0)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	[SpecialName]
	internal void SetFlag31(bool value)
	{
		uint num = Property959();
		// An absent property reads as uint.MaxValue, which would leave every other bit set; it is
		// replaced by a fixed starting word instead. A stored value of 0xFFFFFFFF cannot be told
		// apart from absence and is replaced as well. For example, SetFlag31(true) on an absent
		// property stores 0x82080000 | 0x8000 = 0x82088000.
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x8000);
		}
		else
		{
			// The mask has only bit 15 clear, so every other bit is kept.
			SetProperty959(num & 0xFFFF7FFFu);
		}
	}

	[SpecialName]
	internal bool IsFlag14()
	{
		// Like the other single-bit tests, this returns true when property 959 is absent, because
		// uint.MaxValue has every bit set.
		if ((Property959() & 0x4000) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag14(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x4000);
		}
		else
		{
			SetProperty959(num & 0xFFFFBFFFu);
		}
	}

	[SpecialName]
	internal bool IsFlag13()
	{
		if ((Property959() & 0x2000) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag13(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x2000);
		}
		else
		{
			SetProperty959(num & 0xFFFFDFFFu);
		}
	}

	[SpecialName]
	internal bool IsFlag12()
	{
		if ((Property959() & 0x1000) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag12(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x1000);
		}
		else
		{
			SetProperty959(num & 0xFFFFEFFFu);
		}
	}

	[SpecialName]
	internal bool IsFlag11()
	{
		if ((Property959() & 0x800) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag11(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x800);
		}
		else
		{
			SetProperty959(num & 0xFFFFF7FFu);
		}
	}

	[SpecialName]
	internal bool IsFlag10()
	{
		if ((Property959() & 0x400) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag10(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x400);
		}
		else
		{
			SetProperty959(num & 0xFFFFFBFFu);
		}
	}

	[SpecialName]
	internal bool IsFlag9()
	{
		// True when bit 9 is set or bit 25 is clear. After SetFlag9(false) on an absent property,
		// the stored word is 0x82080000, which has bit 25 set, so this returns false.
		if ((Property959() & 0x200) == 0)
		{
			if ((Property959() & 0x2000000) == 0)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	[SpecialName]
	internal void SetFlag9(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x200);
		}
		else
		{
			SetProperty959(num & 0xFFFFFDFFu);
		}
	}

	[SpecialName]
	internal bool IsFlag8()
	{
		if ((Property959() & 0x100) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag8(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x100);
		}
		else
		{
			SetProperty959(num & 0xFFFFFEFFu);
		}
	}

	[SpecialName]
	internal bool IsFlag7()
	{
		if ((Property959() & 0x80) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag7(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x80);
		}
		else
		{
			SetProperty959(num & 0xFFFFFF7Fu);
		}
	}

	[SpecialName]
	internal bool IsFlag6()
	{
		if ((Property959() & 0x40) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag6(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x40);
		}
		else
		{
			SetProperty959(num & 0xFFFFFFBFu);
		}
	}

	[SpecialName]
	internal bool IsFlag5()
	{
		if ((Property959() & 0x20) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag5(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x20);
		}
		else
		{
			SetProperty959(num & 0xFFFFFFDFu);
		}
	}

	[SpecialName]
	internal bool IsFlag4()
	{
		if ((Property959() & 0x10) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag4(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 0x10);
		}
		else
		{
			SetProperty959(num & 0xFFFFFFEFu);
		}
	}

	[SpecialName]
	internal bool IsFlag3()
	{
		if ((Property959() & 8) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag3(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 8);
		}
		else
		{
			SetProperty959(num & 0xFFFFFFF7u);
		}
	}

	[SpecialName]
	internal bool IsFlag2()
	{
		if ((Property959() & 4) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag2(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 4);
		}
		else
		{
			SetProperty959(num & 0xFFFFFFFBu);
		}
	}

	[SpecialName]
	internal bool IsFlag1()
	{
		if ((Property959() & 2) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag1(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 2);
		}
		else
		{
			SetProperty959(num & 0xFFFFFFFDu);
		}
	}

	[SpecialName]
	internal bool IsFlag0()
	{
		if ((Property959() & 1) != 0)
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal void SetFlag0(bool value)
	{
		uint num = Property959();
		if (num == uint.MaxValue)
		{
			num = 0x82080000u;
		}
		if (value)
		{
			SetProperty959(num | 1);
		}
		else
		{
			SetProperty959(num & 0xFFFFFFFEu);
		}
	}

	/// <summary>
	/// Starts with an empty collection. Read replaces its contents when the record is loaded.
	/// </summary>
	internal TertiaryOptionsRecord(Document doc)
		: base(MSOFBT.msofbtTertiaryFOPT, 3, doc)
	{
		properties = new PropertyCollection();
	}

	protected override void Read(Stream stream)
	{
		// Clearing first keeps properties from an earlier load out of the new contents.
		properties.Clear();
		properties.Read(stream, GetHeader().GetLength(), GetHeader().GetInstance());
	}

	protected override void Write(Stream stream)
	{
		// The instance field carries the property count, so it is refreshed from the collection as
		// it is at this moment, before the body is written.
		GetHeader().SetInstance(GetPropertyCount());
		properties.Write(stream);
	}

	internal override EscherRecord2 Clone()
	{
		TertiaryOptionsRecord obj = new TertiaryOptionsRecord(document);
		EscherProperty key = null;
		// Simple properties are copied, so setting a value through one record does not change the
		// other; other property objects are shared with the source.
		foreach (EscherProperty value in properties.Values)
		{
			key = value;
			if (value is SimpleProperty simpleProperty)
			{
				// Only id and value are carried over, and the copy is always created with
				// valIsBlip false.
				key = new SimpleProperty(simpleProperty.GetId(), valIsBlip: false, simpleProperty.GetValue());
			}
			obj.properties.AddProperty(key);
		}
		obj.document = document;
		return obj;
	}

	internal override void ReleaseResources()
	{
		base.ReleaseResources();
		if (properties != null)
		{
			properties.Clear();
			properties = null;
		}
	}

	internal uint GetPropertyValue(int id)
	{
		// Returns uint.MaxValue both when the id is missing and when its entry is not a
		// SimpleProperty, so callers cannot tell these cases from a stored 0xFFFFFFFF.
		if (properties.ContainsKey(id) && properties[id] is SimpleProperty simpleProperty)
		{
			return simpleProperty.GetValue();
		}
		return uint.MaxValue;
	}

	internal void SetPropertyValue(int id, uint value)
	{
		// If the id exists but holds another property type, the as-cast yields null and SetValue
		// throws NullReferenceException.
		if (properties.ContainsKey(id))
		{
			(properties[id] as SimpleProperty).SetValue(value);
		}
		else
		{
			properties.Add(id, new SimpleProperty(id, valIsBlip: false, value));
		}
	}

	internal byte[] GetBinaryValue(int id)
	{
		// Returns null when the id is absent. If the entry is present but is not a BinaryValue,
		// the cast throws InvalidCastException.
		if (GetProperties().ContainsKey(id))
		{
			BinaryValue binaryValue = (BinaryValue)GetProperties()[id];
			return binaryValue.GetData();
		}
		return null;
	}

	private int GetPropertyCount()
	{
		int num = 0;
		foreach (EscherProperty value in properties.Values)
		{
			// Ids of 10000 and above, and null entries, are left out of the count. For example,
			// ids 911, 959 and 12000 give a count of 2.
			if (value is EscherProperty property && property.GetId() < 10000)
			{
				num++;
			}
		}
		return num;
	}
}
