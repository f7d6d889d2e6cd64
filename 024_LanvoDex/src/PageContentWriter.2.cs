/*
 * Builds a page tree from a loaded document's text and writes it, with section settings, into
 * nested ActionWriter groups. BuildStructure must run first, or PageTree must be set: it walks
 * text positions from the loader, splits the text at section offsets from the hint parser, sends
 * each run to either a table-row builder or a paragraph filler, and finally appends closing
 * section properties. The write methods read that tree. WriteSection and WriteContent emit four
 * groups from the tree's last section properties, while WriteContentWithOptions emits a fixed list
 * of entries followed by the page tree of the writer that options supplies. A static counter hands
 * out ids shared by every instance.
 */
using LanvoDex.Actions;

internal class PageContentWriter : ElementBase {
	/// <summary>
	/// Tree built by BuildStructure or assigned through PageTree; it stays null until one of those
	/// runs, and every write method and the non-delegated annotation path read it.
	/// </summary>
	private PageTree pageTree;
	/// <summary>
	/// When true, GetAnnotations returns the tree's own annotations instead of building one item
	/// here.
	/// </summary>
	private bool isDelegated;
	/// <summary>
	/// Shared by all instances and never reset, so ids keep rising for the life of the type,
	/// starting at 1.
	/// </summary>
	private static int nextId = 1;

	public PageTree PageTree {
		get { return pageTree; }
		set { pageTree = value; }
	}

	public bool IsDelegated {
		get { return isDelegated; }
		set { isDelegated = value; }
	}

	/// <summary>
	/// Returns a new zero-length array on each call, so callers that iterate the children see none
	/// from this element.
	/// </summary>
	public ChildNode[] GetChildNodes() {
		return new ChildNode[0];
	}

	/// <summary>
	/// Either forwards to the tree or returns exactly one item tied to the tree, whose name, kind
	/// and label all come from PdfNamedAction.Decrypt with key 5.
	/// </summary>
	public ActionItem[] GetAnnotations() {
		int key = 5;
		if (isDelegated) {
			return pageTree.GetAnnotations();
		}
		ActionItem item = new ActionItem(PdfNamedAction.Decrypt("", key), pageTree);
		item.SetKind(PdfNamedAction.Decrypt("", key));
		item.SetLabel(PdfNamedAction.Decrypt("", key));
		return new ActionItem[] { item };
	}

