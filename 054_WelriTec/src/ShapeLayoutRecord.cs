// The tertiary property table record (TertiaryFOPT) of the .doc drawing record family: a shape's position properties and group shape booleans, with ids and bits of the public [MS-ODRAW] spec (posH 0x38F, posrelH 0x390, posV 0x391, posrelV 0x392, group shape booleans 0x3BF), kept in the same property table as the OPT record.
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class ShapeLayoutRecord : OfficeArtRecord
{
	private const int HorizontalPositionId = 911;

	private const int HorizontalRelationId = 912;

	private const int VerticalPositionId = 913;

	private const int VerticalRelationId = 914;

	private const int GroupShapeFlagsId = 959;

	private const int LayoutFlagsId = 1343;

	// Bit of fAllowOverlap and of fLayoutInCell in the group shape booleans; each has its fUse bit 16 places higher.
	private const int AllowOverlapBit = 9;

	private const int LayoutInCellBit = 15;

	private RecordIndex properties = new RecordIndex();

	internal ShapeLayoutRecord(Document doc)
		: base(MSOFBT.msofbtTertiaryFOPT, 3, doc)
	{
	}

	internal RecordIndex GetProperties()
	{
		return properties;
	}

	// An absent property reads as uint.MaxValue.
	private uint GetValue(int propertyId)
	{
		FlaggedRecord entry = properties.ContainsKey(propertyId) ? properties[propertyId] as FlaggedRecord : null;
		return entry != null ? entry.FlagValue() : uint.MaxValue;
	}

	private void SetValue(int propertyId, uint value)
	{
		FlaggedRecord entry = properties.ContainsKey(propertyId) ? properties[propertyId] as FlaggedRecord : null;
		if (entry == null)
		{
			properties.AddEntry(new FlaggedRecord(propertyId, false, value));
			return;
		}
		entry.FlagValue(value);
	}

	private void SetFlag(int bit, bool value)
	{
		uint flags = properties.ContainsKey(GroupShapeFlagsId) ? GetValue(GroupShapeFlagsId) : 0u;
		flags = value ? flags | (1u << bit) : flags & ~(1u << bit);
		flags |= 1u << (bit + 16);
		SetValue(GroupShapeFlagsId, flags);
	}

	internal uint dwc()
	{
		return GetValue(HorizontalPositionId);
	}

	internal uint dwe()
	{
		return GetValue(HorizontalRelationId);
	}

	internal uint dwg()
	{
		return GetValue(VerticalPositionId);
	}

	internal uint dwi()
	{
		return GetValue(VerticalRelationId);
	}

	internal void SetHorizontalAlignment(uint value)
	{
		SetValue(HorizontalPositionId, value);
	}

	internal void SetHorizontalRelation(uint value)
	{
		SetValue(HorizontalRelationId, value);
	}

	internal void SetVerticalAlignment(uint value)
	{
		SetValue(VerticalPositionId, value);
	}

	internal void SetVerticalRelation(uint value)
	{
		SetValue(VerticalRelationId, value);
	}

	internal void SetPositionFlags(uint value)
	{
		SetValue(GroupShapeFlagsId, value);
	}

	internal void SetLayoutFlags(uint value)
	{
		SetValue(LayoutFlagsId, value);
	}

	internal void SetAllowOverlap(bool value)
	{
		SetFlag(AllowOverlapBit, value);
	}

	internal void SetLayoutInCell(bool value)
	{
		SetFlag(LayoutInCellBit, value);
	}

	protected override void ReadBody(Stream stream)
	{
		properties.Clear();
		properties.LoadRecords(stream, GetHeader().Instance, GetHeader().Length);
	}

	protected override void WriteBody(Stream stream)
	{
		GetHeader().Instance = properties.Count;
		properties.ReadEntries(stream);
	}

	internal override OfficeArtRecord Duplicate()
	{
		ShapeLayoutRecord copy = new ShapeLayoutRecord(document);
		foreach (EscherPropertyBase property in properties.Values)
		{
			copy.properties.AddEntry(property.Clone());
		}
		copy.SetHeader(GetHeader().Clone());
		return copy;
	}
}
