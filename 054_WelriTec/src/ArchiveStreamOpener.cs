/// <summary>
/// Opens a file inside an archive from a slash-separated path by dropping the path's first
/// character, then stepping from the root directory into one subdirectory per segment. The last
/// segment is opened as a file: "/a/b/c.txt" becomes "a/b/c.txt", which descends into a, then b,
/// then opens c.txt.
/// </summary>
internal class ArchiveStreamOpener : IStreamOpener
{
	private readonly ArchiveRoot root;

	private const char PathSeparator = '/';

	internal ArchiveStreamOpener(ArchiveRoot archiveRoot)
	{
		root = archiveRoot;
	}

	public System.IO.Stream OpenStream(SourceDescriptor source)
	{
		string path = source.GetPath().Substring(1);
		ArchiveDirectory directory = root.GetRootDirectory();
		while (path.IndexOf('/') > 0)
		{
			int separatorIndex = path.IndexOf('/');
			directory = directory.GetSubdirectory(path.Substring(0, separatorIndex));
			path = path.Substring(separatorIndex + 1);
		}
		return directory.OpenFile(path);
	}
}
