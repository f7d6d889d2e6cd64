using System;
using System.IO;
using System.Collections;

internal class NodeBlock : Serializable
{

	/// <summary>
	/// Gets or sets the version.
	/// </summary>
	/// <value>The version.</value>
	private UInt16 _sfnVer = 0;
	public UInt16 SfnVer
	{
		get
		{
			return _sfnVer;
		}

		set
		{
			_sfnVer = value;
		}
	}

	/// <summary>
	/// Gets or sets the child entries.
	/// </summary>
	/// <value>The child entries.</value>
	private ArrayList _children = new ArrayList();
	public ArrayList Children
	{
		get
		{
			return _children;
		}

		set
		{
			_children = value;
		}
	}

	/// <summary>
	/// Gets or sets the length of the block in bytes.
	/// </summary>
	/// <value>The length.</value>
	private UInt16 _length = 0;
	internal UInt16 Length
	{
		get
		{
			return _length;
		}

		set
		{
			_length = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		long tbPos = reader.BaseStream.Position + Length;
		_sfnVer = reader.ReadUInt16();
		while (reader.BaseStream.Position < tbPos)
		{
			NodeEntry tdEntry = new NodeEntry();
			tdEntry.Read(reader);
			_children.Add(tdEntry);
		}
		if (Length % 2 != 0)
		{
			reader.ReadByte();
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		long tbPos = writer.BaseStream.Position;
		writer.Write(_sfnVer);
		foreach (NodeEntry tdEntry in _children)
			tdEntry.Write(writer);
		if ((writer.BaseStream.Position - tbPos) % 2 != 0)
		{
			writer.Write((byte)0);
		}
	}

}
