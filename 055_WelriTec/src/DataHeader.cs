/*
 * Reads and writes a header record on a stream through BinaryIOHelper, one field after another in
 * a fixed order: a length prefix, then version, name, label, flags, size and checksum. The stream
 * constructor and Save must keep this order in step, because only the stream position marks where
 * each field begins. Save fills in the prefix afterwards, so it needs a stream that can seek.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class DataHeader
{
	#region Fields

	private string _name;
	private string _label;
	private int _version = 1;
	private int _flags = 1;
	private int _size = 1;
	private int _checksum = 1;
	private BinaryIOHelper _helper = new BinaryIOHelper();
	#endregion

	#region Properties

	internal int Version
	{
		get { return _version; }
		set { _version = value; }
	}

	internal string Name
	{
		get { return _name; }
		set { _name = value; }
	}

	internal string Label
	{
		get { return _label; }
		set { _label = value; }
	}

	internal int Flags
	{
		get { return _flags; }
		set { _flags = value; }
	}

	internal int Size
	{
		get { return _size; }
		set { _size = value; }
	}

	internal int Checksum
	{
		get { return _checksum; }
		set { _checksum = value; }
	}
	#endregion

	#region Methods

	#region Public

	internal DataHeader()
	{
	}

	internal DataHeader( Stream istrm)
	{
		if ( istrm == null)
			throw new ArgumentNullException( "istrm");

		// This four-byte scratch buffer is shared by every ReadInt call. The first read consumes
		// the length prefix that Save writes and discards it.
		byte[] Buffer = new byte[ 4];
		_helper.ReadInt( istrm, Buffer);
		_version = _helper.ReadInt( istrm, Buffer);
		_name = _helper.ReadString( istrm);
		_label = _helper.ReadString( istrm);
		_flags = _helper.ReadInt( istrm, Buffer);
		_size = _helper.ReadInt( istrm, Buffer);
		_checksum = _helper.ReadInt( istrm, Buffer);
	}

	internal void Save( Stream istrm)
	{
		if ( istrm == null)
			throw new ArgumentNullException( "istrm");

		long start = istrm.Position;
		// This reserves the prefix slot, whose value is known only after the name is written. The
		// length is counted from start, so it covers the reserved bytes, the version and the name,
		// but not the label or later fields.
		istrm.Position += 4L;
		_helper.WriteInt( istrm, _version);
		_helper.WriteString( istrm, _name);
		long end = istrm.Position;
		int length = (int)(end - start);
		istrm.Position = start;
		_helper.WriteInt( istrm, length);
		istrm.Position = end;
		_helper.WriteString( istrm, _label);
		_helper.WriteInt( istrm, _flags);
		_helper.WriteInt( istrm, _size);
		_helper.WriteInt( istrm, _checksum);
	}

	#endregion
	#endregion
}