	/// <summary>
	/// Walks the current item's text from position 0 toward its TextLength and turns each run into
	/// a tree entry: table rows become ByteBuffer entries through WordTableBuilder, and other runs
	/// become ContentSection entries filled by Registry2. Both builders return the next position,
	/// which is what advances the loop, so each must return a position past its input.
	/// </summary>
	public void BuildStructure(FontLoader loader, WriterOptions options) {
		Registry2 registry = new Registry2();
		registry.SetOptions(options);
		WordTableBuilder tableBuilder = new WordTableBuilder();
		registry.SetFontLoader(loader);
		tableBuilder.Document = loader;
		tableBuilder.Header = registry;
		pageTree = new PageTree();
		int position = 0;
		// Index 0 of SectionOffsets is never read here; the first boundary comes from index 1, and
		// each handled boundary moves on to the next index.
		int sectionIndex = 1;
		long sectionEnd = loader.HintParserAccess.SectionOffsets()[sectionIndex];
		// A section break is handled when position equals the offset minus 3; for example, an
		// offset of 20 gives a limit of 17.
		long sectionLimit = sectionEnd - 3L;
		while (position < loader.CurrentItem.GetHeader().TextLength) {
			// Stops with exactly three units left, so those trailing units never reach either
			// builder; with a TextLength of 50, the loop ends once position reaches 47.
			if (loader.CurrentItem.GetHeader().TextLength - position == 3) {
				break;
			}
			// Only an exact match triggers the section step. After it, position moves 4 past the
			// limit, which is one past the boundary offset (limit 17 becomes 21 for offset 20),
			// and the same pass goes on to process that position.
			if (position == sectionLimit) {
				SectionProperties2 sectionProperties = new SectionProperties2();
				HintParser hintParser = loader.HintParserAccess;
				// Records are read one before the boundary offset, clamped to 0 when the offset
				// itself is 0 so the read position never goes negative.
				long recordOffset = sectionEnd == 0L ? 0L : sectionEnd - 1L;
				RecordList records = hintParser.ReadRecords(recordOffset);
				sectionProperties.ApplyProperties(loader, records);
				ContentSection section;
				// The new properties attach to the most recent tree entry cast to ContentSection.
				// If the tree is still empty, a section holding a Selector and a Marker2 is
				// created and filled up to the limit first.
				if (pageTree.GetItems().Count > 0) {
					section = pageTree.GetItems()[pageTree.GetItems().Count - 1] as ContentSection;
				} else {
					section = new ContentSection();
					section.SetSelector(new Selector());
					section.GetItems().Add(new Marker2());
					pageTree.Add(section);
					// The returned position is ignored here, because position is advanced
					// explicitly further down.
					registry.FillSection(section, position, sectionLimit, false);
				}
				section.GetItems().Add(sectionProperties);
				sectionIndex++;
				// Reading the next offset here means SectionOffsets must hold an entry beyond
				// every boundary the loop reaches.
				sectionEnd = loader.HintParserAccess.SectionOffsets()[sectionIndex];
				sectionLimit = sectionEnd - 3L;
				position += 4;
			}
			// The page reference at the current position decides whether this run is treated as a
			// table row.
			PageRef pageRef = loader.MetricsParserAccess.GetPageRef(position);
			WordTableBuilder.RowInfo rowInfo = new WordTableBuilder.RowInfo(pageRef);
			if (rowInfo.InTable) {
				ByteBuffer buffer = new ByteBuffer();
				// BuildRowCells writes the row into the buffer and returns the position where the
				// next run starts.
				position = tableBuilder.BuildRowCells(buffer, position, 1u);
				pageTree.Add(buffer);
			} else {
				ContentSection paragraphs = new ContentSection();
				pageTree.Add(paragraphs);
				// Each non-table run gets its own ContentSection, filled up to the current section
				// limit; the returned value becomes the next position.
				position = registry.FillSection(paragraphs, position, sectionLimit, false);
			}
		}
		// An empty SectionProperties2 closes the tree. The tree's GetLastProperties result is then
		// filled from records read at the second-to-last offset, which is index 3 in a five-entry
		// list.
		pageTree.Add(new SectionProperties2());
		RecordList lastRecords = loader.HintParserAccess.ReadRecords(loader.HintParserAccess.SectionOffsets()[loader.HintParserAccess.SectionOffsets().Count - 2]);
		pageTree.GetLastProperties().ApplyProperties(loader, lastRecords);
	}

