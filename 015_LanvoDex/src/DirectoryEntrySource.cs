/// <summary>
/// Scans one directory's top-level files and turns each file with a recognised extension into
/// FileEntry objects. Header and object files are read one at a time by their readers. Package
/// files are opened through the registry's package factory, and their entries are flattened into
/// the result. The current parsing strictness decides whether a file that fails is skipped or its
/// exception is rethrown.
/// </summary>
internal class DirectoryEntrySource : IEntrySource

{
	private string directoryPath;

	public DirectoryEntrySource(string path)
	{
		directoryPath = path;
	}

	public FileEntry[] LoadEntries()
	{
		try
		{
			// GetFiles lists only the files directly in the directory, not those in subfolders; an
			// empty directory returns an empty array here.
			string[] array = System.IO.Directory.GetFiles(directoryPath);
			if (array.Length < 1)
			{
				return new FileEntry[0];
			}
			int num = 0;
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList(array.Length);
			for (int i = 0; i < array.Length; i++)
			{
				try
				{
					string text = "";
					// The extension is the text after the last dot. With no dot, LastIndexOf gives
					// -1, so the whole path is compared; a path ending in a dot leaves text empty.
					num = array[i].LastIndexOf('.');
					if (num < array[i].Length - 1)
					{
						text = array[i].Substring(num + 1, array[i].Length - num - 1);
					}
					if (string.Compare(text, FileExtensions.HeaderFormat().ShortExtension(), true) == 0 || string.Compare(text, FileExtensions.HeaderFormat().Extension(), true) == 0)
					{
						IXpsObjectSource fileInfo = new ActionTarget(array[i]);
						HeaderReader headerReader = new HeaderReader();
						FileEntry headerEntry = headerReader.Read(fileInfo);
						if (headerEntry != null)
						{
							arrayList.Add(headerEntry);
						}
						continue;
					}
					if (string.Compare(text, FileExtensions.HeaderFormat().PackageExtension(), true) == 0)
					{
						// A package is itself an entry source, and all of its entries are
						// appended, so one file can add many items.
						IEntrySource source = FormatRegistry.Instance().PackageFactory().Open(array[i]);
						FileEntry[] array2 = source.LoadEntries();
						for (int num2 = 0; num2 < array2.Length; num2++)
						{
							FileEntry entry = array2[num2];
							arrayList.Add(entry);
						}
						continue;
					}
					if (string.Compare(text, FileExtensions.ObjectFormat().Extension(), true) == 0 || string.Compare(text, FileExtensions.ObjectFormat().PackageExtension(), true) == 0)
					{
						IXpsObjectSource fileInfo2 = new ActionTarget(array[i]);
						ObjectEntryReader objectReader = new ObjectEntryReader();
						FileEntry objectEntry = objectReader.Read(fileInfo2);
						if (objectEntry != null)
						{
							arrayList.Add(objectEntry);
						}
					}
				}
				catch
				{
					// In Tolerant mode a file that fails to read is dropped and the scan
					// continues; in any other mode the original exception leaves the loop.
					if (ParserSettings.Current().Strictness() != ParserSettings.ParsingStrictness.Tolerant)
					{
						throw;
					}
				}
			}
			return (FileEntry[])arrayList.ToArray(typeof(FileEntry));
		}
		catch (ParseException)
		{
			// A ParseException from the readers passes through unchanged; any other exception is
			// wrapped with the directory path.
			throw;
		}
		catch (System.Exception ex)
		{
			throw new ParseException("There was a problem accessing the supported file formats in the individual directory. <" + directoryPath + ">", ex);
		}
	}
}
