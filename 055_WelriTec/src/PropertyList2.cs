/*
 * Keeps shape properties keyed by op code and converts them to and from a layout of 6-byte headers
 * (a 16-bit op code and a 32-bit operand) followed by the bodies of record-type entries.
 * ReadEntries reads every header first, building entries through CreateProperty or
 * CreateLegacyProperty, then reads the bodies in list order. WriteEntries writes the same two
 * passes. CreateFromValue and ExtractValue convert single entries to and from PropertyValue
 * objects.
 */
using System;
using System.IO;

internal class PropertyList2 : WelriTec.Fields.Shape.SortedIntegerList
{
	/// <summary>
	/// Add attributes to the collection
	/// </summary>
	/// <param name="sprm"></param>
	internal void AppendEntry(PropertyItem sprm)
	{
		this.Add(sprm.GetOpCode(), sprm);
	}

	///<summary>
	///Add an integer attribute
	///</summary>
	internal void AddIntProperty(int opCode, int value)
	{
		this.AppendEntry(new IntOperandProperty(opCode, value));
	}
	///<summary>
	///Add string type attribute
	///</summary>
	internal void AddStringProperty(int opCode, string value)
	{
		this.AppendEntry(new VariantProperty(opCode, value));
	}

	/// <summary>
	/// Resolve the byte stream to the corresponding SPRM
	/// </summary>
	internal static PropertyItem CreateFromValue(int opCode, PropertyValue operand)
	{
		PropertyItem sprm = null;
		int val;
		if (operand is ByteValue)
		{
			val = ((ByteValue)operand).GetData().Length;

			// Clearing the low six bits groups op codes into blocks of 64, e.g. 0x1C6 falls in
			// block 0x1C0, which goes to the legacy factory.
			switch (opCode & ~0x3F)
			{
				case 0x1C0: case 0x540: case 0x580: case 0x5C0: case 0x600: case 0x640:
					sprm = CreateLegacyProperty(opCode, val, null); break;
				default:
					sprm = CreateProperty(opCode, val, null); break;
			}

			((SerializableRecord)sprm).Read(new BinaryReader(new MemoryStream(((ByteValue)operand).GetData()))); 
		}
		else
		{
			val = (int)((EscherProperty)operand).GetValue();
			sprm = new IntOperandProperty(opCode, val);
		}
		return sprm;
	}
	/// <summary>
	///Convert the specified SPRM to a corresponding byte stream
	/// </summary>
	internal static PropertyValue ExtractValue(int opCode, PropertyItem SPRM)
	{
		PropertyValue operand = null;
		int size;
		// Record entries use their body size as the operand, and plain entries use their value.
		if (SPRM is SerializableRecord)
			size = ((SerializableRecord)SPRM).GetDepth();
		else
			size = ((IntOperandProperty)SPRM).GetOperand();
		if (SPRM is SerializableRecord)
		{
			MemoryStream ms = new MemoryStream();
			using ( BinaryWriter writer = new BinaryWriter(ms) )
			{
				((SerializableRecord)SPRM).Write(writer);
				operand = new ByteValue(opCode, false, size);
				((ByteValue)operand).SetData(ms.ToArray());
			}
		}
		else
			operand = new EscherProperty(opCode, false, (uint)size);
		return operand;
	}

	///<summary>
	///Parse byte data
	///</summary>
	internal void ReadEntries(BinaryReader reader, int arrayLength, ParseContext itbd)
	{
		int index = 0;
		long recordBytes = 0;
		while (index < arrayLength)
		{
			int op = reader.ReadUInt16();

			// The low 14 bits are the op code, and bit 15 means the operand is a body length
			// rather than a value. Bit 14, which WriteEntries sets for wide op codes, is dropped
			// here.
			int opCode = op & (0x3FFF);
			bool toggle = ((op & 0x8000) != 0);
			int skip = reader.ReadInt32();
			PropertyItem sprm;
			if (!toggle)
				sprm = new IntOperandProperty(opCode, skip);
			else
			{
				if (skip < 0)
					throw new InvalidDataException("Invalid property operand size.");
				// Because all bodies follow all headers, the declared sizes are summed and checked
				// against what a seekable stream has left, e.g. bodies of 10 and 20 bytes need 30
				// remaining bytes.
				recordBytes += skip;
				Stream source = reader.BaseStream;
				if (source.CanSeek && recordBytes > source.Length - source.Position)
					throw new InvalidDataException("Property operand size exceeds the available data.");
				switch (opCode & ~0x3F)
				{
					case 0x1C0: case 0x540: case 0x580: case 0x5C0: case 0x600: case 0x640:
						sprm = CreateLegacyProperty(opCode, skip, itbd); break;
					default:
						sprm = CreateProperty(opCode, skip, itbd); break;
				}
			}
			if (sprm != null)
				this.AppendEntry(sprm);
			index++;
		}

		// Bodies are read in list index order, which must match the order WriteEntries writes
		// them.
		int tabClose = 0;
		while (tabClose < this.Count)
		{
			PropertyItem entry = (PropertyItem)base.GetByIndex(tabClose);
			if (entry.IsRecord())
				((SerializableRecord)entry).Read(reader);
			tabClose++;
		}
	}

