/// <summary>
/// Reads and writes a version value followed by a list of sprᪿ child records that fill a payload of
/// PayloadSize bytes. RecalculateSize keeps PayloadSize in step with the children, and Equals7
/// compares two instances field by field and child by child.
/// </summary>
class sprὀ : spr័
{
	internal System.Collections.ArrayList Children
	{
		get { return children; }
	}

	internal int Version
	{
		get { return version; }
		set { version = value; }
	}

	internal int PayloadSize
	{
		get { return payloadSize; }
		set { payloadSize = value; }
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		// The end position is taken before the version is read, so PayloadSize counts the version
		// plus all children; reading stops once the stream reaches it.
		long end = reader.BaseStream.Position + PayloadSize;
		Version = sprḔ.ReadUInt16(reader);
		while (reader.BaseStream.Position < end)
		{
			sprᪿ record = new sprᪿ();
			record.ᜉ(reader);
			Children.Add(record);
		}
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		// When suppressChildren is set, only the children are written, without the version.
		if (!suppressChildren)
		{
			sprḔ.WriteUInt16(writer, Version);
		}
		foreach (object item in Children)
		{
			sprᪿ record = (sprᪿ)item;
			record.ᜉ(writer);
		}
	}

	public override bool Equals7(object obj)
	{
		sprὀ other = obj as sprὀ;
		if (other == null)
		{
			return false;
		}
		if (Version != other.Version)
		{
			return false;
		}
		if (PayloadSize != other.PayloadSize)
		{
			return false;
		}
		if (Children.Count != other.Children.Count)
		{
			return false;
		}
		for (int i = 0; i < Children.Count; i++)
		{
			// Children are compared in order with their own Equals, so the same records in a
			// different order do not match.
			if (!Children[i].Equals(other.Children[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal void RecalculateSize()
	{
		// The count starts at 2 and adds each child's ᜁ() result; for example, children giving 5
		// and 7 yield 14.
		PayloadSize = 2;
		foreach (object item in Children)
		{
			sprᪿ record = (sprᪿ)item;
			PayloadSize = PayloadSize + record.ᜁ();
		}
	}

	private System.Collections.ArrayList children = new System.Collections.ArrayList();
	internal bool suppressChildren;
	private int version;
	private int payloadSize;
}
