/*
 * Loads a document's content into an ActionBuilder, then writes element trees from it. Load walks
 * positions through the context and splits them at section keys taken from context.agwa(). At each
 * step it appends a StreamObject or an ObjectNode, and at the end it sets builder.Target to one
 * section's properties. WriteRoot and WriteSections read builder.Target to emit four linked
 * section elements. WriteDocument emits a fixed header of groups and hands the body to the builder
 * reached through the export options. Load must run before WriteRoot, because the section writers
 * dereference builder.Target without checking it.
 */
using LanvoDex.Actions;

/// <summary>
/// Adapts one ActionBuilder to the ActionBase4 surface: it exposes no child nodes and reports its
/// form entries either straight from the builder or as one field wrapping it.
/// </summary>
internal class LinkAnnotationWriter : ActionBase4
{
	/// <summary>
	/// Replaced with a new instance by each Load call, so a builder assigned through Builder
	/// beforehand is dropped once Load runs.
	/// </summary>
	private ActionBuilder builder;
	/// <summary>
	/// When true, GetEntries returns the builder's own entries instead of a single FormField
	/// wrapping the builder.
	/// </summary>
	private bool forwardEntries;
	/// <summary>
	/// Shared by every instance in the process; NextId hands out 1, 2, 3 and so on, and nothing
	/// here resets it.
	/// </summary>
	private static int nextId = 1;

	public ActionBuilder Builder
	{
		get { return builder; }
		set { builder = value; }
	}

	public bool ForwardEntries
	{
		get { return forwardEntries; }
		set { forwardEntries = value; }
	}

	/// <summary>
	/// Always an empty array; this node contributes no child nodes of its own.
	/// </summary>
	public ChildNode[] GetChildNodes()
	{
		return new ChildNode[0];
	}

	public FormField[] GetEntries()
	{
		// Forwarding dereferences builder, so it must already be set, either through Builder or by
		// Load.
		if (forwardEntries)
		{
			return builder.GetEntries();
		}

		// Otherwise the builder is wrapped in one FormField whose name, action name and identifier
		// are set from PdfNamedAction.b calls; a new field is built on every call.
		FormField field = new FormField(PdfNamedAction.b("", 6), builder);
		field.SetActionName(PdfNamedAction.b("", 6));
		field.SetIdentifier(PdfNamedAction.b("", 6));
		return new FormField[] { field };
	}

	public void Load(DocumentContext5 context, RenderOptions3 options)
	{
		// The page writer and reference table are each given the options or context, and each
		// other, before any position is read; both later consume content and return the next
		// position.
		PageWriter3 pageWriter = new PageWriter3();
		pageWriter.aeqf(options);
		ReferenceTable references = new ReferenceTable();
		pageWriter.aeqf(context);
		references.aaed(context);
		references.aaed(pageWriter);
		// A fresh builder keeps repeated Load calls from mixing items from earlier runs.
		builder = new ActionBuilder();
		int position = 0;
		// Section keys are read from index 1 onward, so the entry at index 0 is never used as a
		// boundary. A boundary lies three positions before its key: a key of 10 makes sectionEnd
		// 7.
		int keyIndex = 1;
		long sectionKey = (long)context.agwa().GetKeys()[keyIndex];
		long sectionEnd = sectionKey - 3L;

		// Walks until position reaches acod or stands exactly three short of it; each branch below
		// sets position from what the page writer or reference table returns.
		while (position < context.agvx().yli().acod && context.agvx().yli().acod - position != 3)
		{
			// Only an exact match triggers a boundary, so the consumers below must land on
			// sectionEnd rather than step past it.
			if (position == sectionEnd)
			{
				SectionPropertyReader section = new SectionPropertyReader();
				EntryTable table = context.agwa();
				// Properties are looked up one below the key, so key 10 reads the entries for 9; a
				// key of 0 looks up 0 rather than -1.
				EntryCollection entries = table.FindByKey(sectionKey == 0L ? 0L : sectionKey - 1L);
				section.ReadSectionProperties(context, entries);

				ObjectNode lastNode;
				// Section properties go onto the last item added. If nothing has been added yet, a
				// placeholder ObjectNode with fresh paragraph and character formatting is created
				// and filled up to sectionEnd first.
				if (builder.Items.Count > 0)
				{
					lastNode = builder.Items[builder.Items.Count - 1] as ObjectNode;
				}
				else
				{
					lastNode = new ObjectNode();
					lastNode.ini(new ParagraphPropertySet());
					lastNode.inj().SetSection(new CharacterFormatter());
					builder.AddItem(lastNode);
					pageWriter.aeqf(lastNode, position, sectionEnd, false);
				}

				lastNode.inj().SetLayout(section);
				// Moves to the next key and skips the four-position boundary. With key 10,
				// position goes from 7 to 11, and a next key of 20 puts the next sectionEnd at 17.
				sectionKey = (long)context.agwa().GetKeys()[++keyIndex];
				sectionEnd = sectionKey - 3L;
				position += 4;
			}

			// After a boundary, this same iteration goes on to read the item at the advanced
			// position.
			ResourceItem resource = context.agvy().__n5feceb66ffc86f38d952786c(position);
			ReferenceCursor cursor = new ReferenceCursor(resource);
			// aaeg chooses the consumer. When it is set, the reference table builds a
			// StreamObject; otherwise the page writer fills an ObjectNode up to sectionEnd. Both
			// report the position where the next item starts.
			if (cursor.aaeg)
			{
				StreamObject stream = new StreamObject();
				position = references.aaed(stream, position, 1u);
				builder.AddItem(stream);
			}
			else
			{
				ObjectNode node = new ObjectNode();
				builder.AddItem(node);
				position = pageWriter.aeqf(node, position, sectionEnd, false);
			}
		}

		// After the walk, Target holds properties for the key second from the end of GetKeys, read
		// without the minus-one step used inside the loop; every section setting written later
		// comes from it.
		builder.Target = new SectionPropertyReader();
		EntryCollection lastEntries = context.agwa().FindByKey((long)context.agwa().GetKeys()[context.agwa().GetKeys().Count - 2]);
		builder.Target.ReadSectionProperties(context, lastEntries);
	}

