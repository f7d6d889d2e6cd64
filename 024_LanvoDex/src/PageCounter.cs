/*
 * Collects a document's content into an ActionCollection2, then writes that collection out as
 * trees of ContentNode entries made of name/value pairs. WriteContent walks the document by
 * position. It adds one ParagraphWriter2 for each entry outside a table and one CellStyleContext
 * for each entry inside one, and at each section break it attaches a new ActionNode2 to a
 * paragraph's format; a last ActionNode2 becomes the collection's root. WriteTrailer and
 * WriteStream read that root and collection, so WriteContent or the PageNode setter must run
 * before them. NextId hands out ids from one counter shared by every instance.
 */
using LanvoDex.Actions;

internal class PageCounter : ElementBase
{
	/// <summary>
	/// Filled by WriteContent and read by BuildAnnotations, WriteGroups and WriteStreamNode; each
	/// WriteContent call replaces it with a fresh collection.
	/// </summary>
	private ActionCollection2 pages;
	/// <summary>
	/// When true, BuildAnnotations returns the collection's own named actions instead of building a
	/// new annotation.
	/// </summary>
	private bool linked;

	/// <summary>
	/// Shared by every PageCounter; the static constructor sets it to 1 and only NextId changes it
	/// afterwards.
	/// </summary>
	private static int idCounter;

	/// <summary>
	/// Getter half of a get/set pair; the overload that takes a value replaces the collection that
	/// the write methods read.
	/// </summary>
	public ActionCollection2 PageNode()
	{
		return this.pages;
	}

	/// <summary>
	/// Setting the collection here lets the write methods run without WriteContent, but a later
	/// WriteContent call discards it.
	/// </summary>
	public void PageNode(ActionCollection2 value)
	{
		this.pages = value;
	}

	/// <summary>
	/// The flag read and written by the two IsLinked overloads only picks the branch taken in
	/// BuildAnnotations.
	/// </summary>
	public bool IsLinked()
	{
		return this.linked;
	}

	public void IsLinked(bool value)
	{
		this.linked = value;
	}

	/// <summary>
	/// Always returns a new zero-length array, so callers get no items rather than null.
	/// </summary>
	public sprṀ[] GetEmptyItems()
	{
		return new sprṀ[0];
	}

	/// <summary>
	/// Explicit ElementBase member that forwards to GetEmptyItems.
	/// </summary>
	sprṀ[] ElementBase.ᜀ()
	{
		return this.GetEmptyItems();
	}

	/// <summary>
	/// The linked branch dereferences pages, so the collection must already be set by WriteContent
	/// or the PageNode setter.
	/// </summary>
	public spr᷏[] BuildAnnotations()
	{
		// The same num is passed to every DecodeString call in this method.
		int num = 11;
		if (this.linked)
		{
			return this.pages.GetNamedActions();
		}
		// In the unlinked case a single annotation wraps the whole collection, takes three decoded
		// strings, and is returned as a one-element array.
		spr᷏ annotation = new spr᷏(PdfNamedAction.DecodeString("", num), this.pages);
		annotation.ᜃ(PdfNamedAction.DecodeString("", num));
		annotation.ᜀ(PdfNamedAction.DecodeString("", num));
		return new spr᷏[1]
		{
			annotation
		};
	}

	/// <summary>
	/// Explicit ElementBase member that forwards to BuildAnnotations.
	/// </summary>
	spr᷏[] ElementBase.ᜁ()
	{
		return this.BuildAnnotations();
	}

