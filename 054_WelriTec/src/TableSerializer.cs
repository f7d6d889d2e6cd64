internal class TableSerializer
{
	internal static bool IsLoaded;

	private const int SectionEntryKind = 6;

	private const int StringTableKind = 12;

	private const int StringTableVersion = 256;

	private readonly IntBuffer sectionOffsets = new IntBuffer();

	private readonly ObjectTable objects = new ObjectTable();

	private readonly ShapeTable shapes = new ShapeTable();

	private readonly System.Collections.Hashtable properties = new System.Collections.Hashtable();

	private readonly System.Collections.ArrayList strings = new System.Collections.ArrayList();

	private readonly System.Collections.ArrayList sections = new System.Collections.ArrayList();

	private readonly System.Collections.Hashtable extraEntries = new System.Collections.Hashtable();

	private readonly System.Collections.Hashtable propertiesByKey = new System.Collections.Hashtable();

	private readonly System.Collections.Hashtable stringIndices = new System.Collections.Hashtable();

	internal TableSerializer()
	{
	}

	internal TableSerializer(DocumentContext5 context, System.IO.BinaryReader reader)
	{
		if (context.Header.SectionEntries.Length == 0)
		{
			return;
		}
		this.ReadSectionOffsets(reader, context.Header.SectionEntries);
		this.objects.Read(reader, context.Header.ObjectEntries);
		this.shapes.Read(reader, context.Header.ShapeEntries);
		this.ReadProperties(reader, context.Header.PropertyEntries);
	}

	private void ReadSectionOffsets(System.IO.BinaryReader reader, IntPairRecord2 entry)
	{
		int count;
		int i;
		int offset;
		if (entry.Length == 0)
		{
			return;
		}
		reader.BaseStream.Position = (long)entry.Offset;
		reader.ReadUInt16();
		count = reader.ReadInt16();
		reader.ReadInt16();
		for (i = 0; i < count; i++)
		{
			reader.ReadInt16();
			offset = reader.ReadInt32();
			this.sectionOffsets.Add(offset);
			reader.ReadInt32();
			reader.ReadInt32();
		}
	}

	private void ReadProperties(System.IO.BinaryReader reader, IntPairRecord2 entry)
	{
		if (entry.Length == 0)
		{
			return;
		}
		reader.BaseStream.Position = (long)entry.Offset;
		this.ReadPropertyRecords(reader);
		this.ReadStrings(reader);
		this.ReadSections(reader);
	}

	private void ReadPropertyRecords(System.IO.BinaryReader reader)
	{
		int count;
		int i;
		PropertyRecord record;
		count = reader.ReadInt32();
		for (i = 0; i < count; i++)
		{
			record = new PropertyRecord(reader);
			this.properties[(object)record.Id] = (object)record;
		}
	}

	private void ReadStrings(System.IO.BinaryReader reader)
	{
		int count;
		int i;
		reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadInt32();
		count = reader.ReadInt32();
		for (i = 0; i < count; i++)
		{
			this.strings.Add((object)StringCodec.ReadString(reader));
		}
	}

	private void ReadSections(System.IO.BinaryReader reader)
	{
		int count;
		int i;
		count = this.sectionOffsets.Count();
		for (i = 0; i < count; i++)
		{
			this.sections.Add((object)new Section2(reader));
		}
	}

	internal void SaveTo(DocumentContext5 context, System.IO.BinaryWriter writer)
	{
		context.Header.SectionEntries.Offset = (int)writer.BaseStream.Position;
		context.Header.SectionEntries.Length = this.WriteSectionOffsets(writer);
		context.Header.ObjectEntries.Offset = (int)writer.BaseStream.Position;
		context.Header.ObjectEntries.Length = this.objects.Write(writer);
		context.Header.ShapeEntries.Offset = (int)writer.BaseStream.Position;
		context.Header.ShapeEntries.Length = this.shapes.Write(writer);
		context.Header.PropertyEntries.Offset = (int)writer.BaseStream.Position;
		context.Header.PropertyEntries.Length = this.WriteProperties(writer);
	}

	private int WriteSectionOffsets(System.IO.BinaryWriter writer)
	{
		int start;
		int i;
		if (this.sectionOffsets.Count() == 0)
		{
			return 0;
		}
		start = (int)writer.BaseStream.Position;
		writer.Write((ushort)65535);
		writer.Write((short)this.sectionOffsets.Count());
		writer.Write((short)0);
		for (i = 0; i < this.sectionOffsets.Count(); i++)
		{
			writer.Write((short)6);
			writer.Write(this.sectionOffsets.Get(i));
			writer.Write(0);
			writer.Write(0);
		}
		return (int)writer.BaseStream.Position - start;
	}

	private int WriteProperties(System.IO.BinaryWriter writer)
	{
		int start;
		if (this.properties.Count == 0)
		{
			return 0;
		}
		start = (int)writer.BaseStream.Position;
		this.WritePropertyRecords(writer);
		this.WriteStrings(writer);
		this.WriteSections(writer);
		return (int)writer.BaseStream.Position - start;
	}

	private void WritePropertyRecords(System.IO.BinaryWriter writer)
	{
		PropertyRecord record;
		writer.Write(this.properties.Count);
		System.Collections.IEnumerator enumerator = this.properties.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			record = (PropertyRecord)enumerator.Current;
			record.Write(writer);
		}
	}

	private void WriteStrings(System.IO.BinaryWriter writer)
	{
		string text;
		writer.Write((ushort)12);
		writer.Write((ushort)256);
		writer.Write(0);
		writer.Write(this.strings.Count);
		System.Collections.IEnumerator enumerator = this.strings.GetEnumerator();
		while (enumerator.MoveNext())
		{
			text = (string)enumerator.Current;
			StringCodec.WriteString(writer, text);
		}
	}

	private void WriteSections(System.IO.BinaryWriter writer)
	{
		Section2 section;
		System.Collections.IEnumerator enumerator = this.sections.GetEnumerator();
		while (enumerator.MoveNext())
		{
			section = (Section2)enumerator.Current;
			section.Write(writer);
		}
	}

	internal void MergeFrom(TableSerializer other, int position)
	{
		Section2 section;
		int baseIndex;
		int i;
		PositionRecord objectRecord;
		int objectPosition;
		PropertyRecord sourceProperty;
		PropertyRecord property;
		string name;
		string value;
		PairRecord shapeRecord;
		int shapePosition;
		baseIndex = this.sectionOffsets.Count();
		for (i = 0; i < other.Objects().Count(); i++)
		{
			this.sectionOffsets.Add(baseIndex + other.GetOffset(i));
			objectRecord = (PositionRecord)other.Objects().GetItem(i);
			objectRecord.Id += baseIndex;
			objectPosition = other.Objects().GetPosition(i);
			this.objects.Add(position + objectPosition, objectRecord);
			section = other.GetSection(i);
			sourceProperty = other.GetRecord(section.PropertyId);
			property = this.GetOrAddProperty(sourceProperty.Name, sourceProperty.Value);
			section.PropertyId = property.Id;
			this.sections.Add((object)section);
			for (int j = 0; j < section.NameIndices.Length; j++)
			{
				name = other.GetString(section.NameIndices[j]);
				section.NameIndices[j] = this.GetOrAddString(name);
				value = other.GetString(section.ValueIndices[j]);
				section.ValueIndices[j] = this.GetOrAddString(value);
			}
		}
		for (int k = 0; k < other.Shapes().Count(); k++)
		{
			shapeRecord = (PairRecord)other.Shapes().GetItem(k);
			shapeRecord.Id += baseIndex;
			shapePosition = other.Shapes().GetPosition(k);
			this.shapes.Add(position + shapePosition, shapeRecord);
		}
	}

	private PropertyRecord GetOrAddProperty(string name, string value)
	{
		string key;
		PropertyRecord record;
		int id;
		key = name + value;
		record = (PropertyRecord)this.propertiesByKey[(object)key];
		if (record == null)
		{
			id = this.properties.Count + 1;
			record = new PropertyRecord(id, name, value);
			this.properties.Add((object)record.Id, (object)record);
			this.propertiesByKey.Add((object)key, (object)record);
		}
		return record;
	}

	private int GetOrAddString(string value)
	{
		object existing = this.stringIndices[(object)value];
		if (existing == null)
		{
			int index = this.strings.Add((object)value);
			this.stringIndices.Add((object)value, (object)index);
			return index;
		}
		return (int)existing;
	}

	internal void Relocate(int offset)
	{
		if (this.sectionOffsets.Count() == 0)
		{
			return;
		}
		this.objects.Relocate(offset);
		this.shapes.Relocate(offset);
		this.UpdateObjectDepths();
		this.UpdateShapeDepths();
	}

	private void UpdateObjectDepths()
	{
		int count;
		int i;
		int position;
		PositionRecord record;
		int j;
		HeaderFooterRange range;
		count = this.objects.Count();
		for (i = 0; i < count; i++)
		{
			position = this.objects.GetPosition(i);
			record = (PositionRecord)this.objects.GetItem(i);
			record.Depth = 0;
			for (j = 0; j < count; j++)
			{
				range = new HeaderFooterRange(this.objects.GetPosition(j), this.shapes.GetPosition(j));
				if (range.IsCollapsed() || range.Contains(position))
				{
					record.Depth++;
				}
				if (range.Start() > position)
				{
					break;
				}
			}
		}
	}

	private void UpdateShapeDepths()
	{
		int count;
		int i;
		int position;
		PairRecord record;
		int j;
		HeaderFooterRange range;
		count = this.shapes.Count();
		for (i = 0; i < count; i++)
		{
			position = this.shapes.GetPosition(i);
			record = (PairRecord)this.shapes.GetItem(i);
			record.Delta = 0;
			for (j = 0; j < count; j++)
			{
				range = new HeaderFooterRange(this.objects.GetPosition(j), this.shapes.GetPosition(j));
				if (!range.IsCollapsed() && range.Contains(position))
				{
					record.Delta++;
				}
				if (range.Start() > position)
				{
					break;
				}
			}
		}
	}

	private int GetOffset(int index)
	{
		return this.sectionOffsets.Get(index);
	}

	internal Section2 GetSection(int index)
	{
		return (Section2)this.sections[index];
	}

	internal PropertyRecord GetRecord(int id)
	{
		return (PropertyRecord)this.properties[(object)id];
	}

	internal string GetString(int index)
	{
		if (index >= 0)
		{
			if (index < this.strings.Count)
			{
				return (string)this.strings[index];
			}
		}
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ObjectTable Objects()
	{
		return this.objects;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeTable Shapes()
	{
		return this.shapes;
	}
}
