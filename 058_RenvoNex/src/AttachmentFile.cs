/*
 * Strips attachment storages out of a compound file on disk and rewrites the file in place.
 * SaveToFile only discards root entries whose names begin with the attachment prefix. LoadFromFile
 * first parses each matching storage into an OutlookMessage through the reader that EntryFactory
 * resolves for its name, then removes it and returns that message's attachments. Both methods save
 * back to the same path with FileMode.Create, so even a load changes the file.
 */
using System.Collections.Specialized;
using System.IO;
using RenvoNex.Outlook;

internal class AttachmentFile
{
	private AttachmentFile()
	{
	}

	public static void SaveToFile(string path)
	{
		CompoundFile compoundFile = new CompoundFile(path);
		System.Collections.IEnumerator enumerator = compoundFile.RootStorage().Keys.GetEnumerator();
		StringCollection stringCollection = new StringCollection();
		while (enumerator.MoveNext())
		{
			string text = (string)enumerator.Current;
			// Compares at most 17 characters, ignoring case, so a name shorter than the prefix,
			// such as "__attach", does not match.
			if (string.Compare(text, 0, "__attach_version1", 0, 17, true) == 0)
			{
				stringCollection.Add(text);
			}
		}
		// Matches are removed in a second pass, after enumeration of the keys has finished.
		StringEnumerator stringEnumerator = stringCollection.GetEnumerator();
		while (stringEnumerator.MoveNext())
		{
			string current = stringEnumerator.Current;
			compoundFile.RootStorage().Remove(current);
		}
		FileStream fileStream = new FileStream(path, FileMode.Create);
		try
		{
			compoundFile.SaveToStream(fileStream);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Dispose();
			}
		}
	}

	public static OutlookAttachmentCollection LoadFromFile(string path)
	{
		CompoundFile compoundFile = new CompoundFile(path);
		OutlookMessage message = new OutlookMessage();
		DocumentItemCollection items = new DocumentItemCollection();
		System.Collections.IEnumerator enumerator = compoundFile.RootStorage().Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			object item = compoundFile.RootStorage()[current];
			bool isStorage = item is StreamStorage;
			NativeFileInfo info = default(NativeFileInfo);
			info.Mode = isStorage ? Direction.Storage : Direction.Stream;
			info.Title = current.ToString();
			// Only storages are kept, and the "__attach_" prefix test here is case-sensitive,
			// unlike the one in SaveToFile.
			if (!isStorage || info.Title == null || !info.Title.StartsWith("__attach_"))
			{
				continue;
			}
			items.Add(new DottedNameNode(info));
		}
		foreach (ArchiveEntry entry in items)
		{
			PropertyValue value = EntryFactory.GetInstance().Resolve(entry.Name());
			// The storage is read into the message before it is removed, so its contents survive
			// only in the returned attachments.
			value.Read(message, entry, compoundFile.RootStorage());
			compoundFile.RootStorage().Remove(entry.Name());
		}
		FileStream fileStream = new FileStream(path, FileMode.Create);
		try
		{
			compoundFile.SaveToStream(fileStream);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Dispose();
			}
		}
		return message.Attachments();
	}
}