	/// <summary>
	/// Emits four sibling elements under writer. The first three share one shape: an id entry,
	/// optional column and line-numbering output, then a body with border, page-number and
	/// vertical-justification output. Each also gets a two-entry child and a three-entry child. The
	/// fourth element refers back to the other three by id.
	/// </summary>
	private void WriteSections(ElementWriter writer, RenderContext2 context, int index)
	{
		// Each id places index between two strings, so with index 1 the number 1 sits in the
		// middle of every id.
		string firstId = string.Concat(PdfNamedAction.b("", 9), index, PdfNamedAction.b("", 9));
		string secondId = string.Concat(PdfNamedAction.b("", 9), index, PdfNamedAction.b("", 9));
		string thirdId = string.Concat(PdfNamedAction.b("", 9), index, PdfNamedAction.b("", 9));
		string fourthId = string.Concat(PdfNamedAction.b("", 9), index, PdfNamedAction.b("", 9));

		ElementWriter first = new ElementWriter(PdfNamedAction.b("", 9));
		writer.akem(ElementWriter.akem(first));
		first.akem(new ActionEntry(PdfNamedAction.b("", 9), firstId));
		// Each optional setting on Target is written only when present, but Target itself is read
		// with no check and must have been set by Load.
		if (builder.Target.ColumnLayout != null)
		{
			builder.Target.ColumnLayout.aogz(first, context);
		}
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(first, context, PdfNamedAction.b("", 9), builder.Target);
		}

