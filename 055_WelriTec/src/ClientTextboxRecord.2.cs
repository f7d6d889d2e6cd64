/*
 * Carries the single 32-bit value of a client-textbox Escher record, reading and writing it with
 * StreamHelper; cloning copies fields memberwise and then reassigns the document.
 */
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class ClientTextboxRecord : EscherRecord
{
	private int recordFlags;

	internal int RecordFlags
	{
		get
		{
			return recordFlags;
		}
		set
		{
			recordFlags = value;
		}
	}

	public ClientTextboxRecord(Document document)
		: base(document)
	{
		Header.Type = MSOFBT.msofbtClientTextbox;
	}

	protected override void Read(Stream stream)
	{
		recordFlags = StreamHelper.ReadInt32(stream);
	}

	protected override void Write(Stream stream)
	{
		StreamHelper.WriteInt32(stream, recordFlags);
	}

	internal override EscherRecord Clone()
	{
		// MemberwiseClone copies recordFlags along with every other field of the record.
		ClientTextboxRecord record = (ClientTextboxRecord)MemberwiseClone();
		record.Document = Document;
		return record;
	}
}
