/*
 * Reads and writes a property table behind a record header whose version and type must match a
 * fixed template. Writing emits a fresh header and the properties, then rewinds to rewrite the
 * header with the measured length.
 */
using System;
using System.IO;

internal class TertiaryPropertiesRecord : BinaryRecord
{
	#region Variables

	private PropertyTable properties;
	private RecordHeader header;

	#endregion

	#region  Properties 

	internal PropertyTable Properties
	{
		get
		{
			return properties;
		}
		set
		{
			properties = value;
		}
	}

	internal RecordHeader Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	#endregion

	public TertiaryPropertiesRecord()
	{
		header = new RecordHeader();
	}

	#region methods 

	public static HeaderTemplate CreateHeaderTemplate()
	{
		HeaderTemplate template = new HeaderTemplate();
		template.SetVersion(3);
		template.SetType(0xF122);
		return template;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		const int key = 8;

		// When the input fails the template check, reading stops with an exception before the
		// header is parsed.
		if (!HeaderTemplate.Matches(CreateHeaderTemplate(), reader))
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("宽汩䝭䕯䥱", key));

		Header.ReadFrom(reader);
		// The header's instance and length values size the property table before it parses.
		Properties = new PropertyTable((int)Header.GetInstance(), (int)Header.GetLength());
		Properties.ReadFrom(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		Header = CreateHeaderTemplate().CreateHeader();

		Header.SetInstance((short)Properties.GetItems().Count);

		long start = writer.BaseStream.Position;
		Header.WriteTo(writer);
		Properties.WriteTo(writer);
		long end = writer.BaseStream.Position;

		writer.BaseStream.Position = start;
		// The length counts the bytes after the first eight written; a header plus properties
		// spanning 28 bytes gives 20. The stream must support seeking.
		Header.SetLength(end - start - 8);
		Header.WriteTo(writer);
		writer.BaseStream.Position = end;
	}

	#endregion
}
