using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec.Fields.Shape;

/// <summary>
/// Computes an MD5 digest over a compound storage tree in a fixed order, so equal contents give
/// equal digests. Each storage contributes its class id bytes, then its streams, then its child
/// storages, each group sorted by normalized name. Every entry hashes its name as UTF-16 before its
/// contents, and child storages recurse. The digest is finalized in the constructor, so Digest is
/// ready once construction ends.
/// </summary>
internal class PropertyHasher
{
	private class OrdinalKeyComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			// Names compare ordinally after dropping everything but letters, digits and
			// underscores; two names that normalize alike compare equal, which makes
			// SortedList.Add throw ArgumentException.
			string b = PropertyHasher.Normalize((string)x);
			string b2 = PropertyHasher.Normalize((string)y);
			return string.CompareOrdinal(b, b2);
		}
	}

	private static readonly string ExcludedStreamName = "";

	private static readonly string ExcludedStreamName2 = "";

	private static readonly string ExcludedStorageName = "";

	private static readonly string ExcludedStorageName2 = "";

	private readonly MD5 hasher = new MD5();

	internal PropertyHasher(CompoundStorage2 storage)
	{
		this.Hash(storage);
		hasher.FinalUpdate();
	}

	private void Hash(CompoundStorage2 storage)
	{
		Guid id = storage.aeyn();
		this.Hash(id.ToByteArray());
		SortedList sortedList = new SortedList(new OrdinalKeyComparer());
		SortedList sortedList2 = new SortedList(new OrdinalKeyComparer());
		// Entries whose names match the excluded names are skipped; any value that is neither a
		// Stream nor a CompoundStorage2 stops hashing with an exception.
		foreach (object current in storage)
		{
			DictionaryEntry dictionaryEntry = (DictionaryEntry)current;
			string key = dictionaryEntry.Key.ToString();
			object value = dictionaryEntry.Value;
			if (dictionaryEntry.Value is Stream)
			{
				if (key != ExcludedStreamName && key != ExcludedStreamName2)
				{
					sortedList.Add(key, value);
				}
				continue;
			}
			if (dictionaryEntry.Value is CompoundStorage2)
			{
				if (key != ExcludedStorageName && key != ExcludedStorageName2)
				{
					sortedList2.Add(key, value);
				}
				continue;
			}
			throw new InvalidOperationException("This hashtable can contain only two types of values: Hashtable and Stream (or derived)");
		}
		foreach (object current2 in sortedList)
		{
			DictionaryEntry dictionaryEntry2 = (DictionaryEntry)current2;
			HashName((string)dictionaryEntry2.Key);
			// Streams must be MemoryStreams; only the first Length bytes of the buffer are hashed,
			// not its spare capacity.
			MemoryStream memoryStream = (MemoryStream)dictionaryEntry2.Value;
			this.Hash(memoryStream.GetBuffer(), (int)memoryStream.Length);
		}
		foreach (object current3 in sortedList2)
		{
			DictionaryEntry dictionaryEntry3 = (DictionaryEntry)current3;
			HashName((string)dictionaryEntry3.Key);
			this.Hash((CompoundStorage2)dictionaryEntry3.Value);
		}
	}

	private void Hash(byte[] data)
	{
		this.Hash(data, data.Length);
	}

	private void Hash(byte[] data, int length)
	{
		hasher.Update(data, length);
	}

	private void HashName(string name)
	{
		this.Hash(Encoding.Unicode.GetBytes(name));
	}

	private static string Normalize(string name)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (char c in name)
		{
			if (char.IsLetterOrDigit(c) || c == '_')
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

	internal byte[] Digest
	{
		get
		{
			return hasher.Digest;
		}
	}
}
