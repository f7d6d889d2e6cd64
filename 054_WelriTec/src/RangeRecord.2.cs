/*
 * Stores a start and length pair, serialized as two Int32 values, while Index reads and writes a
 * header field.
 */
using System.IO;

internal partial class RangeRecord : SerializableRecord
{
	public override string ToString()
	{
		int num = 9;
		System.Text.StringBuilder stringBuilder;
		stringBuilder = new System.Text.StringBuilder();
		// Both appends use the same decoded format string; the first fills it with the base text,
		// the second with start and length.
		stringBuilder.AppendFormat(WelriTec.BookmarkStart.DecryptString("", num), base.ToString());
		stringBuilder.AppendFormat(WelriTec.BookmarkStart.DecryptString("", num), start, length);
		return stringBuilder.ToString();
	}

	internal int Index
	{
		get
		{
			return GetHeader().the();
		}
		set
		{
			GetHeader().the(value);
		}
	}

	internal int Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	internal int Length
	{
		get
		{
			return length;
		}
		set
		{
			length = value;
		}
	}

	protected override void ReadState(BinaryReader reader)
	{
		// Read order must match WriteState.
		start = reader.ReadInt32();
		length = reader.ReadInt32();
	}

	protected override void WriteState(BinaryWriter writer)
	{
		writer.Write(start);
		writer.Write(length);
	}

	internal RangeRecord()
		: base(ElementKind2.Drawing, 0)
	{
	}
}
