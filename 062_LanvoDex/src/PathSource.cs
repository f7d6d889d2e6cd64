/*
 * Turns a path and a recursion flag into one FileSource for each file path that Utils.GetFilePaths
 * lists. Because the whole body is guarded, Resolve returns an empty array for a null or empty
 * path or on any exception, never a partial list.
 */
using System;

internal class PathSource : SourceProvider
{
	private readonly string path;

	private readonly bool recursive;

	public string GetPath()
	{
		return path;
	}

	public bool IsRecursive()
	{
		return recursive;
	}

	public PathSource(string A_0, bool A_1)
	{
		path = A_0;
		recursive = A_1;
	}

	internal override StreamSource[] Resolve()
	{
		try
		{
			if (!Utils.IsNotNullOrEmpty(path))
			{
				return new StreamSource[0];
			}
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			System.Collections.Specialized.StringEnumerator enumerator = Utils.GetFilePaths(path, recursive).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					arrayList.Add(new FileSource(current));
				}
			}
			finally
			{
				// Runs even when a FileSource constructor throws, so the enumerator is released
				// before the catch returns.
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return (StreamSource[])arrayList.ToArray(typeof(StreamSource));
		}
		catch (Exception)
		{
			return new StreamSource[0];
		}
	}
}