	/// <summary>
	/// Parsing legacy attributes
	/// </summary>
	private static PropertyItem CreateLegacyProperty(int opCode, int operand, ParseContext itbd)
	{
		int op = opCode & ~0x3F;
		// This adds the block's distance from 0x1C0, so in block 0x1C0 opVal equals opCode, while
		// 0x546 becomes 0x8C6, matches neither case and yields a GenericProperty.
		int opVal = opCode + (op - 0x1C0);
		switch (opVal)
		{
			case 0x1C6: return new VariantProperty(opCode, operand);
			case 0x1CF: return new ShapeOperationProperty(opCode, operand);
		}

		return new GenericProperty(opCode, operand);
	}

	/// <summary>
	/// Parsing attributes
	/// </summary>
	private static PropertyItem CreateProperty(int opCode, int operand, ParseContext itbd)
	{
		switch (opCode)
		{
			case 0x0C0: case 0x0C5: case 0x105: case 0x110: case 0x187:
			case 0x380: case 0x381: case 0x38D: case 0x38E: case 0x397: case 0x39A:
			case 0x781: case 0x782: case 0x783: case 0x784:
			case 0x785: case 0x786: case 0x787: case 0x788:
				return new VariantProperty(opCode, operand);
			case 0x145: case 0x146: case 0x151: case 0x152: case 0x155: case 0x156: case 0x157:
			case 0x197: case 0x383: case 0x504: case 0x508:
				return new ShapeOperationProperty(opCode, operand);
			case 0x30C: return new NestedProperty(opCode, operand);
			case 0x382: return new RawProperty(opCode, operand);
			case 0x700: return new UserDataRecord(opCode, operand);
		}
		// Op codes not listed get a GenericProperty.
		return new GenericProperty(opCode, operand);
	}

	/// <summary>
	/// Return attribute in Word97 format
	/// </summary>
	internal int WriteEntries(BinaryWriter data)
	{
		// The return value is the byte count, measured from the stream's Position.
		int beginPos = (int)data.BaseStream.Position;
		int sprmCount = 0;
		while (sprmCount < this.Count)
		{
			PropertyItem sprm = (PropertyItem)base.GetByIndex(sprmCount);
			int op = sprm.GetOpCode();
			// Wide op codes get bit 14 and record entries get bit 15, so a record with op code
			// 0x105 is written as 0xC105.
			if (IsWideOpCode(sprm.GetOpCode()))
				op |= 0x4000;
			if (sprm.IsRecord())
				op |= 0x8000;
			data.Write((short)op);
			// Record headers carry the body size, which lets ReadEntries check it and later read
			// the body.
			if (sprm.IsRecord())
				data.Write(((SerializableRecord)sprm).GetDepth());
			else
				data.Write(sprm.GetOperand());
			sprmCount++;
		}

		// The second pass writes only record bodies, in the same index order as the headers.
		int dataCount = 0;
		while (dataCount < this.Count)
		{
			PropertyItem nextSprm = (PropertyItem)base.GetByIndex(dataCount);
			if (nextSprm.IsRecord())
				((SerializableRecord)nextSprm).Write(data);
			dataCount++;
		}

		return (int)data.BaseStream.Position - beginPos;
	}

	private static bool IsWideOpCode(int opCode)
	{
		switch (opCode)
		{
			case 0x104: case 0x105: case 0x186: case 0x187: return true;
			case 0x1C5: case 0x1C6: return true;
		}
		return false;
	}

}
