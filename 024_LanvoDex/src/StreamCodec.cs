/*
 * Rebuilds a packed archive from three parallel byte streams. The record stream sets the
 * structure, the value stream supplies compressed 16-bit values and the extra stream supplies raw
 * byte runs. Each record is decoded, written to one output buffer padded to 4 bytes, and its start
 * offset is logged in a PageTable. The output buffer and then the table are added to the writer,
 * and the table's border flag is copied into the header.
 */
using System.IO;

internal class StreamCodec
{
	public static void BuildArchive(ObjectTableWriter writer, byte[] recordData, byte[] valueData, byte[] extraData, HeaderTable header)
	{
		RecordBase3 record = null;
		using (MemoryStream recordStream = new MemoryStream(recordData))
		{
			using (MemoryStream valueStream = new MemoryStream(valueData))
			{
				using (MemoryStream extraStream = new MemoryStream(extraData))
				{
					BinaryInput recordInput = new BinaryInput(recordStream);
					BinaryInput valueInput = new BinaryInput(valueStream);
					BinaryInput extraInput = new BinaryInput(extraStream);
					using (MemoryStream output = new MemoryStream())
					{
						ByteWriter outputWriter = new ByteWriter(output);
						PageTable table = new PageTable();
						// Only the record stream drives the loop; the value and extra streams are
						// read in step, so each record must consume exactly its share of them.
						while (recordStream.Position < recordStream.Length)
						{
							// The offset is logged before each record, so n records give n+1
							// offsets and an empty record gives two equal offsets.
							table.Rows().Add((int)output.Position);
							record = ReadRecord(extraInput, valueInput, recordInput);
							if (!record.IsEmpty())
							{
								record.Write(outputWriter);
							}
							GeneralUtils.AlignStreamPosition(output, 4);
						}
						table.Rows().Add((int)output.Position);
						table.Finish();
						header.SetHasBorder(table.HasBorder());
						writer.AddEntry("", output.ToArray());
						writer.AddEntry("", table.ToBytes());
					}
				}
			}
		}
	}

	private static RecordBase3 ReadRecord(BinaryInput extraInput, BinaryInput valueInput, BinaryInput recordInput)
	{
		// Peeks a 16-bit value and rewinds, so the chosen reader sees it again: non-negative
		// selects the positive reader, negative the block header.
		short first = recordInput.ReadInt16();
		recordInput.GetStream().Position -= 2L;
		if (first >= 0)
		{
			return ReadPositiveRecord(recordInput, valueInput, extraInput);
		}
		return ReadBlockHeader(recordInput, valueInput, extraInput);
	}

	private static RecordBase3 ReadBlockHeader(BinaryInput recordInput, BinaryInput valueInput, BinaryInput extraInput)
	{
		short id = recordInput.ReadInt16();
		BlockHeader block = new BlockHeader();
		block.Id = id;
		block.Count = recordInput.ReadInt16();
		block.Size = recordInput.ReadInt16();
		block.Index = recordInput.ReadInt16();
		block.Extra = recordInput.ReadInt16();
		block.ReadBody(recordInput);
		if (block.HasData)
		{
			block.Data = ReadData(recordInput, valueInput, extraInput);
		}
		return block;
	}

	private static RecordBase3 ReadPositiveRecord(BinaryInput recordInput, BinaryInput valueInput, BinaryInput extraInput)
	{
		short first = recordInput.ReadInt16();
		PositiveRecordReader record = new PositiveRecordReader();
		// 32767 marks an extended header carrying five more 16-bit fields; otherwise the first
		// value itself is the Id.
		bool extended = first == 32767;
		if (extended)
		{
			record.Id = recordInput.ReadInt16();
			record.Count = recordInput.ReadInt16();
			record.Size = recordInput.ReadInt16();
			record.Index = recordInput.ReadInt16();
			record.Extra = recordInput.ReadInt16();
		}
		else
		{
			record.Id = first;
		}
		// A zero or negative Id returns the record with no runs and no data.
		if (record.Id > 0)
		{
			IntArrayBuilder endPoints = new IntArrayBuilder(record.Id);
			int endPoint = 0;
			int contour = 0;
			while (contour < record.Id)
			{
				// End points are running sums of deltas, e.g. deltas 3, 4 give end points 3, 7 and
				// so 8 points.
				endPoint += ReadVarUInt16(recordInput);
				endPoints.Add(endPoint);
				contour++;
			}
			int pointCount = endPoint + 1;
			byte[] flags = recordInput.ReadBytes(pointCount);
			record.Runs = new RunInfo[pointCount];
			int x = 0;
			int y = 0;
			int point = 0;
			while (point < pointCount)
			{
				CodeEntry entry = CodeEntry.Decode(recordInput, flags[point]);
				// Positions accumulate, so each RunInfo holds both its delta and its absolute x,
				// y.
				x += entry.DeltaX;
				y += entry.DeltaY;
				RunInfo run = new RunInfo(entry.DeltaX, entry.DeltaY, x, y, entry.OnCurve, endPoints.LookupIndex(point));
				record.Runs[point] = run;
				point++;
			}
			if (!extended)
			{
				record.Complete();
			}
			record.Data = ReadData(recordInput, valueInput, extraInput);
		}
		return record;
	}

