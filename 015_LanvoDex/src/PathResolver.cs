/*
 * Turns a possibly relative path into an absolute one based on the current directory, and throws
 * FileNotFoundException unless a file exists there.
 */
using System;
using System.IO;
internal class PathResolver
{
	private const int ReservedLength = 4;

	private PathResolver()
	{
	}

	public static string ResolveExistingPath(string path)
	{
		if (path == null)
		{
			throw new System.ArgumentNullException(StringTable.Get(10));
		}
		string fullPath = Path.GetFullPath(path);
		if (!File.Exists(fullPath))
		{
			throw new System.IO.FileNotFoundException(StringTable.Get(10));
		}
		return fullPath;
	}
}
