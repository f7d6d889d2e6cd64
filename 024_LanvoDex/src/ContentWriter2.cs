/*
 * Holds the settings for one content element and writes them into a ContentNode tree. The settings
 * are a style reference, a break, split text, plain text, flags, two blocks, a field instruction,
 * a layout and child elements. WriteContent is the entry point: unless a block or the layout is
 * set, it creates a run node, fills it through WriteRunProperties, then adds break, segment, text,
 * flag and spacing output. It then emits each child into the parent node, wrapped in a positioning
 * node when the child has bounds. Styles are looked up in the sprṮ argument's style table, so all
 * fields must be set before writing. BuildActionEntries flattens the same fields into an entry
 * list.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
internal class ContentWriter2 : ElementBase
{
	/// <summary>
	/// Style reference for the run; its ᜆ() key selects a character style in WriteRunProperties,
	/// and its own ᜀ writer runs after the style-derived items.
	/// </summary>
	private BandStyle destination;

	/// <summary>
	/// Break to emit: WriteContent treats Page and Column specially and adds two child nodes for
	/// any other kind.
	/// </summary>
	private sprẙ lineBreak;

	private TextSplitter segment;

	private string label;

	/// <summary>
	/// Passed to WriteTextCommand by WriteContent only when non-empty.
	/// </summary>
	private string text;

	private string caption;

	/// <summary>
	/// When option1 or option2 is true, WriteContent appends a fixed string to the run's registry
	/// text.
	/// </summary>
	private bool option1 = false;

	private bool option2 = false;

	private bool option3 = false;

	private bool option4 = false;

	private bool option5 = false;

	private bool option6 = false;

	private bool option7 = false;

	/// <summary>
	/// If this, secondaryBlock or layout is non-null, WriteContent writes nothing at all.
	/// </summary>
	private PdfBlock primaryBlock;

	private PdfBlock secondaryBlock;

	/// <summary>
	/// Given the run node and the sprṮ context so it can write its own content inside the run.
	/// </summary>
	private FieldInstruction container;

	private bool option8;

	private bool isHidden;

	/// <summary>
	/// When true, WriteContent adds a spacing node of 705 units, which WriteSpacing turns into 705
	/// / 20 = 35.25.
	/// </summary>
	private bool isEnabled;

	private FieldRunBuilder layout;

	/// <summary>
	/// Every item must be an ElementNode and the list must not be null, because both foreach loops
	/// cast each item and iterate the list directly.
	/// </summary>
	private ArrayList children = new ArrayList();

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	internal ContentWriter2()
	{
	}

	public BandStyle Destination
	{
		get
		{
			return destination;
		}
		set
		{
			destination = value;
		}
	}

	public sprẙ LineBreak
	{
		get
		{
			return lineBreak;
		}
		set
		{
			lineBreak = value;
		}
	}

	public TextSplitter Segment
	{
		get
		{
			return segment;
		}
		set
		{
			segment = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	public FieldInstruction Container
	{
		get
		{
			return container;
		}
		set
		{
			container = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public FieldRunBuilder Layout
	{
		get
		{
			return layout;
		}
		set
		{
			layout = value;
		}
	}

	public ArrayList Children
	{
		get
		{
			return children;
		}
		set
		{
			children = value;
		}
	}

	/// <summary>
	/// Always returns a new empty array, so this element exposes no fragments.
	/// </summary>
	public sprṀ[] GetFragments()
	{
		return new sprṀ[0];
	}

	/// <summary>
	/// Explicit ElementBase member that forwards to GetFragments.
	/// </summary>
	sprṀ[] ElementBase.ᜀ()
	{
		return this.GetFragments();
	}

	/// <summary>
	/// Builds one entry per field in a fixed order, followed by one entry per child. The text field
	/// is not among them, so an element with no children still yields 19 entries.
	/// </summary>
	public spr᷏[] BuildActionEntries()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), destination));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), lineBreak));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), segment));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), label));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), caption));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option1));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option2));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option3));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option4));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option5));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option6));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option7));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), primaryBlock));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), secondaryBlock));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), container));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), option8));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), isHidden));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), isEnabled));
		arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), layout));
		foreach (ElementNode item in children)
		{
			arrayList.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.b("", 10), item));
		}
		// ToArray with the element type produces a typed spr᷏ array, which makes the cast valid.
		return (spr᷏[])arrayList.ToArray(typeof(spr᷏));
	}

	/// <summary>
	/// Writes run formatting items into A_0. The character style comes from the destination's key
	/// and the paragraph style from A_2.Format, both resolved through A_1's style table. A style is
	/// used only when its kind matches (Character for the run, Paragraph for the paragraph);
	/// otherwise it stays null.
	/// </summary>
	internal void WriteRunProperties(ContentNode A_0, sprṮ A_1, ParagraphWriter2 A_2)
	{
		BandStyle runFormat = null;
		if (destination != null && destination.ᜆ() != null)
		{
			// The as-cast leaves runStyle null when the table entry is not a sprៀ, which the next
			// check relies on.
			sprៀ runStyle = A_1.ᜄ()[destination.ᜆ().ᜁ()] as sprៀ;
			if (runStyle != null && runStyle.ᜆ() == sprៀ.WstyleKindValue.Character)
			{
				runFormat = runStyle.ᜇ();
			}
		}
		BandStyle baseFormat = null;
		if (A_2.Format != null && A_2.Format.ᜉ() != null)
		{
			sprៀ paragraphStyle = A_1.ᜄ()[A_2.Format.ᜉ().ᜁ()] as sprៀ;
			if (paragraphStyle != null && paragraphStyle.ᜆ() == sprៀ.WstyleKindValue.Paragraph)
			{
				baseFormat = paragraphStyle.ᜇ();
			}
		}
		A_1.ᜆ();
		// The same rule covers this and the next five toggles. A toggle is written only if the run
		// style defines it and either it is on or the paragraph style does not define it. For
		// example, a toggle that is off in the run style but defined by the paragraph style is
		// skipped, while the same toggle with no paragraph style is written. The ternary picks the
		// value by the toggle's ᜂ() flag.
		if (runFormat != null && runFormat.ᜅ() != null && (runFormat.ᜅ().ᜂ() || baseFormat == null || baseFormat.ᜅ() == null))
		{
			A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), runFormat.ᜅ().ᜂ() ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13)));
		}
		if (runFormat != null && runFormat.lio() != null && (runFormat.lio().ᜂ() || baseFormat == null || baseFormat.lio() == null))
		{
			A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), runFormat.lio().ᜂ() ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13)));
		}
		if (runFormat != null && runFormat.ᜈ() != null && (runFormat.ᜈ().ᜂ() || baseFormat == null || baseFormat.ᜈ() == null))
		{
			A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), runFormat.ᜈ().ᜂ() ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13)));
		}
		if (runFormat != null && runFormat.ᜑ() != null && (runFormat.ᜑ().ᜂ() || baseFormat == null || baseFormat.ᜑ() == null))
		{
			A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), runFormat.ᜑ().ᜂ() ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13)));
		}
		if (runFormat != null && runFormat.ᜄ() != null && (runFormat.ᜄ().ᜂ() || baseFormat == null || baseFormat.ᜄ() == null))
		{
			A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), runFormat.ᜄ().ᜂ() ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13)));
		}
		if (runFormat != null && runFormat.lip() != null && (runFormat.lip().ᜂ() || baseFormat == null || baseFormat.lip() == null))
		{
			A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), runFormat.lip().ᜂ() ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13)));
		}
		// The items below do not depend on the paragraph style; each is written whenever the run
		// style defines it.
		if (runFormat != null)
		{
			if (runFormat.ᜉ() != null)
			{
				runFormat.ᜉ().ᜀ(A_0, A_1);
			}
			if (runFormat.liq() != null)
			{
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13) + runFormat.liq().ᜂ()));
			}
			if (runFormat.ᜏ() != null)
			{
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), FormatUtil.ᜁ(runFormat.ᜏ().ᜃ())));
			}
			if (runFormat.ᜌ() != null)
			{
				// Writes half the stored value.
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), (runFormat.ᜌ().ᜂ() / 2).ToString()));
			}
			if (runFormat.ᜍ() != null)
			{
				// The float cast keeps fractions when halving, e.g. a stored 25 becomes 12.5.
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), FormatUtil.ᜁ((float)runFormat.ᜍ().ᜂ() / 2f)));
			}
			// NullValue writes nothing; None selects the first string and every other underline
			// kind the second.
			if (runFormat.ᜎ() != null && runFormat.ᜎ().ᜁ() != sprụ.WunderlineValues.NullValue)
			{
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), (runFormat.ᜎ().ᜁ() == sprụ.WunderlineValues.None) ? LanvoDex.Actions.PdfNamedAction.b("", 13) : LanvoDex.Actions.PdfNamedAction.b("", 13)));
			}
			if (runFormat.ᜊ() != null)
			{
				runFormat.ᜊ().ᜀ(A_0);
			}
			if (runFormat.ᜋ() != null)
			{
				runFormat.ᜋ().ᜀ(A_0);
			}
			if (runFormat.ᜇ() != null)
			{
				runFormat.ᜇ().ᜀ(A_0);
			}
			if (runFormat.ᜂ() != null)
			{
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), runFormat.ᜂ().ᜅ()));
			}
			if (runFormat.ᜁ() != null)
			{
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 13), A_1.ᜂ().ᜀ(runFormat.ᜁ().ᜁ())));
			}
		}
		// Runs last so the destination's own items follow the style-derived ones in A_0.
		if (destination != null)
		{
			destination.ᜀ(A_0, A_1);
		}
	}

	/// <summary>
	/// Leading spaces are trimmed, then the prefixes are tested in order and the first match wins.
	/// The first three add child nodes to A_0, the fourth writes nothing, and any other text is
	/// appended to A_0's registry text.
	/// </summary>
	internal void WriteTextCommand(ContentNode A_0, string A_1)
	{
		A_1 = A_1.TrimStart(' ');
		if (A_1.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2)))
		{
			A_0.AddChild(ContentNode.GetRegistry(new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 2))));
			return;
		}
		if (A_1.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2)))
		{
			ContentNode pageNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 2));
			// This node carries the current PageCounter value as an item.
			pageNode.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 2), PageCounter.ᜀ().ToString()));
			A_0.AddChild(ContentNode.GetRegistry(pageNode));
			return;
		}
		if (A_1.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2)))
		{
			ContentNode bnv = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 2));
			A_0.AddChild(ContentNode.GetRegistry(bnv));
			sprḜ sprḜ = new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 2));
			bnv.AddItem(sprḜ);
			// Drops the first three characters, the length this branch assumes its prefix has.
			string text = A_1.Substring(3);
			// The item value stops at the first terminator string, or takes the rest of the text
			// when there is none.
			int num4 = text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (num4 != -1)
			{
				sprḜ.ᜃ(text.Substring(0, num4));
				return;
			}
			sprḜ.ᜃ(text);
			return;
		}
		if (!A_1.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 2)))
		{
			NamedActionDescriptor bsu = ContentNode.GetRegistry(A_0);
			bsu.ᜄ(bsu.ᜅ() + A_1);
		}
	}

	/// <summary>
	/// Adds a spacing node to A_0 whose size is A_2 / 20, e.g. 705 gives 35.25. A_1 is compared by
	/// string equality to choose the suffix appended to the node's registry text, and any unmatched
	/// value takes the last branch.
	/// </summary>
	internal void WriteSpacing(ContentNode A_0, string A_1, int A_2)
	{
		ContentNode bnv = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 14));
		A_0.AddChild(ContentNode.GetRegistry(bnv));
		bnv.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 14), LanvoDex.Actions.PdfNamedAction.b("", 14)));
		bnv.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 14), FormatUtil.ᜁ((float)A_2 / 20f)));
		NamedActionDescriptor bsu = ContentNode.GetRegistry(bnv);
		if (A_1 == LanvoDex.Actions.PdfNamedAction.b("", 14))
		{
			bsu.ᜄ(bsu.ᜅ() + LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		else if (A_1 == LanvoDex.Actions.PdfNamedAction.b("", 14))
		{
			bsu.ᜄ(bsu.ᜅ() + LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		else if (A_1 == LanvoDex.Actions.PdfNamedAction.b("", 14))
		{
			bsu.ᜄ(bsu.ᜅ() + LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		else
		{
			bsu.ᜄ(bsu.ᜅ() + LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
	}

	internal void WriteContent(ContentNode A_0, sprṮ A_1, ParagraphWriter2 A_2)
	{
		if (primaryBlock != null || secondaryBlock != null || layout != null)
		{
			return;
		}
		// The run node is attached before it is filled, so the later child order reflects the
		// write order below.
		ContentNode runNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 5));
		A_0.AddChild(ContentNode.GetRegistry(runNode));
		WriteRunProperties(runNode, A_1, A_2);
		if (lineBreak != null)
		{
			// Page and Column breaks are written as items on the parent A_0, not on the run node.
			sprẙ.WbrType wrapType = lineBreak.GetWrapType();
			if (wrapType == sprẙ.WbrType.Page)
			{
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
			}
			else if (wrapType == sprẙ.WbrType.Column)
			{
				A_0.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
			}
			else
			{
				runNode.AddChild(ContentNode.GetRegistry(new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 5))));
				runNode.AddChild(ContentNode.GetRegistry(new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 5))));
			}
		}
		// Adds a segment child, then appends the segment's Text to the run's registry text.
		if (segment != null)
		{
			ContentNode segmentNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 5));
			runNode.AddChild(ContentNode.GetRegistry(segmentNode));
			segmentNode.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
			NamedActionDescriptor bsu = ContentNode.GetRegistry(runNode);
			bsu.ᜄ(bsu.ᜅ() + segment.Text);
		}
		if (text != null && text.Length > 0)
		{
			ContentNode textNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 5));
			runNode.AddChild(ContentNode.GetRegistry(textNode));
			textNode.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
			// The text child is added before WriteTextCommand, so the command output follows it
			// under the run.
			WriteTextCommand(runNode, text);
		}
		if (option1)
		{
			NamedActionDescriptor bsu2 = ContentNode.GetRegistry(runNode);
			bsu2.ᜄ(bsu2.ᜅ() + LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		if (option2)
		{
			NamedActionDescriptor bsu3 = ContentNode.GetRegistry(runNode);
			bsu3.ᜄ(bsu3.ᜅ() + LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		if (container != null)
		{
			container.ᜀ(runNode, A_1);
		}
		if (isEnabled)
		{
			WriteSpacing(runNode, LanvoDex.Actions.PdfNamedAction.b("", 5), 705);
		}
		// Vertical offset for positioned children. It is taken from the first parent item with the
		// matching name, stripped of a substring, parsed with FormatUtil.taq and halved. It stays
		// 0 when no item matches, and non-numeric text makes float.Parse throw.
		float num = 0f;
		sprṀ[] array = A_0.GetItems();
		for (int num2 = 0; num2 < array.Length; num2++)
		{
			sprṀ sprṀ = array[num2];
			if (sprṀ.ᜂ() == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				num = float.Parse(sprṀ.ᜃ().Replace(LanvoDex.Actions.PdfNamedAction.b("", 5), ""), FormatUtil.taq) / 2f;
				break;
			}
		}
		// Children are emitted into the parent node A_0, not into the run.
		foreach (ElementNode item in children)
		{
			ContentNode target = A_0;
			RectangleF bounds = item.Bounds;
			// A child whose bounds have no area is emitted directly into A_0. Otherwise X and Y
			// are divided by 20 and the offset is added to Y. For example, bounds at (1440, 400)
			// with an offset of 6 give 72 and 26, and the child is emitted into an inner node of
			// the positioning node.
			if (!bounds.IsEmpty)
			{
				ContentNode positionNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 5));
				positionNode.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 5), FormatUtil.ᜁ(item.Bounds.X / 20f)));
				positionNode.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 5), FormatUtil.ᜁ(item.Bounds.Y / 20f + num)));
				positionNode.AddItem(new sprḜ(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
				A_0.AddChild(ContentNode.GetRegistry(positionNode));
				ContentNode innerNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 5));
				positionNode.AddChild(ContentNode.GetRegistry(innerNode));
				target = innerNode;
			}
			item.Emit(target, A_1);
		}
	}
}
