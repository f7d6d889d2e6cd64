using System.IO;

internal class PathUtil
{
	internal static char GetSeparatorChar()
	{
		return Path.DirectorySeparatorChar;
	}

	internal static string GetRoot(string path)
	{
		return Path.GetPathRoot(path);
	}

	internal static string GetFileName(string path)
	{
		return Path.GetFileName(path);
	}

	internal static string GetDirectory(string path)
	{
		return Path.GetDirectoryName(path);
	}
}
