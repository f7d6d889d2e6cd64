/*
 * Serializes a document into a single XML package and writes embedded font data into an archive.
 * WriteXmlPackage produces the parts, gathers them from the archive and emits each one as an
 * element holding either copied XML nodes or Base64 text. WriteFolder and WriteNestedFolders copy
 * a virtual folder tree's entries and files into the archive under path prefixes built by joining
 * folder names. EmbedFonts first runs CollectEmbeddedFonts to attach font bytes to font table
 * entries, then writes a font table stream into the archive and passes the binaries to
 * WriteEmbeddedFonts. The methods share the archive, writer, namespaceMap and document fields.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;

internal	partial	class	DocumentExporter
	:	IDisposable
	{
	internal	void	WriteXmlPackage(Stream	A_0,	Document	A_1)
	{
	XmlWriter	d;
	XmlReader	p;
	string	s;

		// The flag is set before WriteParts runs, so anything reading it while the parts are
		// produced sees true.
		isEmbedding	=	true;
		A_1.DocxNameSpace.ᜀ(false);
		WriteParts(A_1);
		List<PackagePart>	da	=	new	List<PackagePart>();

		// With no archive, no parts are gathered and the output holds only the empty root element.
		if(archive	!=	null)
		{
		DirectoryTree	tree	=	new	DirectoryTree();

			tree.IndexItems(archive);
			da.AddRange(tree.GetAllPages());
			tree	=	null;
		}
		d = XmlWriter.Create(A_0, new XmlWriterSettings());
		d.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"");
		d.WriteProcessingInstruction("mso-application", "progid=\"Word.Document\"");
		d.WriteStartElement("cp", "coreProperties", "http://schemas.openxmlformats.org/officeDocument/2006/metadata/core-properties");
		List<PackagePart>.Enumerator	f	=	da.GetEnumerator();
		try
		{
			while	(f.MoveNext())
			{
			PackagePart	g	=	f.Current;

				// Each part becomes a wrapper element with two attributes taken from the part, and
				// its content goes into one child element.
				d.WriteStartElement("foop","tempelement" ,"foop");
				d.WriteAttributeString("foop1", "foop", "foop",g.ᜂ());
				d.WriteAttributeString("foop1", "foop", "foop",g.ᜁ());
				// Parts whose name ends with either suffix have their stream copied as XML nodes;
				// every other part is written as Base64 text.
				if(g.ᜂ().EndsWith("_(WelriTec.Documents.ContentControlProperty")	||	g.ᜂ().EndsWith(WelriTec.BookmarkStart.b("", 0)))
				{
					d.WriteStartElement(WelriTec.BookmarkStart.b("", 0),	WelriTec.BookmarkStart.b("", 0),	WelriTec.BookmarkStart.b("", 0));
					p	=	CreateReader(g.ᜆ());
					// WriteNode advances the reader past each node it copies, so the loop ends
					// once the reader reaches end of file.
					while(!p.EOF)
					{
						d.WriteNode(p,	false);
					}
					p.Close();
					p	=	null;
					d.WriteEndElement();
				}
				else
				{
					d.WriteStartElement(WelriTec.BookmarkStart.b("", 0),	WelriTec.BookmarkStart.b("", 0),	WelriTec.BookmarkStart.b("", 0));
					s	=	EncodeBase64(g.ᜆ());
					d.WriteString(s);
					s	=	null;
					d.WriteEndElement();
				}
				d.WriteEndElement();
				// Each part is disposed right after it is written, so the list holds only disposed
				// parts and is cleared at the end.
				g.Dispose();
			}
		}finally{
			f.Dispose();
		}
		d.WriteEndElement();
		d.Flush();
		da.Clear();
		da	=	null;
	}

	private	string	EncodeBase64(Stream	A_0)
	{
		// The stream is rewound before its full Length is read into one buffer and rewound again
		// afterwards, so the caller gets it back at position 0; for example 3 bytes become 4
		// Base64 characters.
		A_0.Position	=	0;

		byte[]	a	=	new	byte[A_0.Length];

		A_0.Read(a,	0,	(int)	A_0.Length);
		string	b	=	Convert.ToBase64String(a);

		a	=	null;
		A_0.Position	=	0;
		return	b;
	}

	private	void	WriteFolder(VirtualFolder	A_0)
	{
		string	a	=	A_0.Name();

		string[]	b	=	new	string[A_0.Entries().Count];

		A_0.Entries().Keys.CopyTo(b,	0);
		int	c	=	0;

		// Entries go into the archive under their bare key with no folder prefix; the variable is
		// reset to the folder name afterwards.
		for(;	c	<	b.Length;	c++)
		{
			a	=	b[c];
			archive.ᜁ(a,	A_0.Entries()[b[c]].ᜆ(),	false,	FileAttributes.Archive);
		}
		a	=	A_0.Name();
		// For one particular folder name a further string is put in front, and the result becomes
		// the prefix for nested folders and files.
		if(a	==	WelriTec.BookmarkStart.b("", 177))
		{
			a	=	WelriTec.BookmarkStart.b("", 178)+	a;
		}
		WriteNestedFolders(a,	A_0.Folders());
		string[]	d	=	new	string[A_0.Files().Count];

		A_0.Files().Keys.CopyTo(d,	0);
		int	e	=	0;

		for(;	e	<	d.Length;	e++)
		{
		// Paths are prefix plus key with no separator added, so a prefix "x/" and key "y" give
		// "x/y".
		string	p	=	a	+	d[e];

			archive.ᜁ(p,	A_0.Files()[d[e]].ᜆ(),	false,	FileAttributes.Archive);
		}
	}

	private	void	WriteNestedFolders(string	A_0,	Dictionary<string,	VirtualFolder>	A_1)
	{
	// Three passes run over one snapshot of the child keys: every child's entries, then every
	// child's files, both under A_0 plus the child key, then a recursive call for each grandchild
	// with the combined prefix and that grandchild's subfolders.
	string	a	=	A_0;
	string[]	c	=	new	string[A_1.Count];

		A_1.Keys.CopyTo(c,	0);
		int	d	=	0;

		while(d	<	c.Length)
		{
			a	=	A_0	+	c[d];
			string[]	e	=	new	string[A_1[c[d]].Entries().Count];

			A_1[c[d]].Entries().Keys.CopyTo(e,	0);
			int	f	=	0;

			while(f	<	e.Length)
			{
			string	b	=	a	+	e[f];

				archive.ᜁ(b,	A_1[c[d]].Entries()[e[f]].ᜆ(),	false,	FileAttributes.Archive);
				++f;
			}
			++d;
		}
		int	b2	=	0;

		while(b2	<	c.Length)
		{
			a	=	A_0	+	c[b2];
			string[]	a2	=	new	string[A_1[c[b2]].Files().Count];

			A_1[c[b2]].Files().Keys.CopyTo(a2,	0);
			int	a3	=	0;

			while(a3	<	a2.Length)
			{
			string	a1	=	a	+	a2[a3];

				archive.ᜁ(a1,	A_1[c[b2]].Files()[a2[a3]].ᜆ(),	false,	FileAttributes.Archive);
				++a3;
			}
			++b2;
		}
		int	g	=	0;

		while(g	<	c.Length)
		{
			a	=	A_0	+	c[g];
			string[]	h	=	new	string[A_1[c[g]].Folders().Count];

			A_1[c[g]].Folders().Keys.CopyTo(h,	0);
			int	i	=	0;

			while(i	<	h.Length)
			{
			string	j	=	a	+	h[i];

				WriteNestedFolders(j,	A_1[c[g]].Folders()[h[i]].Folders());
				++i;
			}
			++g;
		}
	}

	private	void	EmbedFonts()
	{
	MemoryStream	a	=	default(MemoryStream);

		// Font bytes are collected first, so the check below sees any entries CollectEmbeddedFonts
		// added.
		CollectEmbeddedFonts();
		// With no font names and an empty font list the method returns before anything is added to
		// the archive.
		if(fontNames	==	null	&&	document.FontInfoList.ᜃ()	==	0)
		{
			return;
		}
		SetExported(true);
		ResetPartCounter();
		namespaceMap	=	document.DocxNameSpace.ᜃ()[WelriTec.BookmarkStart.b("", 13)];
		// The font table is built in memory and only added to the archive after all fonts are
		// written.
		a	=	new	MemoryStream();
		writer	=	CreateWriter(a);
		writer.ᜂ(WelriTec.BookmarkStart.b("", 13),	WelriTec.BookmarkStart.b("", 13),	namespaceMap[WelriTec.BookmarkStart.b("", 13)]);
		writer.ᜀ(WelriTec.BookmarkStart.b("", 13),	WelriTec.BookmarkStart.b("", 13),	null,	namespaceMap[WelriTec.BookmarkStart.b("", 13)]);
		writer.ᜀ(WelriTec.BookmarkStart.b("", 13),	WelriTec.BookmarkStart.b("", 13),	null,	namespaceMap[WelriTec.BookmarkStart.b("", 13)]);
		writer.ᜀ(WelriTec.BookmarkStart.b("", 13),	WelriTec.BookmarkStart.b("", 13),	null,	namespaceMap[WelriTec.BookmarkStart.b("", 13)]);
		writer.ᜀ(WelriTec.BookmarkStart.b("", 13),	WelriTec.BookmarkStart.b("", 13),	null,	namespaceMap[WelriTec.BookmarkStart.b("", 13)]);
		writer.ᜀ(WelriTec.BookmarkStart.b("", 13),	WelriTec.BookmarkStart.b("", 13),	null,	WelriTec.BookmarkStart.b("", 13));
		// Names written from the font list are recorded so the later loop skips them and each font
		// is written once.
		List<string>	b	=	new	List<string>();
		if(fontNames	!=	null)
		{
		List<string>.Enumerator	s	=	fontNames.GetEnumerator();
		try
		{
			while	(s.MoveNext())
			{
			string	c	=	s.Current;

				if(document.FontInfoList.ᜀ(c))
				{
					b.Add(c);
					FontTableEntry	d	=	document.FontInfoList.ᜂ(c);
					WriteFontProperties(d);
					continue;
				}
				// A name with no font list entry still gets an element carrying the name and one
				// fixed value.
				writer.ᜃ(WelriTec.BookmarkStart.b("", 179),	namespaceMap[WelriTec.BookmarkStart.b("", 180)]);
				writer.ᜁ(WelriTec.BookmarkStart.b("", 181),	namespaceMap[WelriTec.BookmarkStart.b("", 182)],	c);
				writer.ᜃ(WelriTec.BookmarkStart.b("", 183),	namespaceMap[WelriTec.BookmarkStart.b("", 184)]);
				writer.ᜁ(WelriTec.BookmarkStart.b("", 185),	namespaceMap[WelriTec.BookmarkStart.b("", 186)]	,WelriTec.BookmarkStart.b("", 187));
				writer.ᜁ();
				writer.ᜁ();
			}
		}finally{
			s.Dispose();
		}
		}
		//写入源文档中的嵌入字体
		foreach(FontTableEntry	p	in	document.FontInfoList)
		{
			if(b.Contains(p.ᜅ()))
			{
				continue;
			}
			// Entries with an empty name are skipped.
			if(!p.ᜅ().Equals(string.Empty))
			{
				WriteFontProperties(p);
			}
		}
		writer.ᜁ();
		writer.ᜅ();
		archive.ᜁ(WelriTec.BookmarkStart.b("", 197), a,	false,	FileAttributes.Archive);
		WriteEmbeddedFonts(Binaries());
	}

	private	void	CollectEmbeddedFonts()
	{
		string	a	=	string.Empty,	b	=	string.Empty;
		FontStyle	c	=	FontStyle.Regular;
		EmbeddedFontStyle	d	=	EmbeddedFontStyle.Regular;
		string[]	e	=	null;
		FontTableEntry	q	=	null;
		bool	found	=	false;

		// Nothing happens unless the document embeds fonts and there are pending names.
		if(!document.EmbedFontsInFile	||	PendingNames().Count	<=	0)
		{
			return;
		}
		List<string>.Enumerator	s	=	PendingNames().GetEnumerator();
		try
		{
			while	(s.MoveNext())
			{
				a	=	s.Current;
				b	=	a;
				c	=	FontStyle.Regular;
				d	=	EmbeddedFontStyle.Regular;
				// The family is the text before the first underscore, so "arial_bold" gives
				// "arial"; a name made only of underscores yields no pieces and the whole name is
				// kept.
				e	=	a.Split(new	char[]{'_'},	StringSplitOptions.RemoveEmptyEntries);
				if(e.Length	>	0)
				{
					b	=	e[0];
				}
				if(a.Contains(WelriTec.BookmarkStart.b("", 6)))
				{
					c	=	c	|	FontStyle.Bold	|	FontStyle.Italic;
					d	=	EmbeddedFontStyle.BoldItalic;
				}
				else	if(a.Contains(WelriTec.BookmarkStart.b("", 6)))
				{
					c	|=	FontStyle.Bold;
					d	=	EmbeddedFontStyle.Bold;
				}
				else	if(a.Contains(WelriTec.BookmarkStart.b("", 6)))
				{
					c	|=	FontStyle.Italic;
					d	=	EmbeddedFontStyle.Italic;
				}
				q	=	null;
				// A missing family is created, added and then fetched back from the list; if that
				// still yields null the name is skipped.
				if(!document.FontInfoList.ᜀ(b))
				{
					q	=	new	FontTableEntry(document,	b);
					document.FontInfoList.ᜀ(q);
					q	=	document.FontInfoList.ᜂ(b);
				}
				else
				{
					q	=	document.FontInfoList.ᜂ(b);
				}
				if(q	==	null)
				{
					continue;
				}
				found	=	false;
				// Each private font whose file exists, whose lowercased name equals the family and
				// whose style matches exactly attaches its bytes, so several matches all attach
				// data.
				if(document.PrivateFontList.Count	>	0)
				{
				List<PrivateFontPath>.Enumerator	i9	=	document.PrivateFontList.GetEnumerator();
				try
				{
					while	(i9.MoveNext())
					{
					PrivateFontPath	font	=	i9.Current;
					string	i0	=	font.FontName;
					FontStyle	i2	=	font.FontStyle;
					string	i3	=	font.FontPath;

						if(File.Exists(i3)	&&	i0.ToLowerInvariant().Equals(b)	&&	i2	==	c)
						{
						byte[]	a1	=	File.ReadAllBytes(i3);

							q.ᜀ(a1,	EmbeddedFontFormat.OpenType,	d,	false);
							found	=	true;
						}
					}
				}finally{
					i9.Dispose();
				}
				}
				// System fonts are tried only when no private font matched and system font
				// embedding is on.
				if(found	||	!document.EmbedSystemFonts)
				{
					continue;
				}
				Font	i	=	new	Font(b,	1,	c);

				try
				{
					// System.Drawing substitutes a fallback family when the requested one is not
					// installed, so comparing the resulting name keeps a substitute's bytes from
					// being embedded.
					if(i.Name.ToLowerInvariant().Equals(b))
					{
					byte[]	j	=	FontFileLoader.ᜀ(i);

						q.ᜀ(j,	EmbeddedFontFormat.OpenType,	d,	false);
					}
				}finally{
					if(i	!=	null)
					{
						((IDisposable)i).Dispose();
					}
				}
			}
		}
		finally
		{
			s.Dispose();
		}
	}
}
