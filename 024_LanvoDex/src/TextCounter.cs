/// <summary>
/// Walks a document as a visitor and tallies paragraphs, sections, lines, words, characters and
/// spaces. VisitDocument goes through every page, column and content item and hands each item this
/// visitor. Paragraphs and sections raise their own count and pass the visitor on to their
/// children. Lines are counted once for each part VisitLine visits and once for each carriage
/// return in annotation text. The tallies only grow, so Reset must be called between documents.
/// </summary>
internal class TextCounter : ElementVisitor
{
	private int paragraphCount;

	private int sectionCount;

	private int lineCount;

	private int wordCount;

	private int characterCount;

	private int spaceCount;

	internal void Reset()
	{
		paragraphCount = 0;
		sectionCount = 0;
		lineCount = 0;
		wordCount = 0;
		characterCount = 0;
		spaceCount = 0;
	}

	internal int ParagraphCount()
	{
		return paragraphCount;
	}

	internal int SectionCount()
	{
		return sectionCount;
	}

	internal int LineCount()
	{
		return lineCount;
	}

	internal int WordCount()
	{
		return wordCount;
	}

	internal int NewlineCount()
	{
		return characterCount;
	}

	internal int SpaceCount()
	{
		return spaceCount;
	}

	public void __n5feceb66ffc86f38d952786c(AnnotationItem item)
	{
		CountText(item);
	}

	/// <summary>
	/// A space, tab or carriage return marks a word boundary, and the next other character starts a
	/// new word. None of the three adds to the character count. For example, "ab c" followed by a
	/// carriage return gives 1 space, 1 line, 2 words and 3 characters.
	/// </summary>
	private void CountText(AnnotationItem item)
	{
		bool flag = false;
		if (string.IsNullOrEmpty(item.addj()))
		{
			return;
		}
		flag = true;
		string text = item.addj();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == ' ')
			{
				flag = true;
				spaceCount++;
				continue;
			}
			if (c == '\t')
			{
				flag = true;
				continue;
			}
			if (c == '\r')
			{
				flag = true;
				lineCount++;
				continue;
			}
			if (flag)
			{
				wordCount++;
				flag = false;
			}
			characterCount++;
		}
	}

	public void VisitDocument(DocumentNode document)
	{
		foreach (PageNode item in document.asvl())
		{
			foreach (ColumnNode item2 in item.loa())
			{
				foreach (ContentItem item3 in item2.aeuh())
				{
					item3.__n5feceb66ffc86f38d952786c(this);
				}
			}
		}
	}

	public void VisitEmpty(DrawingSource drawing)
	{
	}

	public void VisitParagraph(ParagraphNode paragraph)
	{
		paragraphCount++;
		foreach (ContentItem item in paragraph.aaim())
		{
			item.__n5feceb66ffc86f38d952786c(this);
		}
	}

	public void VisitContainer(ContainerNode container)
	{
		foreach (ParagraphNode item in container.wib())
		{
			item.__n5feceb66ffc86f38d952786c(this);
		}
	}

	public void VisitSection(ParagraphPart section)
	{
		sectionCount++;
		foreach (ContentItem item in section.aswg())
		{
			item.__n5feceb66ffc86f38d952786c(this);
		}
	}

	public void VisitLine(IPageLayout layout)
	{
		foreach (ParagraphPart item in layout.isk())
		{
			item.__n5feceb66ffc86f38d952786c(this);
			lineCount++;
		}
	}
}
