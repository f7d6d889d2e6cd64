/*
 * Looks up a named entry in an archive stored as the manifest resource RenvoNex.Resources.unicode.
 * GetResourceStream reads the archive under the name "unicode" on every call and returns the
 * entry's Stream(), or null when no entry matches. GetResourceBytes reads that stream to its
 * Length.
 */
using System.IO;
using System.Runtime.CompilerServices;

static class EmbeddedResources
{
	public const string ArchiveName = "unicode";

	public const string FormatVersion = "03";

	public const string ManifestResourceName = "RenvoNex.Resources.unicode";

	public static Stream GetResourceStream(string name)
	{
		StreamArchive.ArchiveEntry entry = null;
		using (Stream stream = global::System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(EmbeddedResources.ManifestResourceName))
		{
			StreamArchive.Archive archive = StreamArchive.ReadArchive(stream, EmbeddedResources.ArchiveName);
			entry = archive.FindEntry(name);
		}
		if (entry == null)
		{
			return null;
		}
		return entry.Stream();
	}

	/// <summary>
	/// Reads exactly Length bytes, so the entry stream must report a Length.
	/// </summary>
	public static byte[] GetResourceBytes(string name)
	{
		Stream input = EmbeddedResources.GetResourceStream(name);
		using (BinaryReader binaryReader = new BinaryReader(input))
		{
			return binaryReader.ReadBytes((int)input.Length);
		}
	}
}
