using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class XmlPartWriter : PacketBase
{
	internal XmlPartWriter()
	{
		Tag(2198);
	}

	private static XmlTextWriter CreateEntryWriter(string entryName, ArchiveWriter package)
	{
		ArchiveEntry entry = package.aupw(entryName);
		entry.gwr(DateTime.Now);
		XmlTextWriter xmlTextWriter = new XmlTextWriter(package, Encoding.UTF8);
		xmlTextWriter.Formatting = Formatting.Indented;
		return xmlTextWriter;
	}

	private void CopyEntries(PackageArchive entries, ArchiveWriter package)
	{
		IEnumerator enumerator = entries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
			if (!entry.gym())
			{
				CopyEntry(entry, entry.fjn(), entries, package);
			}
		}
	}

	private void CopyEntry(ArchiveEntry source, string entryName, PackageArchive entries, ArchiveWriter package)
	{
		ArchiveEntry entry = package.aupw(entryName);
		entry.gwr(DateTime.Now);
		byte[] array = new byte[1024];
		int count = 0;
		Stream stream = entries.fcd(source);
		do
		{
			count = stream.Read(array, 0, array.Length);
			package.Write(array, 0, count);
		}
		while (count > 0);
		package.Flush();
	}

#if MELLARIO_STYLEPART_UNUSED // writes the styles part through StyleXmlWriter (out: named by nothing else); no file calls this
	internal void WritePackage(EvaluationContext context)
	{
		MemoryStream memoryStream = new MemoryStream();
		ArchiveWriter package = new ArchiveWriter(memoryStream);
		MemoryStream memoryStream2 = new MemoryStream();
		byte[] buffer = spr2558.akkp();
		memoryStream2.Write(buffer, 0, buffer.Length);
		memoryStream2.Seek(0L, SeekOrigin.Begin);
		PackageArchive entries = PackageArchive.faw(memoryStream2);
		CopyEntries(entries, package);
		XmlTextWriter xmlTextWriter = CreateEntryWriter(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 12), package);
		StyleXmlWriter styleXmlWriter = new StyleXmlWriter(context);
		styleXmlWriter.WriteDocument(xmlTextWriter);
		xmlTextWriter.Flush();
		package.auqn();
		if (memoryStream.Length + 16 > 8224)
		{
			return;
		}
		Size((short)(memoryStream.Length + 16));
		data = new byte[(uint)Size()];
		data[0] = 150;
		data[1] = 8;
		Array.Copy(memoryStream.GetBuffer(), 0, data, 16, (int)memoryStream.Length);
	}
#endif

	internal void WriteHeader(BinaryStreamWriter writer)
	{
		if (Size() == 0)
		{
			return;
		}
		byte[] array = new byte[4];
		byte[] bytes = BitConverter.GetBytes(Tag());
		byte[] bytes2 = BitConverter.GetBytes(Size());
		Array.Copy(bytes, 0, array, 0, 2);
		Array.Copy(bytes2, 0, array, 2, 2);
		writer.Write(array);
		writer.Write(data);
	}
}
