/*
 * Computes an MD5 digest over a tree of storages. The constructor hashes the storage's id bytes
 * and its named entries, recursing into child storages, then finalizes; after that, GetDigest
 * returns the result. Within each storage, streams are hashed before child storages, and each
 * group is ordered by KeyComparer. Every entry contributes its UTF-16 name followed by its
 * content, so insertion order does not change the digest.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
internal class ContentHasher
{
	private readonly WelriTec.Fields.Shape.MD5 md5 = new WelriTec.Fields.Shape.MD5();
	internal ContentHasher(IResourceSource source)
	{
		this.HashStorage(source);
		this.md5.FinalUpdate();
	}
	private void HashStorage(IResourceSource source)
	{
		byte[] idBytes = source.__n6b86b273ff34fce19d6b804e().ToByteArray();
		this.HashBytes(idBytes);
		SortedList sortedList = new SortedList(new ContentHasher.KeyComparer());
		SortedList sortedList2 = new SortedList(new ContentHasher.KeyComparer());
		// The source must be a SortedList. Any value that is neither a Stream nor an
		// IResourceSource throws.
		IDictionaryEnumerator entries = ((SortedList)source).GetEnumerator();
		try
		{
			while (entries.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)entries.Current;
				string text = entry.Key.ToString();
				object obj = entry.Value;
				if (entry.Value is Stream)
				{
					if (text != "" && text != "")
					{
						sortedList.Add(text, obj);
					}
				}
				else
				{
					if (!(entry.Value is IResourceSource))
					{
						throw new InvalidOperationException("");
					}
					if (text != "" && text != "")
					{
						sortedList2.Add(text, obj);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (entries as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		IDictionaryEnumerator enumerator2 = sortedList.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				DictionaryEntry streamEntry = (DictionaryEntry)enumerator2.Current;
				this.HashString((string)streamEntry.Key);
				// Stream values must be MemoryStreams. Only Length bytes of GetBuffer are hashed,
				// because the underlying buffer can be larger.
				MemoryStream memoryStream = (MemoryStream)streamEntry.Value;
				this.HashBytes(memoryStream.GetBuffer(), (int)memoryStream.Length);
			}
		}
		finally
		{
			if (enumerator2 is IDisposable)
			{
				((IDisposable)enumerator2).Dispose();
			}
		}
		IDictionaryEnumerator enumerator = sortedList2.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry storageEntry = (DictionaryEntry)enumerator.Current;
				this.HashString((string)storageEntry.Key);
				this.HashStorage((IResourceSource)storageEntry.Value);
			}
		}
		finally
		{
			IDisposable disposable2;
			if ((disposable2 = (enumerator as IDisposable)) != null)
			{
				disposable2.Dispose();
			}
		}
	}
	private void HashBytes(byte[] data)
	{
		this.HashBytes(data, data.Length);
	}
	private void HashBytes(byte[] data, int length)
	{
		this.md5.Update(data, length);
	}
	private void HashString(string text)
	{
		this.HashBytes(Encoding.Unicode.GetBytes(text));
	}
	private static string NormalizeKey(string key)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < key.Length; i++)
		{
			char c = key[i];
			if (char.IsLetterOrDigit(c) || c == '_')
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}
	internal byte[] GetDigest()
	{
		return this.md5.Digest;
	}
	/// <summary>
	/// Compares keys ordinally after dropping every character that is not a letter, digit or
	/// underscore. For example, "Item 1" becomes "Item1", which sorts before "Item_2" because '1'
	/// is below '_'. Keys that normalize to the same text compare equal, so SortedList.Add throws
	/// ArgumentException on them.
	/// </summary>
	private class KeyComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			string left = ContentHasher.NormalizeKey((string)x);
			string right = ContentHasher.NormalizeKey((string)y);
			return string.CompareOrdinal(left, right);
		}
	}
}
