/*
 * Keyed store that holds named MemoryStream entries and nested ResourceStore children, along with
 * a Guid id. Each lookup goes through the base ᜅ(key). The stream getters rewind to position 0
 * before returning. The Required variants throw InvalidOperationException when nothing is found.
 */
using System;
using System.IO;

internal partial class ResourceStore : KeyedStore
{
	public ResourceStore()
		: this(Guid.Empty)
	{
	}

	public Guid Id()
	{
		return fox;
	}

	public void Id(Guid A_0)
	{
		fox = A_0;
	}

	public void Add(string A_0, MemoryStream A_1)
	{
		base.Add(A_0, A_1);
	}

	public void Add(string A_0, ResourceStore A_1)
	{
		base.Add(A_0, A_1);
	}

	public MemoryStream GetStream(string A_0)
	{
		// A missing key and a non-stream entry both yield null here.
		if (!(ᜅ(A_0) is MemoryStream result))
		{
			return null;
		}
		// Rewinding lets each caller read from the start, even after an earlier reader moved the
		// position.
		result.Position = 0L;
		return result;
	}

	public MemoryStream GetRequiredStream(string A_0)
	{
		MemoryStream memoryStream = GetStream(A_0);
		if (memoryStream == null)
		{
			throw new InvalidOperationException(string.Format("", A_0));
		}
		return memoryStream;
	}

	public ResourceStore FindStore(string A_0)
	{
		// This is a direct cast, so a MemoryStream stored under this key throws
		// InvalidCastException instead of returning null.
		return (ResourceStore)ᜅ(A_0);
	}

	public ResourceStore GetRequiredStore(string A_0)
	{
		ResourceStore resourceStore = FindStore(A_0);
		if (resourceStore == null)
		{
			throw new InvalidOperationException(string.Format("", A_0));
		}
		return resourceStore;
	}
}
