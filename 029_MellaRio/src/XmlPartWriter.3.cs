using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class XmlPartWriter : PacketBase
{
	internal XmlPartWriter()
	{
		ftx((short)2198);
	}

	private static XmlTextWriter CreateEntryWriter(string entryName, ExportOptions package)
	{
		ArchiveEntry entry = package.qba(entryName);
		entry.gwr(DateTime.Now);
		XmlTextWriter xmlTextWriter = new XmlTextWriter(package, Encoding.UTF8);
		xmlTextWriter.Formatting = Formatting.Indented;
		return xmlTextWriter;
	}

	private void CopyEntries(EntryList entries, ExportOptions package)
	{
		IEnumerator enumerator = entries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ArchiveEntry entry = (ArchiveEntry)enumerator.Current;
			if (!entry.gym())
			{
				CopyEntry(entry, entry.gxx(), entries, package);
			}
		}
	}

	private void CopyEntry(ArchiveEntry source, string entryName, EntryList entries, ExportOptions package)
	{
		ArchiveEntry entry = package.qba(entryName);
		entry.gwr(DateTime.Now);
		byte[] array = new byte[1024];
		int count = 0;
		Stream stream = entries.gri(source);
		do
		{
			count = stream.Read(array, 0, array.Length);
			package.Write(array, 0, count);
		}
		while (count > 0);
		package.Flush();
	}

	internal void WritePackage(EvaluationContext context)
	{
		MemoryStream memoryStream = new MemoryStream();
		ExportOptions package = new ExportOptions(memoryStream);
		MemoryStream memoryStream2 = new MemoryStream();
		byte[] buffer = spr2558.akkp();
		memoryStream2.Write(buffer, 0, buffer.Length);
		memoryStream2.Seek(0L, SeekOrigin.Begin);
		EntryList entries = EntryList.grg(memoryStream2);
		CopyEntries(entries, package);
		XmlTextWriter xmlTextWriter = CreateEntryWriter(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b(string.Empty, 12), package);
		StyleXmlWriter styleXmlWriter = new StyleXmlWriter(context);
		styleXmlWriter.WriteDocument(xmlTextWriter);
		xmlTextWriter.Flush();
		package.qbr();
		if (memoryStream.Length + 16 > 8224)
		{
			return;
		}
		ftt((short)(memoryStream.Length + 16));
		ftp = new byte[(uint)fts()];
		ftp[0] = 150;
		ftp[1] = 8;
		Array.Copy(memoryStream.GetBuffer(), 0, ftp, 16, (int)memoryStream.Length);
	}

	internal void WriteHeader(RecordWriter5 writer)
	{
		if (fts() == 0)
		{
			return;
		}
		byte[] array = new byte[4];
		byte[] bytes = BitConverter.GetBytes(ftw());
		byte[] bytes2 = BitConverter.GetBytes(fts());
		Array.Copy(bytes, 0, array, 0, 2);
		Array.Copy(bytes2, 0, array, 2, 2);
		writer.Write(array);
		writer.Write(ftp);
	}
}
