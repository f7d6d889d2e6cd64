/*
 * Keeps named MemoryStreams and nested StreamStore containers in one list sorted by
 * LengthThenNameComparer, tagged with a container Guid. Find methods return null for absent names
 * and Get methods throw instead.
 */
using System;
using System.Collections;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class StreamStore : SortedList
{
	private Guid containerId;

	public StreamStore()
		: this(Guid.Empty)
	{
	}

	public StreamStore(Guid id)
		: base(new LengthThenNameComparer())
	{
		containerId = id;
	}

	public void Put(string name, MemoryStream stream)
	{
		// Assigning through the indexer replaces any existing entry of either kind.
		base[name] = stream;
	}

	public void AddContainer(string name, StreamStore container)
	{
		// SortedList.Add throws ArgumentException on a duplicate name.
		Add(name, container);
	}

	public MemoryStream FindStream(string name)
	{
		// Null results both for a missing name and for a name that holds a container.
		MemoryStream memoryStream = this[name] as MemoryStream;
		if (memoryStream != null)
		{
			// Rewinds the shared stream so every caller reads from the start.
			memoryStream.Position = 0L;
		}
		return memoryStream;
	}

	public MemoryStream GetStream(string name)
	{
		MemoryStream memoryStream = FindStream(name);
		if (memoryStream == null)
		{
			throw new InvalidOperationException(string.Format(RecordTableEnumerator.b("œettings Œtreamࠕ۟öÙ", 15), name));
		}
		return memoryStream;
	}

	public StreamStore FindContainer(string name)
	{
		// A missing name gives null, but a name holding a stream makes this cast throw.
		return (StreamStore)this[name];
	}

	public StreamStore GetContainer(string name)
	{
		StreamStore result = FindContainer(name);
		if (result == null)
		{
			throw new InvalidOperationException(string.Format(RecordTableEnumerator.b("œettings Œtreamࠕ۟öäFÇáùãÿȾʐ̮̖̊ňҾіԆբ֪֚؄ۆ", 8), name));
		}
		return result;
	}

	public Guid ContainerId
	{
		get
		{
			return containerId;
		}
		set
		{
			containerId = value;
		}
	}
}