	/// <summary>
	/// Emits four sibling groups into writer, all drawn from the tree's GetLastProperties result,
	/// so BuildStructure or the PageTree setter must have run first. The first three groups share
	/// one layout: a name pair, columns and header/footer data, then settings, header and footer
	/// children. Each optional part is written only when its property is non-null. The fourth group
	/// refers back to the other groups by name.
	/// </summary>
	private void WriteSectionProperties(ActionWriter writer, WriteContext context, int index) {
		int key = 19;
		// Each name places the index between two PdfNamedAction.Decrypt results, so the index 1
		// passed by WriteContent appears in every name.
		string firstName = PdfNamedAction.Decrypt("", key) + index + PdfNamedAction.Decrypt("", key);
		string secondName = PdfNamedAction.Decrypt("", key) + index + PdfNamedAction.Decrypt("", key);
		string thirdName = PdfNamedAction.Decrypt("", key) + index + PdfNamedAction.Decrypt("", key);
		string fourthName = PdfNamedAction.Decrypt("", key) + index + PdfNamedAction.Decrypt("", key);
		SectionProperties2 properties = pageTree.GetLastProperties();

		// Each child writer is wrapped and attached to its parent before anything is added to it;
		// later content goes into the child object.
		ActionWriter firstGroup = new ActionWriter(PdfNamedAction.Decrypt("", key));
		writer.Add(ActionWriter.Wrap(firstGroup));
		firstGroup.Add(new ActionPair(PdfNamedAction.Decrypt("", key), firstName));
		if (properties.Columns != null) {
			properties.Columns.Write(firstGroup, context);
		}
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(firstGroup, context, PdfNamedAction.Decrypt("", key), properties);
		}
		ActionWriter firstSettings = new ActionWriter(PdfNamedAction.Decrypt("", key));
		firstGroup.Add(ActionWriter.Wrap(firstSettings));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(firstSettings, context, PdfNamedAction.Decrypt("", key), properties);
		}
		if (properties.LineNumbering != null) {
			// Only the first group passes a PdfNamedAction.Decrypt result as the third
			// LineNumbering argument; the second and third groups pass an empty string.
			properties.LineNumbering.Write(firstSettings, context, PdfNamedAction.Decrypt("", key));
		}
		if (properties.PageBorders != null) {
			properties.PageBorders.Write(firstSettings, context);
		}
		if (properties.VerticalAlignment != null) {
			properties.VerticalAlignment.Write(firstSettings, context);
		}
		ActionWriter firstHeader = new ActionWriter(PdfNamedAction.Decrypt("", key));
		firstGroup.Add(ActionWriter.Wrap(firstHeader));
		// The header child always gets two fixed pairs, and the footer child three, before any
		// header/footer output, whatever the properties hold.
		firstHeader.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		firstHeader.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(firstHeader, context, PdfNamedAction.Decrypt("", key), properties);
		}
		ActionWriter firstFooter = new ActionWriter(PdfNamedAction.Decrypt("", key));
		firstGroup.Add(ActionWriter.Wrap(firstFooter));
		firstFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		firstFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		firstFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(firstFooter, context, PdfNamedAction.Decrypt("", key), properties);
		}

		ActionWriter secondGroup = new ActionWriter(PdfNamedAction.Decrypt("", key));
		writer.Add(ActionWriter.Wrap(secondGroup));
		secondGroup.Add(new ActionPair(PdfNamedAction.Decrypt("", key), secondName));
		if (properties.Columns != null) {
			properties.Columns.Write(secondGroup, context);
		}
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(secondGroup, context, PdfNamedAction.Decrypt("", key), properties);
		}
		ActionWriter secondSettings = new ActionWriter(PdfNamedAction.Decrypt("", key));
		secondGroup.Add(ActionWriter.Wrap(secondSettings));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(secondSettings, context, PdfNamedAction.Decrypt("", key), properties);
		}
		if (properties.LineNumbering != null) {
			properties.LineNumbering.Write(secondSettings, context, "");
		}
		if (properties.PageBorders != null) {
			properties.PageBorders.Write(secondSettings, context);
		}
		if (properties.VerticalAlignment != null) {
			properties.VerticalAlignment.Write(secondSettings, context);
		}
		ActionWriter secondHeader = new ActionWriter(PdfNamedAction.Decrypt("", key));
		secondGroup.Add(ActionWriter.Wrap(secondHeader));
		secondHeader.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		secondHeader.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(secondHeader, context, PdfNamedAction.Decrypt("", key), properties);
		}
		ActionWriter secondFooter = new ActionWriter(PdfNamedAction.Decrypt("", key));
		secondGroup.Add(ActionWriter.Wrap(secondFooter));
		secondFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		secondFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		secondFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(secondFooter, context, PdfNamedAction.Decrypt("", key), properties);
		}

		ActionWriter thirdGroup = new ActionWriter(PdfNamedAction.Decrypt("", key));
		writer.Add(ActionWriter.Wrap(thirdGroup));
		thirdGroup.Add(new ActionPair(PdfNamedAction.Decrypt("", key), thirdName));
		if (properties.Columns != null) {
			properties.Columns.Write(thirdGroup, context);
		}
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(thirdGroup, context, PdfNamedAction.Decrypt("", key), properties);
		}
		ActionWriter thirdSettings = new ActionWriter(PdfNamedAction.Decrypt("", key));
		thirdGroup.Add(ActionWriter.Wrap(thirdSettings));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(thirdSettings, context, PdfNamedAction.Decrypt("", key), properties);
		}
		if (properties.LineNumbering != null) {
			properties.LineNumbering.Write(thirdSettings, context, "");
		}
		if (properties.PageBorders != null) {
			properties.PageBorders.Write(thirdSettings, context);
		}
		if (properties.VerticalAlignment != null) {
			properties.VerticalAlignment.Write(thirdSettings, context);
		}
		ActionWriter thirdHeader = new ActionWriter(PdfNamedAction.Decrypt("", key));
		thirdGroup.Add(ActionWriter.Wrap(thirdHeader));
		thirdHeader.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		thirdHeader.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(thirdHeader, context, PdfNamedAction.Decrypt("", key), properties);
		}
		ActionWriter thirdFooter = new ActionWriter(PdfNamedAction.Decrypt("", key));
		thirdGroup.Add(ActionWriter.Wrap(thirdFooter));
		thirdFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		thirdFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		thirdFooter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		if (properties.HeaderFooter != null) {
			properties.HeaderFooter.Write(thirdFooter, context, PdfNamedAction.Decrypt("", key), properties);
		}

		ActionWriter fourthGroup = new ActionWriter(PdfNamedAction.Decrypt("", key));
		writer.Add(ActionWriter.Wrap(fourthGroup));
		fourthGroup.Add(new ActionPair(PdfNamedAction.Decrypt("", key), fourthName));
		// The width link, which names the first group, is added only when PageWidth exists and
		// reports IsSpecified.
		if (properties.PageWidth != null && properties.PageWidth.IsSpecified()) {
			ActionWriter widthLink = new ActionWriter(PdfNamedAction.Decrypt("", key));
			widthLink.Add(new ActionPair(PdfNamedAction.Decrypt("", key), firstName));
			fourthGroup.Add(ActionWriter.Wrap(widthLink));
		}
		// The links child always holds two entries, one naming the second group and one naming the
		// third.
		ActionWriter links = new ActionWriter(PdfNamedAction.Decrypt("", key));
		fourthGroup.Add(ActionWriter.Wrap(links));
		ActionWriter link = new ActionWriter(PdfNamedAction.Decrypt("", key));
		link.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		link.Add(new ActionPair(PdfNamedAction.Decrypt("", key), secondName));
		links.Add(ActionWriter.Wrap(link));
		link = new ActionWriter(PdfNamedAction.Decrypt("", key));
		link.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		link.Add(new ActionPair(PdfNamedAction.Decrypt("", key), thirdName));
		links.Add(ActionWriter.Wrap(link));
	}

	/// <summary>
	/// Fixes the index at 1, so the generated section names always carry 1.
	/// </summary>
	private void WriteContent(ActionWriter writer, WriteContext context) {
		WriteSectionProperties(writer, context, 1);
	}

	/// <summary>
	/// Entry point that fixes the index at 1, as WriteContent does.
	/// </summary>
	internal void WriteContentWithOptions(ActionWriter writer, WriteContext context, Options2 options) {
		WriteContentWithOptions(writer, context, 1, options);
	}

	/// <summary>
	/// Post-increment: the first call returns 1, the next returns 2, and so on; each
	/// WriteContentWithOptions call uses one value.
	/// </summary>
	internal static int NextId() {
		return nextId++;
	}

	/// <summary>
	/// Builds a root group holding the indexed name, a fresh id from NextId and a fixed pair,
	/// followed by seven entries. Six entries each hold one pair and a three-pair detail child, and
	/// the seventh holds a nested child with a five-pair leaf. The page tree comes last under its
	/// own child, and it is taken from options.GetContentWriter() rather than from this instance,
	/// so the two trees may differ.
	/// </summary>
	private void WriteContentWithOptions(ActionWriter writer, WriteContext context, int index, Options2 options) {
		int key = 14;
		string name = PdfNamedAction.Decrypt("", key) + index + PdfNamedAction.Decrypt("", key);
		ActionWriter root = new ActionWriter(PdfNamedAction.Decrypt("", key));
		writer.Add(ActionWriter.Wrap(root));
		root.Add(new ActionPair(PdfNamedAction.Decrypt("", key), name));
		// Two calls produce different ids even with the same index, because the counter is static.
		root.Add(new ActionPair(PdfNamedAction.Decrypt("", key), NextId().ToString()));
		root.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));

		ActionWriter entry = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(entry));
		ActionWriter detail = new ActionWriter(PdfNamedAction.Decrypt("", key));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		entry.Add(ActionWriter.Wrap(detail));

		entry = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(entry));
		detail = new ActionWriter(PdfNamedAction.Decrypt("", key));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		entry.Add(ActionWriter.Wrap(detail));

		entry = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(entry));
		detail = new ActionWriter(PdfNamedAction.Decrypt("", key));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		entry.Add(ActionWriter.Wrap(detail));

		entry = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(entry));
		detail = new ActionWriter(PdfNamedAction.Decrypt("", key));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		entry.Add(ActionWriter.Wrap(detail));

		entry = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(entry));
		detail = new ActionWriter(PdfNamedAction.Decrypt("", key));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		entry.Add(ActionWriter.Wrap(detail));

		entry = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(entry));
		detail = new ActionWriter(PdfNamedAction.Decrypt("", key));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		detail.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		entry.Add(ActionWriter.Wrap(detail));

		entry = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(entry));
		// The seventh entry nests two levels deep before its pairs: entry, then nested, then leaf.
		ActionWriter nested = new ActionWriter(PdfNamedAction.Decrypt("", key));
		entry.Add(ActionWriter.Wrap(nested));
		ActionWriter leaf = new ActionWriter(PdfNamedAction.Decrypt("", key));
		nested.Add(ActionWriter.Wrap(leaf));
		leaf.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		leaf.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		leaf.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		leaf.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		leaf.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));

		// The tree child gets one fixed pair ahead of the tree's own output.
		ActionWriter treeWriter = new ActionWriter(PdfNamedAction.Decrypt("", key));
		treeWriter.Add(new ActionPair(PdfNamedAction.Decrypt("", key), PdfNamedAction.Decrypt("", key)));
		root.Add(ActionWriter.Wrap(treeWriter));
		WritePageTree(treeWriter, context, options.GetContentWriter().pageTree, 0, options);
	}

	/// <summary>
	/// Forwards the writer, context and options to PageTree.Write on the given tree.
	/// </summary>
	private static void WritePageTree(ActionWriter writer, WriteContext context, PageTree tree, int level, Options2 options) {
		tree.Write(writer, context, options);
	}

	/// <summary>
	/// Wraps the section-properties output in one extra child writer under writer, then fills that
	/// child through WriteContent.
	/// </summary>
	internal void WriteSection(ActionWriter writer, WriteContext context) {
		int key = 12;
		ActionWriter section = new ActionWriter(PdfNamedAction.Decrypt("", key));
		writer.Add(ActionWriter.Wrap(section));
		WriteContent(section, context);
	}

	/// <summary>
	/// Leaves pageTree null and isDelegated false until a setter or BuildStructure runs.
	/// </summary>
	public PageContentWriter() {
	}
}