	/// <summary>
	/// The position starts at 0 and advances only by what the exporter or the reader returns, or by
	/// the fixed step after a section break.
	/// </summary>
	public void WriteContent(WordDocument document, ApplyContext context)
	{
		ActionNode2 root = null;
		ParagraphWriter2 paragraph = null;
		PieceTableReader.TableState state = default(PieceTableReader.TableState);

		// The exporter receives the context and the document before the reader takes it as its
		// data stream, so both work on the same document.
		FieldTextExporter exporter = new FieldTextExporter();
		exporter.ᜀ(context);
		PieceTableReader reader = new PieceTableReader();
		exporter.ᜀ(document);
		reader.Document = document;
		reader.DataStream = exporter;

		// Any collection set earlier through PageNode is dropped here.
		this.pages = new ActionCollection2();
		int position = 0;

		// Section ends are read from index 1 onward, and each break point sits 3 before its end:
		// an end of 120 gives a break at 117.
		int sectionIndex = 1;
		long sectionEnd = document.ᜈ().ᜃ()[sectionIndex];
		long sectionBreak = sectionEnd - 3;
		// The loop runs while position is below the length and the remainder is not exactly 3.
		// With a length of 200, landing on 197 ends it, while stepping past 197 keeps it going
		// until 200.
		while (position < document.ᜀ().ᜈ().ᜑ && document.ᜀ().ᜈ().ᜑ - position != 3)
		{
			// This branch is entered only when position equals sectionBreak exactly, so it relies
			// on the readers returning that exact position.
			if (position == sectionBreak)
			{
				root = new ActionNode2();
				PdfPageContent content = document.ᜈ();
				// The node is read from the item just before the section end, or from item 0 when
				// the end is 0; an end of 120 reads item 119.
				long itemIndex = sectionEnd == 0 ? 0L : sectionEnd - 1;
				sprΆ startxref = content.ᜀ(itemIndex);
				root.ᜀ(document, startxref);
				// The ActionNode2 goes on the last entry added. If there is none yet, a paragraph
				// with a new FontProperties and BandStyle is created and filled up to the break,
				// and its returned position is not used.
				if (this.pages.Items().Count > 0)
				{
					paragraph = this.pages.Items()[this.pages.Items().Count - 1] as ParagraphWriter2;
				}
				else
				{
					paragraph = new ParagraphWriter2();
					paragraph.ᜀ(new FontProperties());
					paragraph.Format.ᜀ(new BandStyle());
					this.pages.AddEntry(paragraph);
					exporter.FindFieldEnd(paragraph, position, sectionBreak, false);
				}
				paragraph.Format.ᜀ(root);
				// Moves on to the next section end, then steps position 4 past the break, for
				// example from 117 to 121.
				sectionEnd = document.ᜈ().ᜃ()[++sectionIndex];
				sectionBreak = sectionEnd - 3;
				position += 4;
			}
			// TableState classifies each entry at the current position: entries outside a table
			// become paragraphs and the rest become cells.
			ItemList2 entry = document.ᜃ().ᜀ((long)position);

			state = new PieceTableReader.TableState(entry);
			if (!state.InTable)
			{
				ParagraphWriter2 writer = new ParagraphWriter2();

				this.pages.AddEntry(writer);
				// FindFieldEnd fills the writer, bounded by sectionBreak, and returns the position
				// the loop continues from.
				position = exporter.FindFieldEnd(writer, position, sectionBreak, false);
				continue;
			}
			CellStyleContext cell = new CellStyleContext();

			// AppendPropertyRuns returns the next position, and the cell is added to the
			// collection only after that call.
			position = reader.AppendPropertyRuns(cell, position, 1u);

			this.pages.AddEntry(cell);
		}
		// The root is read from the item at the second-to-last section end, so the document needs
		// at least two section ends.
		this.pages.Root(new ActionNode2());
		sprΆ startxref2 = document.ᜈ().ᜀ(document.ᜈ().ᜃ()[document.ᜈ().ᜃ().Count - 2]);

		this.pages.Root().ᜀ(document, startxref2);
	}