		// LineNumbering.aeom is called again for each child element, with that child as the
		// element it writes into.
		ElementWriter firstBody = new ElementWriter(PdfNamedAction.b("", 9));
		first.akem(ElementWriter.akem(firstBody));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(firstBody, context, PdfNamedAction.b("", 9), builder.Target);
		}
		if (builder.Target.PageBorders != null)
		{
			builder.Target.PageBorders.agps(firstBody, context, PdfNamedAction.b("", 9));
		}
		if (builder.Target.PageNumbering != null)
		{
			builder.Target.PageNumbering.aohw(firstBody, context);
		}
		if (builder.Target.VerticalJustification != null)
		{
			builder.Target.VerticalJustification.__n5feceb66ffc86f38d952786c(firstBody, context);
		}

		ElementWriter firstPair = new ElementWriter(PdfNamedAction.b("", 9));
		first.akem(ElementWriter.akem(firstPair));
		firstPair.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		firstPair.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(firstPair, context, PdfNamedAction.b("", 9), builder.Target);
		}

		ElementWriter firstTriple = new ElementWriter(PdfNamedAction.b("", 9));
		first.akem(ElementWriter.akem(firstTriple));
		firstTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		firstTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		firstTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(firstTriple, context, PdfNamedAction.b("", 9), builder.Target);
		}

		// Built in the same shape as the first element, but carrying secondId.
		ElementWriter second = new ElementWriter(PdfNamedAction.b("", 9));
		writer.akem(ElementWriter.akem(second));
		second.akem(new ActionEntry(PdfNamedAction.b("", 9), secondId));
		if (builder.Target.ColumnLayout != null)
		{
			builder.Target.ColumnLayout.aogz(second, context);
		}
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(second, context, PdfNamedAction.b("", 9), builder.Target);
		}

		ElementWriter secondBody = new ElementWriter(PdfNamedAction.b("", 9));
		second.akem(ElementWriter.akem(secondBody));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(secondBody, context, PdfNamedAction.b("", 9), builder.Target);
		}
		if (builder.Target.PageBorders != null)
		{
			builder.Target.PageBorders.agps(secondBody, context, "");
		}
		if (builder.Target.PageNumbering != null)
		{
			builder.Target.PageNumbering.aohw(secondBody, context);
		}
		if (builder.Target.VerticalJustification != null)
		{
			builder.Target.VerticalJustification.__n5feceb66ffc86f38d952786c(secondBody, context);
		}

		ElementWriter secondPair = new ElementWriter(PdfNamedAction.b("", 9));
		second.akem(ElementWriter.akem(secondPair));
		secondPair.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		secondPair.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(secondPair, context, PdfNamedAction.b("", 9), builder.Target);
		}

		ElementWriter secondTriple = new ElementWriter(PdfNamedAction.b("", 9));
		second.akem(ElementWriter.akem(secondTriple));
		secondTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		secondTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		secondTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(secondTriple, context, PdfNamedAction.b("", 9), builder.Target);
		}

		// Third element, again in the same shape, carrying thirdId.
		ElementWriter third = new ElementWriter(PdfNamedAction.b("", 9));
		writer.akem(ElementWriter.akem(third));
		third.akem(new ActionEntry(PdfNamedAction.b("", 9), thirdId));
		if (builder.Target.ColumnLayout != null)
		{
			builder.Target.ColumnLayout.aogz(third, context);
		}
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(third, context, PdfNamedAction.b("", 9), builder.Target);
		}

		ElementWriter thirdBody = new ElementWriter(PdfNamedAction.b("", 9));
		third.akem(ElementWriter.akem(thirdBody));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(thirdBody, context, PdfNamedAction.b("", 9), builder.Target);
		}
		if (builder.Target.PageBorders != null)
		{
			builder.Target.PageBorders.agps(thirdBody, context, "");
		}
		if (builder.Target.PageNumbering != null)
		{
			builder.Target.PageNumbering.aohw(thirdBody, context);
		}
		if (builder.Target.VerticalJustification != null)
		{
			builder.Target.VerticalJustification.__n5feceb66ffc86f38d952786c(thirdBody, context);
		}

		ElementWriter thirdPair = new ElementWriter(PdfNamedAction.b("", 9));
		third.akem(ElementWriter.akem(thirdPair));
		thirdPair.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		thirdPair.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(thirdPair, context, PdfNamedAction.b("", 9), builder.Target);
		}

		ElementWriter thirdTriple = new ElementWriter(PdfNamedAction.b("", 9));
		third.akem(ElementWriter.akem(thirdTriple));
		thirdTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		thirdTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		thirdTriple.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		if (builder.Target.LineNumbering != null)
		{
			builder.Target.LineNumbering.aeom(thirdTriple, context, PdfNamedAction.b("", 9), builder.Target);
		}

		// The fourth element carries no section settings of its own; it only holds its id and the
		// links to the other elements.
		ElementWriter fourth = new ElementWriter(PdfNamedAction.b("", 9));
		writer.akem(ElementWriter.akem(fourth));
		fourth.akem(new ActionEntry(PdfNamedAction.b("", 9), fourthId));
		// The margin link, pointing at firstId, is added only when TopMargin exists and its aohd
		// check passes.
		if (builder.Target.TopMargin != null && builder.Target.TopMargin.aohd())
		{
			ElementWriter marginLink = new ElementWriter(PdfNamedAction.b("", 9));
			marginLink.akem(new ActionEntry(PdfNamedAction.b("", 9), firstId));
			fourth.akem(ElementWriter.akem(marginLink));
		}

		// Two link children follow in every case, one referring to secondId and one to thirdId.
		ElementWriter links = new ElementWriter(PdfNamedAction.b("", 9));
		fourth.akem(ElementWriter.akem(links));
		ElementWriter link = new ElementWriter(PdfNamedAction.b("", 9));
		link.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		link.akem(new ActionEntry(PdfNamedAction.b("", 9), secondId));
		links.akem(ElementWriter.akem(link));
		link = new ElementWriter(PdfNamedAction.b("", 9));
		link.akem(new ActionEntry(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)));
		link.akem(new ActionEntry(PdfNamedAction.b("", 9), thirdId));
		links.akem(ElementWriter.akem(link));
	}

	/// <summary>
	/// Fixes the index at 1, so every id written through WriteRoot embeds 1.
	/// </summary>
	private void WriteSections(ElementWriter writer, RenderContext2 context)
	{
		WriteSections(writer, context, 1);
	}

	/// <summary>
	/// Entry point for the document tree; the index embedded in its string id is always 1.
	/// </summary>
	internal void WriteDocument(ElementWriter writer, RenderContext2 context, ExportOptions options)
	{
		WriteDocument(writer, context, 1, options);
	}

	/// <summary>
	/// Post-increment returns the current value before raising it, so the first call yields 1 and
	/// the next yields 2.
	/// </summary>
	internal static int NextId()
	{
		return nextId++;
	}

	/// <summary>
	/// Writes a root with a string id built from index and a numeric id from NextId. It then writes
	/// six groups, each holding one entry and a three-entry item, and a seventh group nesting a
	/// five-entry settings element. A body element comes last.
	/// </summary>
	private void WriteDocument(ElementWriter writer, RenderContext2 context, int index, ExportOptions options)
	{
		string documentId = string.Concat(PdfNamedAction.b("", 14), index, PdfNamedAction.b("", 14));
		ElementWriter root = new ElementWriter(PdfNamedAction.b("", 14));
		writer.akem(ElementWriter.akem(root));
		root.akem(new ActionEntry(PdfNamedAction.b("", 14), documentId));
		string idName = PdfNamedAction.b("", 14);
		// Every call takes one value from the shared counter, so two documents written in one
		// process get different numeric ids.
		int id = NextId();
		root.akem(new ActionEntry(idName, id.ToString()));
		root.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));

		ElementWriter group = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(group));
		ElementWriter item = new ElementWriter(PdfNamedAction.b("", 14));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		group.akem(ElementWriter.akem(item));

		group = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(group));
		item = new ElementWriter(PdfNamedAction.b("", 14));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		group.akem(ElementWriter.akem(item));

		group = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(group));
		item = new ElementWriter(PdfNamedAction.b("", 14));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		group.akem(ElementWriter.akem(item));

		group = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(group));
		item = new ElementWriter(PdfNamedAction.b("", 14));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		group.akem(ElementWriter.akem(item));

		group = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(group));
		item = new ElementWriter(PdfNamedAction.b("", 14));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		group.akem(ElementWriter.akem(item));

		group = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(group));
		item = new ElementWriter(PdfNamedAction.b("", 14));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		item.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		group.akem(ElementWriter.akem(item));

		group = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(group));
		ElementWriter container = new ElementWriter(PdfNamedAction.b("", 14));
		group.akem(ElementWriter.akem(container));
		ElementWriter settings = new ElementWriter(PdfNamedAction.b("", 14));
		container.akem(ElementWriter.akem(settings));
		settings.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		settings.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		settings.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		settings.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		settings.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));

		ElementWriter body = new ElementWriter(PdfNamedAction.b("", 14));
		body.akem(new ActionEntry(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14)));
		root.akem(ElementWriter.akem(body));
		// The body comes from the builder reached through options.wbt(), not from this instance's
		// field, and starts at level 0.
		WriteBody(body, context, options.wbt().builder, 0, options);
	}

	/// <summary>
	/// All body output is produced by the given builder's BuildTree.
	/// </summary>
	private static void WriteBody(ElementWriter writer, RenderContext2 context, ActionBuilder actions, int level, ExportOptions options)
	{
		actions.BuildTree(writer, context, options);
	}

	/// <summary>
	/// Wraps the four section elements in one new child of writer; call only after Load, which sets
	/// builder.Target.
	/// </summary>
	internal void WriteRoot(ElementWriter writer, RenderContext2 context)
	{
		ElementWriter element = new ElementWriter(PdfNamedAction.b("", 15));
		writer.akem(ElementWriter.akem(element));
		WriteSections(element, context);
	}
}
