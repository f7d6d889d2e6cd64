/*
 * Reads and writes a header, then an ASCII title only when the header's info code is 102, then a
 * body. The header must be read first because it decides whether a title follows.
 */
using System.Text;
using System.IO;

internal partial class TitledRecord : RecordBase
{
	internal  Header2 Header()
	{
		return this.header;
	}
	
	internal  void Header(Header2 value)
	{
		this.header = value;
	}
	
	internal  string Title()
	{
		return this.title;
	}
	
	internal  void Title(string value)
	{
		this.title = value;
	}
	
	internal  BodyRecord2 Body()
	{
		return this.body;
	}
	
	internal  void Body(BodyRecord2 value)
	{
		this.body = value;
	}
	
	protected override  void Deserialize(BinaryReader reader)
	{
		this.Header().Read(reader);
		if (this.Header().GetInfo().GetCode() == 102)
		{
			// The title has a 16-bit byte count in front of it. For example, "AB" is stored as 2
			// and then two bytes.
			short length = BinaryHelper.ReadInt16(reader);
			this.Title(Encoding.ASCII.GetString(reader.ReadBytes((int) length)));
		}
		this.Body().Read(reader);
	}
	
	protected override  void Serialize(BinaryWriter writer)
	{
		this.Header().Write(writer);
		if (this.Header().GetInfo().GetCode() == 102)
		{
			// Encoding.ASCII replaces characters outside ASCII, so a title read back can differ
			// from the one set.
			byte[] bytes = Encoding.ASCII.GetBytes(this.Title());
			BinaryHelper.Write(writer, (short) bytes.Length);
			writer.Write(bytes);
		}
		this.Body().Write(writer);
	}
	
	public TitledRecord()
	{
		// The defaults give a non-null header, an empty title and a body, which both serialize
		// methods use without null checks.
		this.header = new Header2();
		this.title = "";
		this.body = new BodyRecord2();
	}
}
