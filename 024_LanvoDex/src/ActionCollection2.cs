/*
 * Holds an ordered list of paragraph writers and cell style contexts plus a root node, and exposes
 * them as named entries and as written content. WriteAll adds a child content node under the
 * caller's node and writes the fixed header items into it. It then adds six sub-nodes, each with
 * one item and then filled by WritePages for a page kind, and finally has each list item write
 * itself into that child in list order. WritePages emits matching item headers or footers, then
 * the root's. The root must be set before writing.
 */
using LanvoDex.Actions;
using System.Collections;

class ActionCollection2 : ElementBase {

	/// <summary>
	/// Must be non-null before WritePages or WriteAll, which dereference it without a check.
	/// </summary>
	private ActionNode2 root;

	public ArrayList Items() {
		return items;
	}

	/// <summary>
	/// Replaces the whole list; passing null makes later AddEntry, GetNamedActions and WriteAll
	/// calls throw.
	/// </summary>
	public void Items(ArrayList A_0) {
		items = A_0;
	}

	public ActionNode2 Root() {
		return root;
	}

	public void Root(ActionNode2 A_0) {
		root = A_0;
	}

	/// <summary>
	/// The two AddEntry overloads admit only the two types that GetNamedActions and WriteAll
	/// recognise; any other object put in through Items(ArrayList) is skipped by those loops.
	/// </summary>
	internal void AddEntry(ParagraphWriter2 A_0) {
		items.Add(A_0);
	}

	internal void AddEntry(CellStyleContext A_0) {
		items.Add(A_0);
	}

	public Entry[] GetEntries() {
		return new Entry[0];
	}

	Entry[] ElementBase.GetEntries() {
		return this.GetEntries();
	}

	/// <summary>
	/// Builds one entry per recognised item in list order and appends the root last, so two
	/// paragraph writers and one cell context give four entries; pageIndex stays 0, so every name
	/// is decoded with the same index.
	/// </summary>
	public NamedEntry[] GetNamedActions() {
		ArrayList ag = new ArrayList();
		int pageIndex = 0;
		foreach (object currentShape in items) {
			ParagraphWriter2 cx = currentShape as ParagraphWriter2;
			if (cx != null) {
				ag.Add(new NamedEntry(PdfNamedAction.DecodeString("", pageIndex), (ElementBase)cx));
				continue;
			}
			CellStyleContext bjs = currentShape as CellStyleContext;
			if (bjs != null) {
				ag.Add(new NamedEntry(PdfNamedAction.DecodeString("", pageIndex), (ElementBase)bjs));
			}
		}
		ag.Add(new NamedEntry(PdfNamedAction.DecodeString("", pageIndex), (ElementBase)root));
		return (NamedEntry[])ag.ToArray(typeof(NamedEntry));
	}

	NamedEntry[] ElementBase.GetNamedEntries() {
		return this.GetNamedActions();
	}

