/*
 * Represents a paragraph field that reports itself as an embedded field and adds an integer
 * position and a boolean mark, stored in the XML attributes start-layout and lock_start. Both
 * attributes are read only when start-layout is present and written only when the position is
 * above zero. A position of zero or below is therefore left out of the output.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;

internal class EmbeddedField : Field, IDocumentObject
{
	protected internal int Index;

	protected internal bool Enabled;

	public override DocumentObjectType ObjectType
	{
		get
		{
			return DocumentObjectType.EmbededField;
		}
	}

	internal int Position
	{
		get
		{
			return Index;
		}
		set
		{
			Index = value;
		}
	}

	internal bool IsMarked
	{
		get
		{
			return Enabled;
		}
		set
		{
			Enabled = value;
		}
	}

	internal EmbeddedField(IDocument doc)
		: base(doc)
	{
		// Sets the paragraph item kind so this item is treated as an embedded field.
		m_paraItemType = ParagraphItemType.EmbedField;
	}

	protected override void InitXDLSHolder()
	{
		base.InitXDLSHolder();
	}

	protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
	{
		base.ReadXmlAttributes(reader);
		if (reader.HasAttribute("start-layout"))
		{
			Index = reader.ReadInt("start-layout");
			// lock_start is read only inside the start-layout check, so the two attributes are
			// always handled as a pair.
			Enabled = reader.ReadBoolean("lock_start");
		}
	}

	protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
	{
		base.WriteXmlAttributes(writer);
		if (Index > 0)
		{
			writer.WriteValue("start-layout", Index);
			writer.WriteValue("lock_start", Enabled);
		}
	}

	protected override object CloneImpl()
	{
		// Adds no copying of its own beyond the base clone.
		EmbeddedField obj = (EmbeddedField)base.CloneImpl();
		return obj;
	}
}
