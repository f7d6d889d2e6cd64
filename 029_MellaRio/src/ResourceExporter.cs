/*
 * Copies matching archive entries into the workbook's tags. ExportAll keeps entries whose name
 * starts with a set prefix, reads each entry's stream into a byte array, and adds it to the
 * workbook's tags, keyed by the entry name.
 */
using System.Collections;
using System.IO;

internal class ResourceExporter
{
	private PackageArchive m_archive;
	private Workbook3 _workbook;
	public ResourceExporter(PackageArchive archive, Workbook3 workbook)
	{
		m_archive = archive;
		_workbook = workbook;
	}
	public void ExportAll()
	{
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		IEnumerator enumerator = m_archive.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ZipEntry entry = (ZipEntry)enumerator.Current;
			if (!entry.fgz().StartsWith(prefix))
				continue;
			Stream stream = m_archive.fcd(entry);
			byte[] image = GetImage(stream);
			// An entry whose stream yields zero bytes adds no tag.
			if (image.Length <= 0)
				continue;
			_workbook.Tags().Add(entry.fgz(), image);
		}
	}
	private byte[] GetImage(Stream stream)
	{
		byte[] image = new byte[(int)stream.Length];
		stream.Read(image, 0, image.Length);
		return image;
	}
}
