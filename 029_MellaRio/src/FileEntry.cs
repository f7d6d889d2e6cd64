internal partial class FileEntry
{
	internal int Length;

	internal string Name;

	internal string Location;
}
