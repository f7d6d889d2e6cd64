/*
 * Holds the property entries of a secondary options drawing record in a PropertyDictionary.
 * Entries are read and written through properties.rak. Reading clears the dictionary first, and
 * writing first passes the entry count to bzk().lre. Lookups return a marker value when an id is
 * absent.
 */
using System.IO;
using WelriTec.Core.Escher;

internal class SecondaryOptionsRecord : BlipRecordBase
{
	private PropertyDictionary properties;

	internal PropertyDictionary Properties
	{
		get
		{
			return properties;
		}
		set
		{
			properties = value;
		}
	}

	internal SecondaryOptionsRecord(WelriTec.Document document) : base(MSOFBT.msofbtSecondaryFOPT, 3, document)
	{
		properties = new PropertyDictionary();
	}

	protected override void ReadEntries(Stream stream)
	{
		properties.Clear();
		properties.rak(stream, bzk().lrd(), bzk().lrg());
	}

	protected override void WriteEntries(Stream stream)
	{
		bzk().lre(CountEntries());
		properties.rak(stream);
	}

	internal override BlipRecordBase __n4e07408562bedb8b60ce05c1()
	{
		// The copy gets the same document and re-adds each entry through rak.
		SecondaryOptionsRecord copy = new SecondaryOptionsRecord(bzj);
		foreach (IPropertyEntry entry in properties.Values)
		{
			copy.properties.rak(entry);
		}
		copy.bzj = bzj;
		return copy;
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

	public uint GetEntryOffset(int id)
	{
		FixedProperty property = null;
		if (Properties.ContainsKey(id))
		{
			// The as-cast yields null for other entry types, which leads to uint.MaxValue.
			property = (object)Properties[id] as FixedProperty;
		}
		if (property != null)
		{
			return property.sfi();
		}
		return uint.MaxValue;
	}

	public byte[] GetEntryData(int id)
	{
		if (Properties.ContainsKey(id))
		{
			// The entry must be a BinaryOptionData, or this cast throws.
			BinaryOptionData data = (BinaryOptionData)(object)Properties[id];
			return data.iyu();
		}
		return null;
	}

	private int CountEntries()
	{
		int count = 0;
		foreach (IPropertyEntry entry in properties.Values)
		{
			// Entries whose iyp() is 10000 or more are left out of the count written in
			// WriteEntries.
			if (entry.iyp() >= 10000)
			{
				continue;
			}
			count++;
		}
		return count;
	}
}
