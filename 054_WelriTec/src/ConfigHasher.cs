using System;
using System.Collections;
using System.IO;
using System.Text;

using WelriTec;
using WelriTec.Fields.Shape;

/// <summary>
/// Computes the MD5 digest over a storage and all of its sub-storages.
/// </summary>
internal class ConfigHasher
{
	private readonly MD5 _md5 = new MD5();

	internal ConfigHasher(CompoundStorage2 pkg)
	{
		ProcessFolder(pkg);
		_md5.FinalUpdate();
	}

	private void ProcessFolder(CompoundStorage2 folder)
	{
		Guid id = folder.aeyn();
		UpdateHash(id.ToByteArray());

		// ###### DICTIONARY ORDERING ######
		// Ordering of items in a dictionary is completely arbitrary.
		// Because items must be ordered by key prior to
		// hashing, we have to create a list that sorts the keys,
		// then iterate through that list.
		SortedList sortedStreams = new SortedList(new KeyComparer());
		SortedList sortedSubFolders = new SortedList(new KeyComparer());
		foreach (DictionaryEntry de in folder)
		{
			string key = de.Key.ToString();
			object value = de.Value;

			//Check for streams
			if (value is Stream)
			{
				if (key != BookmarkStart.b("", 15) && key != BookmarkStart.b("", 15))
					sortedStreams.Add(key, value);
				continue;
			}

			//Folders...
			if (value is CompoundStorage2)
			{
				if (key != BookmarkStart.b("", 15) && key != BookmarkStart.b("", 15))
					sortedSubFolders.Add(key, value);
				continue;
			}

			throw new InvalidOperationException(BookmarkStart.b("", 15));
		}

		//Process the streams first
		foreach (DictionaryEntry de in sortedStreams)
		{
			HashUnicodeString((string)de.Key);
			MemoryStream ms = (MemoryStream)de.Value;
			UpdateHash(ms.GetBuffer(), (int)ms.Length);
		}

		//Process folders next
		foreach (DictionaryEntry de in sortedSubFolders)
		{
			HashUnicodeString((string)de.Key);
			ProcessFolder((CompoundStorage2)de.Value);
		}
	}

	private void HashUnicodeString(string text)
	{
		// The string -must- be hashed in "unicode" format to ensure 
		// that the exact same hash is generated on multiple systems.
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		UpdateHash(bytes);
	}

	private void UpdateHash(byte[] bytes)
	{
		UpdateHash(bytes, bytes.Length);
	}

	private void UpdateHash(byte[] bytes, int count)
	{
		_md5.Update(bytes, count);
	}

	#region Sorting


	// This is a special sorting class.
	// Anything that isn't a letter, a digit or an underscore is
	// removed from the keys, which are then compared ordinally
	// (culture-agnostically).
	private class KeyComparer : IComparer
	{
		// IComparer.Compare - this is what actually does the comparison.
		int IComparer.Compare(object o1, object o2)
		{
			string a = NormalizeKey((string)o1);
			string b = NormalizeKey((string)o2);
			return string.CompareOrdinal(a, b);
		}
	}

	/// <summary>
	/// Keeps only the letters, digits and underscores of a key.
	/// </summary>
	/// <param name="s">Key name</param>
	/// <returns>Normalized version</returns>
	private static string NormalizeKey(string s)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			if (Char.IsLetterOrDigit(c) || c == '_')
				sb.Append(c);
		}

		return sb.ToString();
	}
	#endregion
	#region Get/Set

	internal byte[] Digest
	{
		get { return _md5.Digest; }
	}
	#endregion
}
