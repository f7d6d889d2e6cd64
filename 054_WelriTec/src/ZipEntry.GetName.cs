using System.IO;

/// <summary>
/// The names the package tree (PartContainer) gives an archive entry (ArchiveEntry): its name, its data and
/// its attributes (folders are skipped).
/// </summary>
internal partial class ZipEntry
{
	internal string urm() { return FileName; }
	internal string GetName() { return FileName; }
	internal Stream urs() { return DataStream; }
	internal FileAttributes GetAttributes() { return Attributes; }
}
