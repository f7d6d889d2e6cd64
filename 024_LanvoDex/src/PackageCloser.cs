/*
 * Builds relationship parts for an archive: one for the archive's own entry collection, then one
 * for each existing builder whose collection is not empty. Each part gets a name derived from its
 * source path, is filled by a PdfCanvas3 writer that receives the flag, and is appended to the
 * archive's builder list.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base.Zip;

internal class PackageCloser
{
	private PackageCloser()
	{
	}

	public static void WriteArchive(ArchiveBase2 archive, bool flag)
	{
		WriteRelationshipPart(archive, archive.vkd(), "", flag);
		ArrayList arrayList = new ArrayList();
		foreach (ZipArchiveBuilder item in archive.vkb())
		{
			if (item.Archive().Count() > 0)
			{
				arrayList.Add(item);
			}
		}
		// Builders are gathered in a separate list first, so the parts appended by
		// WriteRelationshipPart are never processed themselves.
		foreach (ZipArchiveBuilder item2 in arrayList)
		{
			WriteRelationshipPart(archive, item2.Archive(), item2.SourcePath(), flag);
		}
	}

	private static void WriteRelationshipPart(ArchiveBase2 archive, NamedEntryCollection entries, string sourcePath, bool flag)
	{
		int num = 18;
		// With no '/' LastIndexOf gives -1, so the directory is empty and the name is the whole
		// path; "a/b.xml" splits into "a/" and "b.xml".
		int num2 = sourcePath.LastIndexOf('/');
		string text = sourcePath.Substring(0, num2 + 1);
		string text2 = sourcePath.Substring(num2 + 1);
		// The prefix is inserted only when the directory does not already begin with it, so it is
		// never doubled.
		string text3 = string.Format(PdfNamedAction.b("іЂѓ,€нЂ‚, ,", 18), text.StartsWith(PdfNamedAction.b("іЂѓ,€нЂ‚", num)) ? "" : PdfNamedAction.b("іЂѓ,€нЂ‚", num), text, text2);
		ZipArchiveBuilder item = new ZipArchiveBuilder(text3, PdfNamedAction.b("іЂѓ,€нЂ‚", num));
		PdfCanvas3 writer = new PdfCanvas3(item.Buffer(), flag);
		writer.alsz(PdfNamedAction.b(" ", num));
		writer.galtenix(PdfNamedAction.b("јЂА ", num), PdfNamedAction.b("јЂА ", num));
		foreach (CollectionEntry item2 in entries)
		{
			writer.alsy(PdfNamedAction.b(" ₀", num));
			writer.galtenix(PdfNamedAction.b(" ", num), item2.alud());
			writer.galtenix(PdfNamedAction.b(" ", num), item2.alue());
			writer.galtenix(PdfNamedAction.b(" ", num), item2.aluf());
			// The extra pair is written only for entries whose alug flag is set; the other three
			// values are written for every entry.
			if (item2.alug())
			{
				writer.galtenix(PdfNamedAction.b(":", num), PdfNamedAction.b("", num));
			}
			writer.altb();
		}
		writer.galtenix();
		archive.vkb().Add(item);
	}
}
