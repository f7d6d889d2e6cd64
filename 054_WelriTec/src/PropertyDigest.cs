/*
 * Computes a digest over a storage tree with the MD5 helper. The storage's class id is hashed
 * first, then its streams and then its child storages, each group taken in the order of their
 * names reduced by NormalizeName. Each stream adds its UTF-16 name and its bytes, and each child
 * storage adds its name followed by a recursive pass over it. The constructor runs the whole pass
 * and finalizes, so Digest returns a finished value.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using WelriTec;
using WelriTec.Fields.Shape;

internal class PropertyDigest
{
	/// <summary>
	/// Orders keys by their NormalizeName form, so two names that differ only in other characters
	/// collide, and SortedList.Add then throws on the second one.
	/// </summary>
	private class KeyComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			string a = NormalizeName((string)x);
			string b = NormalizeName((string)y);
			return string.CompareOrdinal(a, b);
		}
	}

	private readonly MD5 md5 = new MD5();

	internal PropertyDigest(ClassIdentifier storage)
	{
		HashStorage(storage);
		md5.FinalUpdate();
	}

	private void HashStorage(ClassIdentifier storage)
	{
		HashBytes(storage.GetClassId().ToByteArray());
		// Entries are gathered into sorted lists first so the digest does not depend on the
		// enumerator's order.
		SortedList streams = new SortedList(new KeyComparer());
		SortedList storages = new SortedList(new KeyComparer());
		IDictionaryEnumerator enumerator = storage.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
				string name = entry.Key.ToString();
				object value = entry.Value;
				if (value is Stream)
				{
					if (name != BookmarkStart.DecodeString("", 12) && name != BookmarkStart.DecodeString("", 12))
					{
						streams.Add(name, value);
					}
				}
				else if (value is ClassIdentifier)
				{
					if (name != BookmarkStart.DecodeString("", 12) && name != BookmarkStart.DecodeString("", 12))
					{
						storages.Add(name, value);
					}
				}
				else
				{
					// Any value that is neither a Stream nor a ClassIdentifier aborts the whole
					// digest.
					throw new InvalidOperationException(BookmarkStart.DecodeString("", 12));
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		foreach (DictionaryEntry streamEntry in streams)
		{
			HashName((string)streamEntry.Key);
			// Only the first Length bytes of GetBuffer are hashed, because the buffer can be
			// larger; a stream that is not a MemoryStream fails this cast.
			MemoryStream stream = (MemoryStream)streamEntry.Value;
			HashBytes(stream.GetBuffer(), (int)stream.Length);
		}
		foreach (DictionaryEntry storageEntry in storages)
		{
			HashName((string)storageEntry.Key);
			HashStorage((ClassIdentifier)storageEntry.Value);
		}
	}

	private void HashBytes(byte[] data)
	{
		HashBytes(data, data.Length);
	}

	private void HashBytes(byte[] data, int length)
	{
		md5.Update(data, length);
	}

	private void HashName(string name)
	{
		HashBytes(Encoding.Unicode.GetBytes(name));
	}

	private static string NormalizeName(string name)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		while (num < name.Length)
		{
			char c = name[num];
			if (char.IsLetterOrDigit(c) || c == '_')
			{
				stringBuilder.Append(c);
			}
			num++;
		}
		return stringBuilder.ToString();
	}

	internal byte[] Digest()
	{
		return md5.Digest;
	}
}