	/// <summary>
	/// Adds four groups under parent, taken from the collection's root. Each of the first three
	/// gets a name pair, then body, style and tail children. Each root part is written only when
	/// its getter returns non-null. The fourth group refers to text2 and text3, and also to text
	/// when ᜄ() is non-null and ᜂ() is true.
	/// </summary>
	private void WriteGroups(ContentNode parent, sprṮ styles, int index)
	{
		int num = 4;
		// Each of the four names places index between two decoded parts; WriteGroups(parent,
		// styles) always passes 1.
		string text = PdfNamedAction.DecodeString("", num) + index + PdfNamedAction.DecodeString("", num);
		string text2 = PdfNamedAction.DecodeString("", num) + index + PdfNamedAction.DecodeString("", num);
		string text3 = PdfNamedAction.DecodeString("", num) + index + PdfNamedAction.DecodeString("", num);
		string text4 = PdfNamedAction.DecodeString("", num) + index + PdfNamedAction.DecodeString("", num);

		ContentNode first = new ContentNode(PdfNamedAction.DecodeString("", num));
		parent.AddChild(ContentNode.GetRegistry(first));
		first.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text));
		// Root() is read again for every check, so pages and its root must already exist when this
		// runs.
		if (this.pages.Root().ᜉ() != null)
		{
			this.pages.Root().ᜉ().ᜀ(first, styles);
		}
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(first, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		// The body child takes up to four root parts in a fixed order, and the second and third
		// groups keep the same order.
		ContentNode firstBody = new ContentNode(PdfNamedAction.DecodeString("", num));
		first.AddChild(ContentNode.GetRegistry(firstBody));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(firstBody, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}
		if (this.pages.Root().ᜇ() != null)
		{
			this.pages.Root().ᜇ().ᜀ(firstBody, styles, PdfNamedAction.DecodeString("", num));
		}
		if (this.pages.Root().ᜈ() != null)
		{
			this.pages.Root().ᜈ().ᜀ(firstBody, styles);
		}
		if (this.pages.Root().ᜀ() != null)
		{
			this.pages.Root().ᜀ().ᜀ(firstBody, styles);
		}

		ContentNode firstStyle = new ContentNode(PdfNamedAction.DecodeString("", num));
		first.AddChild(ContentNode.GetRegistry(firstStyle));
		firstStyle.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		firstStyle.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(firstStyle, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		ContentNode firstTail = new ContentNode(PdfNamedAction.DecodeString("", num));
		first.AddChild(ContentNode.GetRegistry(firstTail));
		firstTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		firstTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		firstTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(firstTail, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		// The second group repeats the first group's layout under its own name, text2.
		ContentNode second = new ContentNode(PdfNamedAction.DecodeString("", num));
		parent.AddChild(ContentNode.GetRegistry(second));
		second.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text2));
		if (this.pages.Root().ᜉ() != null)
		{
			this.pages.Root().ᜉ().ᜀ(second, styles);
		}
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(second, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		ContentNode secondBody = new ContentNode(PdfNamedAction.DecodeString("", num));
		second.AddChild(ContentNode.GetRegistry(secondBody));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(secondBody, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}
		if (this.pages.Root().ᜇ() != null)
		{
			this.pages.Root().ᜇ().ᜀ(secondBody, styles, "");
		}
		if (this.pages.Root().ᜈ() != null)
		{
			this.pages.Root().ᜈ().ᜀ(secondBody, styles);
		}
		if (this.pages.Root().ᜀ() != null)
		{
			this.pages.Root().ᜀ().ᜀ(secondBody, styles);
		}

		ContentNode secondStyle = new ContentNode(PdfNamedAction.DecodeString("", num));
		second.AddChild(ContentNode.GetRegistry(secondStyle));
		secondStyle.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		secondStyle.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(secondStyle, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		ContentNode secondTail = new ContentNode(PdfNamedAction.DecodeString("", num));
		second.AddChild(ContentNode.GetRegistry(secondTail));
		secondTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		secondTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		secondTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(secondTail, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		// The third group repeats the same layout again under text3.
		ContentNode third = new ContentNode(PdfNamedAction.DecodeString("", num));
		parent.AddChild(ContentNode.GetRegistry(third));
		third.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text3));
		if (this.pages.Root().ᜉ() != null)
		{
			this.pages.Root().ᜉ().ᜀ(third, styles);
		}
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(third, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		ContentNode thirdBody = new ContentNode(PdfNamedAction.DecodeString("", num));
		third.AddChild(ContentNode.GetRegistry(thirdBody));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(thirdBody, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}
		if (this.pages.Root().ᜇ() != null)
		{
			this.pages.Root().ᜇ().ᜀ(thirdBody, styles, "");
		}
		if (this.pages.Root().ᜈ() != null)
		{
			this.pages.Root().ᜈ().ᜀ(thirdBody, styles);
		}
		if (this.pages.Root().ᜀ() != null)
		{
			this.pages.Root().ᜀ().ᜀ(thirdBody, styles);
		}

		ContentNode thirdStyle = new ContentNode(PdfNamedAction.DecodeString("", num));
		third.AddChild(ContentNode.GetRegistry(thirdStyle));
		thirdStyle.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		thirdStyle.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(thirdStyle, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		ContentNode thirdTail = new ContentNode(PdfNamedAction.DecodeString("", num));
		third.AddChild(ContentNode.GetRegistry(thirdTail));
		thirdTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		thirdTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		thirdTail.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		if (this.pages.Root().ᜅ() != null)
		{
			this.pages.Root().ᜅ().ᜀ(thirdTail, styles, PdfNamedAction.DecodeString("", num), this.pages.Root());
		}

		// The fourth group is built from the other groups' names rather than from root parts.
		ContentNode fourth = new ContentNode(PdfNamedAction.DecodeString("", num));
		parent.AddChild(ContentNode.GetRegistry(fourth));
		fourth.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text4));
		// Both checks are needed: ᜄ() can be null, and even when it is present the entry pointing
		// at text is added only if ᜂ() returns true.
		if (this.pages.Root().ᜄ() != null && this.pages.Root().ᜄ().ᜂ())
		{
			ContentNode link = new ContentNode(PdfNamedAction.DecodeString("", num));
			link.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text));
			fourth.AddChild(ContentNode.GetRegistry(link));
		}

		// One list child holds two entries, for text2 and then text3.
		ContentNode list = new ContentNode(PdfNamedAction.DecodeString("", num));
		fourth.AddChild(ContentNode.GetRegistry(list));
		ContentNode listEntry = new ContentNode(PdfNamedAction.DecodeString("", num));
		listEntry.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		listEntry.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text2));
		list.AddChild(ContentNode.GetRegistry(listEntry));
		listEntry = new ContentNode(PdfNamedAction.DecodeString("", num));
		listEntry.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		listEntry.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text3));
		list.AddChild(ContentNode.GetRegistry(listEntry));
	}

	/// <summary>
	/// Fixes the index at 1, so every name built in WriteGroups contains 1.
	/// </summary>
	private void WriteGroups(ContentNode parent, sprṮ styles)
	{
		this.WriteGroups(parent, styles, 1);
	}

	/// <summary>
	/// Writes one stream node with index 1, and owner supplies the collection whose entries close
	/// that node.
	/// </summary>
	internal void WriteStream(ContentNode parent, sprṮ styles, spr⃭ owner)
	{
		this.WriteStreamNode(parent, styles, 1, owner);
	}

	/// <summary>
	/// Post-increment: the first call returns 1, the next returns 2, and so on, from one counter
	/// shared by all instances.
	/// </summary>
	internal static int NextId()
	{
		return PageCounter.idCounter++;
	}

	/// <summary>
	/// Builds a stream node holding a name, a fresh id and one plain pair. Under it come six
	/// sections, each with one three-pair item, then a seventh section with a nested five-pair
	/// item, and last an entries node filled from the collection reached through owner.
	/// </summary>
	private void WriteStreamNode(ContentNode parent, sprṮ styles, int index, spr⃭ owner)
	{
		int num = 2;
		string text = PdfNamedAction.DecodeString("", num) + index + PdfNamedAction.DecodeString("", num);
		ContentNode stream = new ContentNode(PdfNamedAction.DecodeString("", num));
		parent.AddChild(ContentNode.GetRegistry(stream));
		stream.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), text));
		// target refers to stream itself, so the id pair lands on the stream node; each call draws
		// a new id from NextId.
		ContentNode target = stream;
		string key = PdfNamedAction.DecodeString("", num);
		int id = NextId();
		target.AddItem(new sprḜ(key, id.ToString()));
		stream.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		ContentNode section = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		stream.AddChild(ContentNode.GetRegistry(section));
		ContentNode sectionItem = new ContentNode(PdfNamedAction.DecodeString("", num));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		section.AddChild(ContentNode.GetRegistry(sectionItem));
		section = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		stream.AddChild(ContentNode.GetRegistry(section));
		sectionItem = new ContentNode(PdfNamedAction.DecodeString("", num));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		section.AddChild(ContentNode.GetRegistry(sectionItem));
		section = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		stream.AddChild(ContentNode.GetRegistry(section));
		sectionItem = new ContentNode(PdfNamedAction.DecodeString("", num));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		section.AddChild(ContentNode.GetRegistry(sectionItem));
		section = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		stream.AddChild(ContentNode.GetRegistry(section));
		sectionItem = new ContentNode(PdfNamedAction.DecodeString("", num));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		section.AddChild(ContentNode.GetRegistry(sectionItem));
		section = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		stream.AddChild(ContentNode.GetRegistry(section));
		sectionItem = new ContentNode(PdfNamedAction.DecodeString("", num));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		section.AddChild(ContentNode.GetRegistry(sectionItem));
		section = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		stream.AddChild(ContentNode.GetRegistry(section));
		sectionItem = new ContentNode(PdfNamedAction.DecodeString("", num));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		sectionItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		section.AddChild(ContentNode.GetRegistry(sectionItem));
		// The seventh section nests two levels deep instead of holding one flat item.
		section = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		stream.AddChild(ContentNode.GetRegistry(section));
		ContentNode nested = new ContentNode(PdfNamedAction.DecodeString("", num));
		section.AddChild(ContentNode.GetRegistry(nested));
		ContentNode nestedItem = new ContentNode(PdfNamedAction.DecodeString("", num));
		nested.AddChild(ContentNode.GetRegistry(nestedItem));

		nestedItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));

		nestedItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));

		nestedItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));

		nestedItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));

		nestedItem.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		ContentNode entries = new ContentNode(PdfNamedAction.DecodeString("", num));

		entries.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));

		stream.AddChild(ContentNode.GetRegistry(entries));

		// The entries come from the collection reached through owner.ᜅ(), not from this instance's
		// own pages, and are written starting at depth 0.
		PageCounter.WriteEntries(entries, styles, owner.ᜅ().pages, 0, owner);
	}

	/// <summary>
	/// Hands the whole collection to WriteAll with the given node, styles and owner.
	/// </summary>
	private static void WriteEntries(ContentNode node, sprṮ styles, ActionCollection2 collection, int depth, spr⃭ owner)
	{
		collection.WriteAll(node, styles, owner);
	}

	/// <summary>
	/// The groups from WriteGroups become children of one new trailer node under parent, not of
	/// parent directly.
	/// </summary>
	internal void WriteTrailer(ContentNode parent, sprṮ styles)
	{
		int num = 4;
		ContentNode trailer = new ContentNode(PdfNamedAction.DecodeString("", num));
		parent.AddChild(ContentNode.GetRegistry(trailer));
		this.WriteGroups(trailer, styles);
	}

	/// <summary>
	/// Sets the shared counter to 1 before any NextId call, so ids start at 1.
	/// </summary>
	static PageCounter()
	{
		PageCounter.idCounter = 1;
	}
}