	/// <summary>
	/// Adds five fixed key/value items to the given node, in this order.
	/// </summary>
	internal void WriteHeader(ContentNode A_0, WriteContext A_1) {
		int num = 18;
		A_0.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		A_0.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		A_0.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		A_0.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
		A_0.AddItem(new sprḜ(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num)));
	}

	/// <summary>
	/// Header and footer sections are handled independently, and each runs only when A_2 matches
	/// the decoded key and the root has a header (or footer) of page kind A_3.
	/// </summary>
	internal void WritePages(ContentNode A_0, WriteContext A_1, string A_2, PageKind.WTypeValue A_3) {
		int num = 5;
		if (A_2 == PdfNamedAction.DecodeString("", num) && this.root.Header() != null && this.root.Header().PageType() == A_3) {
			// Stays true until some item writes its own header, which decides whether the root
			// header follows.
			bool flag = true;
			foreach (object obj in items) {
				ParagraphWriter2 cx = obj as ParagraphWriter2;
				if (cx == null || cx.Format() == null || cx.Format().HeaderFooter() == null) {
					continue;
				}
				if (cx.Format().HeaderFooter().Header() == null || cx.Format().HeaderFooter().Header().PageType() != A_3) {
					continue;
				}
				// Item headers are written in list order before the root's, so they precede it in
				// A_0.
				cx.Format().HeaderFooter().Header().Write(A_0, A_1);
				flag = false;
			}
			// Root output depends on item output: with no matching item header, the root header is
			// not written even though it matched above.
			if (!flag && this.root.Header().PageType() == A_3) {
				this.root.Header().Write(A_0, A_1);
			}
		}
		if (A_2 == PdfNamedAction.DecodeString("", num) && this.root.Footer() != null && this.root.Footer().PageType() == A_3) {
			bool flag2 = true;
			foreach (object obj2 in items) {
				ParagraphWriter2 cx2 = obj2 as ParagraphWriter2;
				if (cx2 == null || cx2.Format() == null || cx2.Format().HeaderFooter() == null) {
					continue;
				}
				if (cx2.Format().HeaderFooter().Footer() == null || cx2.Format().HeaderFooter().Footer().PageType() != A_3) {
					continue;
				}
				cx2.Format().HeaderFooter().Footer().Write(A_0, A_1);
				flag2 = false;
			}
			// Same rule as for headers: the root footer follows only after at least one item
			// footer was written.
			if (!flag2 && this.root.Footer().PageType() == A_3) {
				this.root.Footer().Write(A_0, A_1);
			}
		}
	}

	/// <summary>
	/// Child is attached to A_0 before it is filled, so everything written afterwards lands inside
	/// it.
	/// </summary>
	internal void WriteAll(ContentNode A_0, WriteContext A_1, RenderOptions A_2) {
		ContentNode bnv = new ContentNode(PdfNamedAction.DecodeString("", 2));
		A_0.AddChild(ContentNode.GetRegistry(bnv));
		this.WriteHeader(bnv, A_1);
		ContentNode bnv2 = new ContentNode(PdfNamedAction.DecodeString("", 2));
		bnv2.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2)));
		bnv.AddChild(ContentNode.GetRegistry(bnv2));
		// Each sub-node receives its fixed item first, so any headers or footers from WritePages
		// follow that item.
		this.WritePages(bnv2, A_1, PdfNamedAction.DecodeString("", 2), PageKind.WTypeValue.First);
		bnv2 = new ContentNode(PdfNamedAction.DecodeString("", 2));
		bnv2.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2)));
		bnv.AddChild(ContentNode.GetRegistry(bnv2));
		this.WritePages(bnv2, A_1, PdfNamedAction.DecodeString("", 2), PageKind.WTypeValue.First);
		bnv2 = new ContentNode(PdfNamedAction.DecodeString("", 2));
		bnv2.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2)));
		bnv.AddChild(ContentNode.GetRegistry(bnv2));
		this.WritePages(bnv2, A_1, PdfNamedAction.DecodeString("", 2), PageKind.WTypeValue.Odd);
		bnv2 = new ContentNode(PdfNamedAction.DecodeString("", 2));
		bnv2.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2)));
		bnv.AddChild(ContentNode.GetRegistry(bnv2));
		this.WritePages(bnv2, A_1, PdfNamedAction.DecodeString("", 2), PageKind.WTypeValue.Odd);
		bnv2 = new ContentNode(PdfNamedAction.DecodeString("", 2));
		bnv2.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2)));
		bnv.AddChild(ContentNode.GetRegistry(bnv2));
		this.WritePages(bnv2, A_1, PdfNamedAction.DecodeString("", 2), PageKind.WTypeValue.Odd);
		bnv2 = new ContentNode(PdfNamedAction.DecodeString("", 2));
		bnv2.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2)));
		bnv.AddChild(ContentNode.GetRegistry(bnv2));
		this.WritePages(bnv2, A_1, PdfNamedAction.DecodeString("", 2), PageKind.WTypeValue.Odd);
		// Items are written after the six page sub-nodes, so their output follows them in bnv;
		// only cell style contexts receive the render options.
		foreach (object obj in this.Items()) {
			ParagraphWriter2 cx = obj as ParagraphWriter2;
			if (cx != null) {
				cx.WriteParagraph(bnv, A_1);
				continue;
			}
			CellStyleContext bjs = obj as CellStyleContext;
			if (bjs != null) {
				bjs.Write(bnv, A_1, A_2);
			}
		}
	}

	/// <summary>
	/// Created with the object, so AddEntry works without first calling the Items setter.
	/// </summary>
	private ArrayList items = new ArrayList();

	public ActionCollection2() {
	}
}
