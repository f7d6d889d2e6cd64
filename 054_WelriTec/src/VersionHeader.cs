/*
 * Holds a label and three integers, read from a stream in the order label, version, flags, size,
 * each integer through the same four-byte buffer; Write emits the fields in that same order.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class VersionHeader
{
	#region Fields...

	string label;
	int version;
	int flags;
	/// <summary>
	/// Keeps 4 when the parameterless constructor is used, because only the stream constructor
	/// reads it.
	/// </summary>
	int size = 4;
	EncryptionInfo csp = new EncryptionInfo();

	#endregion

	internal VersionHeader()
	{ }

	#region Constructor...

	internal VersionHeader(Stream reader)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		byte[] buffer = new byte[4];
		label = csp.ᜁ(reader);
		version = csp.ᜀ(reader, buffer);
		flags = csp.ᜀ(reader, buffer);
		size = csp.ᜀ(reader, buffer);
	}

	#endregion

	#region Methods...

	internal void Write(Stream writer)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		csp.ᜀ(writer, label);
		csp.ᜀ(writer, version);
		csp.ᜀ(writer, flags);
		csp.ᜀ(writer, size);
	}

	#endregion

	#region Properties...

	#region Label

	internal string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}
	#endregion

	#region Version

	internal int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}
	#endregion

	#region Flags

	/// <summary>
	/// Flags and Size have no setters, so they change only through the stream constructor.
	/// </summary>
	internal int Flags
	{
		get
		{
			return flags;
		}
	}
	#endregion

	#region Size

	internal int Size
	{
		get
		{
			return size;
		}
	}

	#endregion

	#endregion
}
