using System;
using System.Collections;
using System.IO;

/// <summary>
/// Writes a set of keyed binary entries, preceded by a header and a directory, to a stream.
/// </summary>
internal class EntryWriter
{
	readonly int _version;
	readonly ObjectTable _entries;

	/// <summary>
	/// Creates a new writer.
	/// </summary>
	/// <param name="version">Current version of the resource</param>
	public EntryWriter(int version)
	{
		_version = version;
		_entries = new ObjectTable(true);
	}

	/// <summary>
	/// Adds a new resource to this instance.
	/// </summary>
	/// <param name="key">the key to get this resource back</param>
	/// <param name="data">the raw data of the resource</param>
	public void AddEntry(string key, byte[] data)
	{
		_entries.Add(key, data);
	}

	/// <summary>
	/// Gets the serialized representation of this object.
	/// </summary>
	/// <returns></returns>
	public byte[] ToBytes()
	{
		using (MemoryStream ms = new MemoryStream())
		{
			this.WriteTo(ms);
			return ms.ToArray();
		}
	}

	/// <summary>
	/// Gets the serialized representation of this object.
	/// </summary>
	/// <param name="stream">the stream to write the serialized representation to</param>
	public void WriteTo(Stream stream)
	{
		BigEndianWriter writer = new BigEndianWriter(stream);

		// write the header
		FileHeader header = new FileHeader();
		header.Version = _version;
		header.EntryCount = (ushort)_entries.Count;
		header.Write(writer);

		// the resource data follows the directory, which takes 16 bytes per resource
		uint offset = (uint)(stream.Position + 16 * _entries.Count);
		long directoryPosition = stream.Position;

		foreach (DictionaryEntry entry in _entries)
		{
			// go back to the directory
			stream.Position = directoryPosition;

			byte[] resourceData = (byte[])entry.Value;

			// write the resource information
			ResourceEntry2 info = new ResourceEntry2();
			info.Key = (string)entry.Key;
			info.Length = (uint)resourceData.Length;
			info.Offset = offset;
			info.Checksum = ResourceEntry2.GetResourceChecksum(resourceData);
			info.SerializeObject(writer);

			directoryPosition = stream.Position;

			// write the resource data
			stream.Position = offset;
			writer.Write(resourceData, 0, resourceData.Length);

			PadToBoundary(writer);

			offset = (uint)stream.Position;
		}
	}

	private void PadToBoundary(BigEndianWriter writer)
	{
		FileHelper.Align(writer.GetStream(), 4);
	}
}
