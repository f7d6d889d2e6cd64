/*
 * Loads a resource through the resolver into memory, XORs its first 32 bytes with a key built from
 * the resource name, and wraps the result in a new ArchiveEntry.
 */
using System;

internal class ResourceDecoder
{
	public static ArchiveEntry LoadResource(ResolverBase resolver, string name)
	{
		byte[] data;
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			resolver.Load(memoryStream);
			data = DataUtilities.ReadAllBytes(memoryStream);
		}
		return CreateEntry(data, name);
	}

	private static ArchiveEntry CreateEntry(byte[] data, string name)
	{
		byte[] decoded = Decode(data, name);
		ArchiveEntry entry = new ArchiveEntry(name, LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
		entry.GetStream().Write(decoded, 0, decoded.Length);
		return entry;
	}

	private static byte[] Decode(byte[] data, string name)
	{
		// The name without its extension must parse as a Guid, otherwise the Guid constructor
		// throws FormatException.
		byte[] array = GetKey(name);
		// Changes data in place and needs at least 32 bytes; a shorter array throws
		// IndexOutOfRangeException. The key is read from its end backwards and wraps, so i = 0
		// uses the last key byte.
		for (int i = 0; i < 32; i++)
		{
			int num = array.Length - i % array.Length - 1;
			data[i] = (byte)(data[i] ^ array[num]);
		}
		return data;
	}

	private static byte[] GetKey(string name)
	{
		string nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(name);
		return DataUtilities.GuidToBytes(new System.Guid(nameWithoutExtension));
	}
}
