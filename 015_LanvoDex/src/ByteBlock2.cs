using System;

/// <summary>
/// Block of raw bytes read from an offset reader.
/// </summary>
internal class ByteBlock2
{
	#region ' Fields '

	private byte[] data;

	#endregion

	#region ' Private Instance Constructors '

	/// <summary>
	/// Initializes a new instance of the <see cref="ByteBlock2"/> class.
	/// </summary>
	private ByteBlock2()
	{
	}

	#endregion

	#region ' Public Instance Properties '

	/// <summary>
	/// Gets the size of the data.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public int Length()
	{
		return data.Length;
	}

	#endregion

	#region ' Public Static Methods '

	/// <summary>
	/// Loads the block from the specified reader.
	/// </summary>
	/// <param name="reader">The data.</param>
	/// <param name="count">The entry count.</param>
	/// <returns>The read block.</returns>
	public static ByteBlock2 Read(OffsetReader reader, int count)
	{
		ByteBlock2 locaTable = new ByteBlock2();
		long position = reader.BaseStream().Position;
		int num = GetTableLength(reader, count);
		reader.BaseStream().Position = position;
		locaTable.data = reader.ReadBytes(num);
		return locaTable;
	}

	/// <summary>
	/// Calculates the length of the block from its stored format.
	/// </summary>
	/// <param name="reader">The data.</param>
	/// <param name="count">The entry count.</param>
	/// <returns>Length of the block.</returns>
	private static int GetTableLength(OffsetReader reader, int count)
	{
		int num;
		short format = reader.ReadInt16();
		switch (format)
		{
		case 0:
			num = GetTableLength(count);
			break;
		case 1:
			num = GetTableLength(reader, count, true);
			break;
		case 2:
			num = GetTableLength(reader, count, false);
			break;
		default:
			throw new InvalidOperationException();
		}
		return num;
	}

	/// <summary>
	/// Calculates the block length for the fixed format.
	/// </summary>
	/// <param name="count">The entry count.</param>
	/// <returns>Length of the block.</returns>
	private static int GetTableLength(int count)
	{
		return 1 + 2 * (count - 1);
	}

	/// <summary>
	/// Calculates the block length for the ranged formats.
	/// </summary>
	/// <param name="reader">The data.</param>
	/// <param name="count">The entry count.</param>
	/// <param name="shortIndices">If set to <c>true</c> signed two byte range sizes are read, otherwise
	/// unsigned two byte range sizes.</param>
	/// <returns>Length of the block.</returns>
	private static int GetTableLength(OffsetReader reader, int count, bool shortIndices)
	{
		int num = 1;
		int index = 0;
		while (index < count - 1)
		{
			reader.ReadUInt16();
			int step;
			if (shortIndices)
			{
				step = reader.ReadInt16();
			}
			else
			{
				step = reader.ReadUInt16();
			}
			index += step + 1;
			num = num + (2 + (shortIndices ? 1 : 2));
		}
		return num;
	}

	/// <summary>
	/// Writes the block data to the specified writer.
	/// </summary>
	/// <param name="writer">The writer.</param>
	public void Write(DataWriter writer)
	{
		writer.abnz(data);
	}

	#endregion
}
