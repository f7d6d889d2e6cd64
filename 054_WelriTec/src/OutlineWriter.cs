/// <summary>
/// Writes a section of name and value entries through a MarkupWriter2 that it gets once from the
/// document context. WriteSection opens the output, writes a style block, then properties carrying
/// the given name, then four fixed entries, then the records held in the context's zsg, zsh and zsi
/// collections, and finally closes with jgz. WriteEntry writes each pair as one element, so every
/// entry in a section falls between the opening call and jgz.
/// </summary>
internal class OutlineWriter
{
	private readonly MarkupWriter2 writer;

	private readonly DocumentContext2 context;

	internal OutlineWriter(DocumentContext2 documentContext)
	{
		int key = 11;
		context = documentContext;
		writer = documentContext.zqx(WelriTec.BookmarkStart.b("", key));
	}

	internal void WriteSection(string name)
	{
		int key = 17;
		writer.jgw().aexs(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		writer.WriteStyleBlock();
		writer.WriteProperties(WelriTec.BookmarkStart.b("", key), new object[4]
		{
			WelriTec.BookmarkStart.b("", key),
			name,
			WelriTec.BookmarkStart.b("", key),
			WelriTec.BookmarkStart.b("", key)
		});
		WriteEntry(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		WriteEntry(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		WriteEntry(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		WriteEntry(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
		// The heading entry is written only when the collection has items, so an empty collection
		// leaves nothing in the output.
		if (context.zsg().Count > 0)
		{
			WriteEntry("", WelriTec.BookmarkStart.b("", key));
		}
		foreach (EntryRecord entry in context.zsg().Values)
		{
			WriteEntry(entry.absl, entry.absm);
		}
		if (context.zsh().Count > 0)
		{
			WriteEntry("", WelriTec.BookmarkStart.b("", key));
		}
		foreach (EntryRecord entry in context.zsh())
		{
			WriteEntry(entry.absl, entry.absm);
		}
		// Each zsi record yields two entries, and the second one formats absm and absn into a
		// single value.
		foreach (EntryRecord entry in context.zsi())
		{
			WriteEntry(WelriTec.BookmarkStart.b("", key), entry.absm);
			WriteEntry(entry.absl, string.Format(WelriTec.BookmarkStart.b("", key), (object)entry.absm, (object)entry.absn));
		}
		writer.jgz();
	}

	internal void WriteEntry(string name, string value)
	{
		int key = 9;
		writer.jha(WelriTec.BookmarkStart.b("", key));
		writer.jhf(WelriTec.BookmarkStart.b("", key), name);
		writer.WriteStringValue(WelriTec.BookmarkStart.b("", key), value);
		writer.jhc(WelriTec.BookmarkStart.b("", key));
	}
}
