/*
 * Finds font files by scanning the platform's font directories and returns each file path as a
 * NameRecord. Paths are collected in a case-insensitive dictionary, so paths that differ only in
 * case appear once. Any exception during the scan yields an empty array rather than a partial
 * result.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;

internal class FontFinder : FontSourceBase
{
	internal override DataSourceBase[] LoadFonts()
	{
		try
		{
			IDictionary dictionary = CollectionFactory.CreateCaseInsensitiveDictionary();
			string[] directories = GetFontDirectories();
			foreach (string directory in directories)
			{
				if (Guard.abpq(directory) && Directory.Exists(directory))
				{
					// The enumerator is disposed in the finally block only when it implements
					// IDisposable.
					StringEnumerator enumerator = Guard.abpl(directory, true).GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							string path = enumerator.Current;
							dictionary[path] = path;
						}
					}
					finally
					{
						IDisposable disposable = (object)enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
			}
			ArrayList arrayList = new ArrayList();
			foreach (object key in dictionary.Keys)
			{
				string fileName = (string)key;
				arrayList.Add(new NameRecord(fileName));
			}
			// On Windows the dictionary is also passed to LoadRegistryEntries, after the returned
			// list has been built from it.
			if (RuntimeHelper.GetPlatform() == LanvoDex.General.Paper.Base.Platform.Windows)
			{
				RuntimeHelper.LoadRegistryEntries(dictionary);
			}
			return (DataSourceBase[])arrayList.ToArray(typeof(DataSourceBase));
		}
		catch (Exception)
		{
			return new DataSourceBase[0];
		}
	}

	internal static string[] GetFontDirectories()
	{
		LanvoDex.General.Paper.Base.Platform platform = RuntimeHelper.GetPlatform();
		// Unix uses RuntimeHelper's search paths, Windows uses one combined path, macOS uses a
		// fixed folder, and other platforms scan nothing.
		return platform switch
		{
			LanvoDex.General.Paper.Base.Platform.Unix => RuntimeHelper.GetSearchPaths(), 
			LanvoDex.General.Paper.Base.Platform.Windows => new string[1] { RuntimeHelper.GetEnvironmentCombinedPath() }, 
			LanvoDex.General.Paper.Base.Platform.MacOS => new string[1] { "/Library/Fonts/" }, 
			_ => new string[0], 
		};
	}
}
