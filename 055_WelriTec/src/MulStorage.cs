/*
 * Reads and writes one fixed 30-byte record, matching DefaultSize: a 20-byte UTF-16 name field,
 * then three Int16 values and an Int32, which the properties expose. Read and Write use the same
 * field order, so a record from Write reads back through Read or the BinaryReader constructor.
 */
using System.IO;
using System.Text;

internal class MulStorage
{
	internal const int DefaultSize = 30;

	private string dwordString;

	private short attribValue;

	private short fieldLength;

	private short startOffset;

	private int resultValue;

	internal short Kind
	{
		get
		{
			return attribValue;
		}
		set
		{
			attribValue = value;
		}
	}

	internal string Name
	{
		get
		{
			return dwordString;
		}
		set
		{
			dwordString = value;
		}
	}

	internal short Level
	{
		get
		{
			return fieldLength;
		}
		set
		{
			fieldLength = value;
		}
	}

	internal short Status
	{
		get
		{
			return startOffset;
		}
		set
		{
			startOffset = value;
		}
	}

	internal int Id
	{
		get
		{
			return resultValue;
		}
		set
		{
			resultValue = value;
		}
	}

	internal MulStorage(BinaryReader stream)
	{
		Read(stream);
	}

	/// <summary>
	/// Leaves Name null, and Write needs it set before it runs.
	/// </summary>
	internal MulStorage()
	{
		Id = -1;
	}

	internal void Read(BinaryReader stream)
	{
		byte[] array = stream.ReadBytes(20);
		// The first character holds the name length, taken from its low byte: a stored "ABC" gives
		// array[0] = 3, and Substring(1, 3) returns "ABC".
		dwordString = Encoding.Unicode.GetString(array).Substring(1, array[0]);
		attribValue = stream.ReadInt16();
		fieldLength = stream.ReadInt16();
		startOffset = stream.ReadInt16();
		resultValue = stream.ReadInt32();
	}

	internal void Write(BinaryWriter stream)
	{
		string text = string.Empty;
		// A name longer than 9 characters is cut to its first 9, so the length character and the
		// name fit the 10-character field.
		if (dwordString.Length > 9)
		{
			text = (char)9 + dwordString.Substring(0, 9);
		}
		else
		{
			text = (char)dwordString.Length + dwordString;
		}
		int num = 0;
		int num2 = 10 - text.Length;
		while (num < num2)
		{
			text += '\0';
			num++;
		}
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
		stream.Write(attribValue);
		stream.Write(fieldLength);
		stream.Write(startOffset);
		stream.Write(resultValue);
	}
}
