/*
 * Builds an archive of parts page by page. The constructor opens the main document part, each page
 * is bracketed by StartPage and WritePageLabels, and Generate closes that document and adds the
 * root, property and outline parts. Between StartPage and WritePageLabels, WriteDestination and
 * WriteBookmark record named positions through the current PdfElementPainter and queue them in
 * pageDestinations, which WritePageLabels writes and clears. Outline entries build up across pages
 * and are written only by Generate. SetPageSize shares one size part among pages with equal
 * dimensions and keeps the first page's size for the part added with the root document.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class PageDocumentBuilder
{
	/// <summary>
	/// Original names passed to RegisterDestination; once a name is here it is never registered
	/// again for the rest of the document.
	/// </summary>
	private readonly ArrayList registeredNames;

	/// <summary>
	/// OutlineEntry2 items in call order, written by WriteOutline during Generate.
	/// </summary>
	private readonly ArrayList outlineEntries;

	/// <summary>
	/// Unique destination names registered since the last WritePageLabels, which writes them and
	/// then empties this list.
	/// </summary>
	private readonly ArrayList pageDestinations;

	/// <summary>
	/// Maps a key formatted from a page's width and height to the entry name made for that size, so
	/// repeated sizes reuse one part.
	/// </summary>
	private readonly Hashtable pageSizeEntries;

	private readonly PageAppearance appearance;

	private readonly ArchiveFile archive;

	/// <summary>
	/// Level of the last outline entry; it starts at 0, so a first entry asking for any level above
	/// 1 becomes 1.
	/// </summary>
	private int lastOutlineLevel;

	/// <summary>
	/// Size passed to SetPageSize while pageNumber is 1; if that never happens it stays SizeF.Empty
	/// and AddSizedPart writes that.
	/// </summary>
	private SizeF firstPageSize;

	private XmlContentWriter documentWriter;

	private int bookmarkCount;

	/// <summary>
	/// One-based number of the current page, raised by WritePageLabels.
	/// </summary>
	private int pageNumber;

	/// <summary>
	/// Painter for the current page, replaced by each StartPage; it is null before the first one,
	/// so destinations and bookmarks need a started page.
	/// </summary>
	private PdfElementPainter pagePainter;

	public PageDocumentBuilder(ArchiveFile archive, PageState state)
	{
		registeredNames = new ArrayList();
		outlineEntries = new ArrayList();
		pageDestinations = new ArrayList();
		pageSizeEntries = new Hashtable();
		firstPageSize = SizeF.Empty;
		pageNumber = 1;
		this.archive = archive;
		appearance = new PageAppearance(this.archive, state.GetSettings());
		// Set after appearance exists, because the Options setter stores the value on appearance.
		Options = state;
		// Opens the main document part now so StartPage can write into it.
		CreateDocumentWriter();
	}

	public PdfElementPainter PageWriter
	{
		get
		{
			return pagePainter;
		}
	}

	public DocumentProperties ResourceSet
	{
		get
		{
			return appearance.Context;
		}
		set
		{
			appearance.SetContext(value);
		}
	}

	public PageState Options
	{
		get
		{
			return appearance.ResourceMap;
		}
		set
		{
			appearance.ResourceMap = value;
		}
	}

	public void Generate()
	{
		// Looks up an entry already in the archive to carry relationships for the fonts in
		// appearance.Elements.
		ArchiveEntry documentEntry = archive.GetEntries().Find(PdfNamedAction.b("", 6));
		foreach (DictionaryEntry item in appearance.Elements)
		{
			FontDescriptor font = ((ResolverBase)item.Value).GetContext();
			// Only fonts whose descriptor reports fixed pitch get a relationship on that entry.
			if (font.IsFixedPitch())
			{
				documentEntry.GetRelationships().Add(PdfNamedAction.b("", 6), (string)item.Key, false);
			}
		}
		// The main document is closed before the other parts are added; WriteRootDocument uses
		// firstPageSize, so every SetPageSize call must come before Generate.
		documentWriter.EndDocument();
		WriteRootDocument();
		WriteCoreProperties();
		WriteOutline();
		// Flushes appearance after the outline so its buffered output is written before the
		// archive-wide calls that follow.
		appearance.Flush();
		DocumentHelper.WriteContentTypes(archive, false);
		OutlineBuilder.BuildOutline(archive, false);
	}

	public void StartPage(float width, float height)
	{
		// Opens the page element that WritePageLabels later closes; its attribute value is
		// formatted with the current pageNumber.
		documentWriter.StartElement(PdfNamedAction.b("\u001fcgf.\u0006ib3å", 15));
		documentWriter.WriteAttribute(PdfNamedAction.b("\u001fcgf.\u0006ib3å", 15), string.Format(PdfNamedAction.b("pcb0nk5-|+0*!$.9*ioc{Åc|$6k{\u007f(ln!~+i\u007f/ope;heö5:)w'-%v`7y.2.«", 15), pageNumber));
		// Creates this page's content stream, indexed by page number, which the new painter then
		// writes into.
		appearance.CreateIndexedStream(pageNumber);
		pagePainter = new PdfElementPainter(appearance, new FormattedWriter(appearance.ContentStream.GetStream(), true), true);
		pagePainter.WriteTransform(pageNumber, width, height);
	}

	public void WritePageLabels()
	{
		// A page with no registered destinations writes no wrapper element.
		if (pageDestinations.Count > 0)
		{
			documentWriter.StartElement(PdfNamedAction.b("\" :60(l>``OpÍúÄrma|çx\u009fÙ\u0096{ß)\u0091h¬}'5ªn&3¶niuúZJ)ÝG9Cb[áHE\u0006ÐG\r.ã>3=+à,ä/3íèkºÃ_ÀeÍÐ³:ÛÙªÅ5Pm¹X¿\u001em¤¡å¡G²2Ý", 13));
			foreach (string item in pageDestinations)
			{
				documentWriter.StartElement(PdfNamedAction.b("\" :60(l>``OpÍúÄrma|çx\u009fÙ\u0096{ß)\u0091h¬}'5ªn&3¶niuúZJ)ÝG9Cb[áHE\u0006ÐG\r.ã>3=+à,ä/3íèkºÃ_ÀeÍÐ³:ÛÙªÅ5Pm¹X¿\u001em¤¡å¡G²2Ý", 13));
				documentWriter.WriteAttribute(PdfNamedAction.b("\" :60(l>``OpÍúÄrma|çx\u009fÙ\u0096{ß)\u0091h¬}'5ªn&3¶niuúZJ)ÝG9Cb[áHE\u0006ÐG\r.ã>3=+à,ä/3íèkºÃ_ÀeÍÐ³:ÛÙªÅ5Pm¹X¿\u001em¤¡å¡G²2Ý", 13), item);
				documentWriter.EndElement();
			}
			// Cleared so the next page starts with no queued destinations.
			pageDestinations.Clear();
			documentWriter.EndElement();
		}
		// Closes the element opened by StartPage, whether or not destinations were written.
		documentWriter.EndElement();
		pagePainter.CloseBlock();
		// Moves on so the next StartPage and SetPageSize use the following page number.
		pageNumber++;
	}

	public void WriteDestination(LocatedText locatedText)
	{
		string text = RegisterDestination(locatedText.Text, locatedText.Location);
		// An outline entry is added only when the offset option is positive and the text has no
		// leading marker; the offset itself becomes the outline level.
		if (Options.GetOffset() > 0 && !locatedText.HasLeadingMarker)
		{
			AddOutlineEntry(Options.GetOffset(), locatedText.Text, text);
		}
	}

	public void WriteBookmark(TextMarker marker)
	{
		// Markers at or beyond the configured depth get no bookmark. Example: with depth 2,
		// priorities 0 and 1 pass and become outline levels 1 and 2.
		if (marker.GetPriority() < Options.GetDepth())
		{
			// The post-increment gives the first generated name 0 and each later one the next
			// number.
			string text = string.Format(PdfNamedAction.b("pcb0nk5-|+0*!$.9*ioc{Åc|$6k{\u007f(ln!~+i\u007f/ope;heö5:)w'(%fp_DwÅM\u00017cLTTÀW-%N_8#aeNö`\u0003ÅEü@=ufd{çcD!/h#$.%banaqY©~|x¢ºÎäÚÇöþ÷\u0014üû\u0016ÆÝíëùóÊÅÑµÑ¬\"\u0014\u0019ãåÿá«Ó¥Þ\u001bÜáÐÏâ¾\u00142?\u001d2æÄèû/¡Ä¦?\u0014!5*>#<", 16), bookmarkCount++);
			string text2 = RegisterDestination(text, marker.GetLocation());
			AddOutlineEntry(marker.GetPriority() + 1, marker.GetLabel(), text2);
		}
	}

	/// <summary>
	/// Levels may drop by any amount but rise by at most one per entry. Example: after a level-1
	/// entry, a requested level 3 is stored as 2, and a following level 3 is then kept as 3.
	/// </summary>
	internal void AddOutlineEntry(int level, string label, string destination)
	{
		if (level > lastOutlineLevel)
		{
			level = lastOutlineLevel + 1;
		}
		OutlineEntry2 value = new OutlineEntry2(level, label, destination);
		outlineEntries.Add(value);
		lastOutlineLevel = level;
	}

	private string RegisterDestination(string name, PointF location)
	{
		// A repeated name returns an empty string and writes nothing; callers still add an outline
		// entry with that empty destination.
		if (registeredNames.Contains(name))
		{
			return "";
		}
		// The unique name, not the original, is what gets written at the position and queued for
		// the page.
		string text = appearance.GetUniqueName(name);
		pagePainter.WriteTextPosition(text, location);
		pageDestinations.Add(text);
		registeredNames.Add(name);
		return text;
	}

	public void SetPageSize(SizeF size)
	{
		// Only the first page's size is kept, for AddSizedPart during Generate.
		if (pageNumber == 1)
		{
			firstPageSize = size;
		}
		string text = string.Format(PdfNamedAction.b("«-/ä7=Ü4=Âð\u0010üû\u0019õÞ(5#&<>9%Ü:=\f3.Ô'2.&+üÒøÚÎÍÓæÓÙÒÒÞÖä /ô×þÞè¼èÜ\u000bÚÉÑË", 19), size.Width, size.Height);
		// Equal width and height give the same key, so only the first page of each size creates an
		// entry.
		string text2 = (string)pageSizeEntries[text];
		if (text2 == null)
		{
			// The new entry's name is formatted from the current page number.
			text2 = string.Format(PdfNamedAction.b("«-/ä7=Ü4=Âð\u0010üû\u0019õÞ(5#&<>9%Ü:=\f3.Ô'2.&+üÒøÚÎÍÓæÓÙÒÒÞÖä /ô×þÞè¼èÜ\u000bÚÉÑË", 19), pageNumber);
			pageSizeEntries[text] = text2;
			ArchiveEntry sizeEntry = new ArchiveEntry(text2, PdfNamedAction.b("\u0010Ó«Þ!3í$6'éñ!ãìððæêèïï", 19));
			archive.GetEntries().Add(sizeEntry);
			ContentStreamHelper.WriteSizedMark(new XmlContentWriter(sizeEntry.GetStream(), true), size, true);
		}
		// Every call, for a new or a reused size, relates appearance.ContentStream to the size
		// part.
		appearance.ContentStream.GetRelationships().Add(PdfNamedAction.b("Â¹¸³²µ«Üôáë$Ô£¶¯õëETÓª½âæ±Ä£¾ÝÑ»¸õÊ\u0017\u001bx\u000f|X~^Mû\u0011\u0006Ql¡6,:.4\";Ù>æë\"¦Í¥%\u0019\u001a÷ù=#\u001f$<{~ÃÁ{Ýç?×$ \u001f>ç¼ïÅý\u0001$¢î\u000bç4\"", 19), text2, false);
	}

	private void AddFooterPart(ArchiveEntry owner)
	{
		// Creates the part, writes its content and relates owner to it by part name;
		// CreateDocumentWriter calls this once for the main document entry.
		ArchiveEntry footerEntry = new ArchiveEntry(PdfNamedAction.b("Â¹¸³²µ«Üôáë$Ô£¶¯õë", 15), PdfNamedAction.b("Â¹¸³²µ«Üôáë$Ô£¶¯õë", 15));
		archive.GetEntries().Add(footerEntry);
		ContentStreamHelper.WriteFooter(new XmlContentWriter(footerEntry.GetStream(), true));
		owner.GetRelationships().Add(PdfNamedAction.b("Â¹¸³²µ«Üôáë$Ô£¶¯õë", 15), footerEntry.GetPartName(), false);
	}

	private void AddSizedPart(ArchiveEntry owner)
	{
		// Like AddFooterPart but writes firstPageSize; WriteRootDocument calls this once for the
		// root entry.
		ArchiveEntry sizedEntry = new ArchiveEntry(PdfNamedAction.b("Â¹«³¦¤´£ÛÖªÉòÔ$£³ª¯|ôð", 4), PdfNamedAction.b("Â¹«³¦¤´£ÛÖªÉòÔ$£³ª¯|ôð", 4));
		archive.GetEntries().Add(sizedEntry);
		ContentStreamHelper.WriteSizedMark(new XmlContentWriter(sizedEntry.GetStream(), true), firstPageSize, false);
		owner.GetRelationships().Add(PdfNamedAction.b("Â¹«³¦¤´£ÛÖªÉòÔ$£³ª¯|ôð", 4), sizedEntry.GetPartName(), false);
	}

	private void CreateDocumentWriter()
	{
		ArchiveEntry documentEntry = new ArchiveEntry(PdfNamedAction.b("\u001fíÙÕxãÝêñÚÍÙÞÄæÖÒ×Õ×", 6), PdfNamedAction.b("\u001fíÙÕxãÝêñÚÍÙÞÄæÖÒ×Õ×", 6));
		archive.GetEntries().Add(documentEntry);
		// Stays open across all pages; EndDocument is only called in Generate.
		documentWriter = new XmlContentWriter(documentEntry.GetStream(), false);
		documentWriter.BeginDocument(PdfNamedAction.b("\u001fíÙÕxãÝêñÚÍÙÞÄæÖÒ×Õ×", 6));
		documentWriter.WriteAttribute(PdfNamedAction.b("\u001fíÙÕxãÝêñÚÍÙÞÄæÖÒ×Õ×", 6), PdfNamedAction.b("\u001fíÙÕxãÝêñÚÍÙÞÄæÖÒ×Õ×", 6));
		AddFooterPart(documentEntry);
	}

	private void WriteRootDocument()
	{
		ArchiveEntry rootEntry = new ArchiveEntry(PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1), PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1));
		archive.GetEntries().Add(rootEntry);
		XmlContentWriter writer = new XmlContentWriter(rootEntry.GetStream(), false);
		writer.BeginDocument(PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1));
		writer.WriteAttribute(PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1), PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1));
		writer.StartElement(PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1));
		writer.WriteAttribute(PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1), PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1));
		writer.EndElement();
		writer.EndDocument();
		// Registers the root part on the archive itself, then attaches the sized part to it.
		archive.GetRoot().Add(PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1), PdfNamedAction.b("Ü \u001eÞ\b \t2/.92\u001b-'1,?ÕÒ", 1), false);
		AddSizedPart(rootEntry);
	}

	private void WriteCoreProperties()
	{
		ArchiveEntry propertiesEntry = new ArchiveEntry(PdfNamedAction.b("yÄýÄüÐÏøÇ»ÐÄçÞì»º×ÐÖ", 13), PdfNamedAction.b("yÄýÄüÐÏøÇ»ÐÄçÞì»º×ÐÖ", 13));
		archive.GetEntries().Add(propertiesEntry);
		XmlContentWriter writer = new XmlContentWriter(propertiesEntry.GetStream(), false);
		// All metadata comes from appearance.Context, so ResourceSet must hold a value before
		// Generate.
		InfoWriter.WriteInfo(writer, appearance.Context.Subject, appearance.Context.Creator, appearance.Context.Producer, appearance.Context.Comments, appearance.Context.Category, appearance.Context.Company, appearance.Context.Manufacturer, appearance.Context.CreatedOn, appearance.Context.ModifiedOn, appearance.Context.PrintedOn, appearance.Context.Version);
		archive.GetRoot().Add(PdfNamedAction.b("yÄýÄüÐÏøÇ»ÐÄçÞì»º×ÐÖ", 13), PdfNamedAction.b("yÄýÄüÐÏøÇ»ÐÄçÞì»º×ÐÖ", 13), false);
	}

	private void WriteOutline()
	{
		// With no outline entries, no outline part or relationship is created.
		if (outlineEntries.Count <= 0)
		{
			return;
		}
		ArchiveEntry outlineEntry = new ArchiveEntry(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5), PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
		archive.GetEntries().Add(outlineEntry);
		XmlContentWriter writer = new XmlContentWriter(outlineEntry.GetStream(), false);
		writer.BeginDocument(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
		writer.WriteAttribute(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5), PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
		writer.StartElement(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
		writer.StartElement(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
		writer.WriteAttribute(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5), PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
		IEnumerator enumerator = outlineEntries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				OutlineEntry2 entry = (OutlineEntry2)enumerator.Current;
				writer.StartElement(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
				XmlContentWriter entryWriter = writer;
				string name = PdfNamedAction.b("î§¦´§±®0ø\u000b", 5);
				// Each entry writes its Index, Name and formatted Value as three attributes.
				int num = entry.Index;
				entryWriter.WriteAttribute(name, num.ToString());
				writer.WriteAttribute(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5), entry.Name);
				writer.WriteAttribute(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5), string.Format(PdfNamedAction.b("]Ë0lÇüÓÌ?", 5), entry.Value));
				writer.EndElement();
			}
		}
		finally
		{
			// Disposes the enumerator only if it implements IDisposable, matching what foreach
			// would do.
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		writer.EndElement();
		writer.EndElement();
		writer.EndDocument();
		// Finds an entry already in the archive and relates it to the new outline part.
		ArchiveEntry documentEntry = archive.GetEntries().Find(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5));
		documentEntry.GetRelationships().Add(PdfNamedAction.b("î§¦´§±®0ø\u000b", 5), PdfNamedAction.b("î§¦´§±®0ø\u000b", 5), false);
	}
}