	private static byte[] ReadData(BinaryInput recordInput, BinaryInput valueInput, BinaryInput extraInput)
	{
		// Value count and byte count are read first; the values come from the value stream and the
		// raw bytes from the extra stream.
		ushort valueCount = ReadVarUInt16(recordInput);
		ushort byteCount = ReadVarUInt16(recordInput);
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			ByteWriter writer = new ByteWriter(memoryStream);
			short[] values = DecodeValues(valueInput, valueCount);
			ArrayCodec.WriteShortArray(writer, values);
			byte[] bytes = extraInput.ReadBytes(byteCount);
			writer.Write(bytes, 0, bytes.Length);
			result = memoryStream.ToArray();
		}
		return result;
	}

	private static short[] DecodeValues(BinaryInput input, ushort count)
	{
		short[] values = new short[count];
		int index = 0;
		while (index < count)
		{
			short code = input.ReadByte();
			// 251 repeats the value two back around one new value, e.g. [a, b] becomes [a, b, a,
			// v, a]; at least two values must already exist and three slots remain.
			if (code == 251)
			{
				if (index < 2 || count - index < 3)
				{
					throw new InvalidDataException();
				}
				short previous = values[index - 2];
				values[index++] = previous;
				values[index++] = ReadVarInt16(input);
				values[index++] = previous;
			}
			else if (code == 252)
			{
				// 252 is the same with two new values, needing five free slots.
				if (index < 2 || count - index < 5)
				{
					throw new InvalidDataException();
				}
				short previous = values[index - 2];
				values[index++] = previous;
				values[index++] = ReadVarInt16(input);
				values[index++] = previous;
				values[index++] = ReadVarInt16(input);
				values[index++] = previous;
			}
			else
			{
				// A plain code is part of the value itself, so the byte is pushed back for
				// ReadVarInt16.
				input.GetStream().Position -= 1L;
				values[index++] = ReadVarInt16(input);
			}
		}
		return values;
	}

	private static ushort ReadVarUInt16(BinaryInput input)
	{
		ushort result = 0;
		short code = input.ReadByte();
		short selector = code;
		// Below 253 the byte is the value; 253 reads a full uint16; 254 adds 506 to the next byte
		// (254,10 is 516); 255 adds 253 (255,3 is 256).
		bool notByteOffset = selector != 255;
		if (notByteOffset)
		{
			if (selector == 254)
			{
				result = (ushort)(input.ReadByte() + 506);
			}
			else
			{
				if (selector != 253)
				{
					result = (ushort)code;
				}
				else
				{
					result = input.ReadUInt16();
				}
			}
		}
		else
		{
			result = (ushort)(input.ReadByte() + 253);
		}
		return result;
	}

	private static short ReadVarInt16(BinaryInput input)
	{
		short code = input.ReadByte();
		if (code == 253)
		{
			return input.ReadInt16();
		}
		short sign = 1;
		// 250 is a sign prefix that negates the value that follows, e.g. 250,255,4 gives -254.
		if (code == 250)
		{
			sign = -1;
			code = input.ReadByte();
		}
		short value;
		if (code == 255 || code == 254)
		{
			short low = input.ReadByte();
			// 255 adds 250 to the next byte and 254 adds 500.
			value = (short)(low + 250 * (code == 255 ? 1 : 2));
		}
		else
		{
			value = code;
		}
		value *= sign;
		return value;
	}
}
