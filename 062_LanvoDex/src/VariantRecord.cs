/*
 * Wraps one of four record types chosen by a numeric kind and hands reading and writing to it.
 */
using System.IO;

internal class VariantRecord : RecordBase
{
	internal ushort Kind()
	{
		return kind;
	}

	internal void Kind(ushort value)
	{
		// Any earlier content is discarded; kinds other than 1 to 4 leave it null, which makes
		// Read and Write do nothing.
		this.kind = value;
		content = null;
		switch (this.kind)
		{
			case 2:
				content = new SecondVariantRecord();
				break;

			case 1:
				content = new FirstVariantRecord();
				break;

			case 3:
				content = new ThirdVariantRecord();
				break;

			case 4:
				content = new FourthVariantRecord();
				break;

		}
	}

	internal RecordBase Content()
	{
		return content;
	}

	ushort kind;
	RecordBase content;

	public VariantRecord()
	{
	}

	protected override void Read(BinaryReader reader)
	{
		// The kind is not part of the stream, so it must be set before Read for any content to be
		// filled.
		if (Content() != null)
		{
			Content().ReadFrom(reader);
		}
	}

	protected override void Write(BinaryWriter writer)
	{
		if (Content() != null)
		{
			Content().WriteTo(writer);
		}
	}
}
