/*
 * Lays out a body element page by page and passes the resulting layout items to a layouter.
 * LayoutBody repeatedly asks the layouter for a page rectangle and content area, builds an item
 * for the current element in that area, and either hands it over at once or queues it while the
 * layouter reports a pending state. The queue is flushed or abandoned depending on the layouter's
 * reply. After a document body ends, footnotes fill the remaining area, and some floating text
 * boxes and pictures may be shifted down afterwards. Several properties read state from the
 * PageLayouter that is the target of the Changed handler, so a PageLayouter must subscribe before
 * they are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class PageLayoutItem: LayoutElement {

		public delegate void ItemChangedHandler(object sender, LayoutItem item);

		public event ItemChangedHandler Changed;

		RectangleF pageBounds;
		FontResolver resolver;
		RectangleF contentArea;
		bool isHeaderFooter;
		FrameLayoutContext.EmptyPadding padding;
		float offset;
		RectangleF clipBounds;
		PointF origin;
		int state;


		public RectangleF PageBounds {
			get {
				return this.pageBounds;
			}
			set {
				this.pageBounds = value;
			}
		}


		/// <summary>
		/// Reads through Changed.Target, so a NullReferenceException follows if no handler is
		/// attached or its target is not a PageLayouter; the same holds for IsSelected and
		/// IsVisible.
		/// </summary>
		internal List<int> GetSelectedIndices {
			get {
				return (Changed.Target as PageLayouter).BreakPoints;
			}
		}


		internal bool IsSelected {
			get {
				return (Changed.Target as PageLayouter).IsFirstPass;
			}
		}


		public FontResolver Resolver {
			get {
				return this.resolver;
			}
		}


		internal RectangleF GetContentArea {
			get {
				return this.contentArea;
			}
		}


		internal bool IsVisible {
			get {
				return (Changed.Target as PageLayouter).IsSecondPass;
			}
		}


		internal RectangleF GetClipBounds {
			get {
				return this.clipBounds;
			}
			set {
				this.clipBounds = value;
			}
		}


		internal PointF GetOrigin {
			get {
				return this.origin;
			}
			set {
				this.origin = value;
			}
		}


		internal bool GetIsHeaderFooter {
			get {
				return this.isHeaderFooter;
			}
		}


		/// <summary>
		/// Creates the padding on first read, so the getter returns a non-null value even after the
		/// setter stored null.
		/// </summary>
		internal FrameLayoutContext.EmptyPadding EnsureState {
			get {
				if (padding == null) {
					padding = new FrameLayoutContext.EmptyPadding();
				}
				return this.padding;
			}
			set {
				this.padding = value;
			}
		}


		internal float GetOffset {
			get {
				return this.offset;
			}
			set {
				this.offset = value;
			}
		}


		public int State {
			get {
				return this.state;
			}
			set {
				this.state = value;
			}
		}


		public PageLayoutItem Self {
			get {
				return this;
			}
		}


		public static void Refresh()
		{
			AppServices.ipt().ipu();
		}

		public void LayoutBody(BodyElement body, LayoutBase layouter, FontResolver fontResolver) {
			bool isPending;
			bool startNew;
			BodyElement current;

			// The flag is set before the resolver is configured because it is passed to
			// resolver.ell below.
			this.isHeaderFooter = body is HeaderFooter;
			isPending = false;
			startNew = true;
			current = body;
			List<BodyElement> pendingElements = new List<BodyElement>();
			List<LayoutItem> pendingItems = new List<LayoutItem>();
			this.resolver = fontResolver;
			resolver.ell(this.isHeaderFooter);
			resolver.eli(layouter);
			// The state is passed by ref on every page request, so the layouter carries its
			// position across iterations starting from zero.
			this.state = 0;
			while (true) {
				RectangleF pageRect;
				RectangleF areaRect;
				// The loop ends when the layouter refuses a page or returns an empty content area.
				if (!layouter.__n5feceb66ffc86f38d952786c(out pageRect, out areaRect, ref this.state, ref isPending, startNew))
					break;
				if (areaRect.Equals(RectangleF.Empty))
					break;
				this.contentArea = areaRect;
				PageBounds = pageRect;
				LayoutBase2 builder = LayoutBase2.ows((LayoutItem2)current, this, areaRect.Width);
				LayoutItem item = builder.ows(areaRect);
				// While pending, elements and items are queued in matching order; otherwise any
				// queue is dropped and the item is handed over at once.
				if (isPending) {
					pendingElements.Insert(pendingElements.Count, current);
					pendingItems.Insert(pendingItems.Count, item);
				} else {
					pendingElements.Clear();
					pendingItems.Clear();
					layouter.__n5feceb66ffc86f38d952786c(item);
				}

				// When oww() is false, the loop continues only if the builder is Incomplete and
				// the next node's first child is a Section; otherwise a Document body gets its
				// footnotes in the area left by the builder and layout stops.
				if (!builder.oww()) {
					bool nextIsSection = builder.owi() == LayoutStatus.Incomplete
						&& builder.owh() != null
						&& builder.owh() is LayoutNode
						&& (builder.owh() as LayoutNode).__n5feceb66ffc86f38d952786c(0) is Section;
					if (!nextIsSection) {
						if (current is Document || (current is LayoutNode && (current as LayoutNode).cqd() is Document)) {
							LayoutFootnotes(fontResolver, builder.owk().tlv(), layouter);
						}
						break;
					}
				}

				if (builder.owi() == LayoutStatus.Incomplete && builder.owh() != null) {
					(Changed.Target as PageLayouter).IsLayoutDone = true;
				}
				MoveTrailingFloatingItems(builder);
				LayoutNode next = builder.owh() as LayoutNode;
				bool retry = isPending;
				// The retry flag starts as the pending flag and the layouter may change it.
				bool placed = layouter.__n5feceb66ffc86f38d952786c(next, builder.owi(), item, ref retry);
				// A rejected item is handed to the layouter's other method, and layout restarts
				// from the first queued element; with an empty queue current stays unchanged.
				if (!placed) {
					layouter.__n6b86b273ff34fce19d6b804e(item);
					if (pendingElements.Count > 0)
						current = pendingElements[0];
					pendingElements.Clear();
					pendingItems.Clear();
					continue;
				}
				// The count is captured first because the lists shrink and index 0 is always
				// taken; with three queued items, each is handed over in insertion order and both
				// lists end empty.
				if (retry && isPending) {
					int count = pendingItems.Count;
					for (int i = 0; i < count; i++) {
						layouter.__n5feceb66ffc86f38d952786c(pendingItems[0]);
						pendingElements.RemoveAt(0);
						pendingItems.RemoveAt(0);
					}
				} else if (isPending) {
					layouter.__n6b86b273ff34fce19d6b804e(item);
				}
				current = next;
			}

			if (!resolver.elo())
				return;
			// The offset is a value minus the top margin; for example, 100 minus 72 gives 28, and
			// only a positive result moves anything.
			float topOffset = resolver.ehu().lhs() - resolver.ehu().lhm().Margins.Top;
			if (!(topOffset > 0f))
				return;
			List<DocumentObject> floatingObjects = new List<DocumentObject>();
			if (resolver.ehu().lgt().iue(0) != null) {
				resolver.__n5feceb66ffc86f38d952786c().CollectFloatingObjects(resolver.ehu().lgt().iue(0), topOffset, ref floatingObjects);
			}
			if (floatingObjects.Count <= 0)
				return;
			for (int index = 0; index < resolver.ehu().lhh().Count; index++) {
				FloatingItem floating = resolver.ehu().lhh()[index];
				// Only TextBox or DocPicture objects found in the collected list are moved, and
				// only their Y coordinate changes.
				bool shift = (floating.hii() is TextBox && floatingObjects.Contains(floating.hii() as TextBox))
					|| (floating.hii() is DocPicture && floatingObjects.Contains(floating.hii() as DocPicture));
				if (shift) {
					RectangleF bounds = floating.hif();
					floating.hig(new RectangleF(bounds.X, bounds.Y + topOffset, bounds.Width, bounds.Height));
				}
			}
		}

		/// <summary>
		/// Stacks footnotes below the body in an area that starts 12 units lower and 12 shorter;
		/// for example, Y 500 with height 200 becomes Y 512 with height 188. A footnote that
		/// overflows is stored, then its remainder is laid out once on a newly requested page with
		/// the same 12-unit gap. Each next footnote starts in the area the builder returns.
		/// </summary>
		private void LayoutFootnotes(FontResolver fontResolver, RectangleF area, LayoutBase layouter)
		{
			bool isPending = false;
			int pageState = 0;
			area = new RectangleF(new PointF(area.Location.X, area.Location.Y + 12f), new SizeF(area.Width, area.Height - 12f));
			foreach (Footnote footnote in fontResolver.elg()) {
				BodyElement textBody = footnote.TextBody;
				LayoutBase2 builder = LayoutBase2.ows((LayoutItem2)textBody, this, area.Width);
				LayoutItem item = builder.ows(area);
				if (builder.oww() || (builder.owi() == LayoutStatus.Incomplete && builder.owh() != null)) {
					fontResolver.ehu().lgv().iuc(item);
					RectangleF pageRect;
					layouter.__n5feceb66ffc86f38d952786c(out pageRect, out area, ref pageState, ref isPending, true);
					area.Y += 12f;
					area.Height -= 12f;
					textBody = builder.owh() as BodyElement;
					builder = LayoutBase2.ows((LayoutItem2)textBody, this, area.Width);
					item = builder.ows(area);
				}
				fontResolver.ehu().lgv().iuc(item);
				area = builder.owk().tlv();
			}
		}

		private void MoveTrailingFloatingItems(LayoutBase2 builder)
		{
			if (!builder.oww())
				return;
			// Descends through the chain of LayoutNode children to the deepest node and its leaf
			// entity.
			LayoutItem2 entity = builder.owh();
			LayoutNode node = null;
			while (entity != null && entity is LayoutNode) {
				node = entity as LayoutNode;
				entity = node.cqc();
			}
			if (node == null || !(entity is DocumentObject) || !entity.__n6b86b273ff34fce19d6b804e().__ne7f6c011776e8db7cd330b54())
				return;

			List<LayoutItem2> moved = new List<LayoutItem2>();
			// The index drops by one for each preceding sibling collected; for example, starting
			// at 5 with two siblings it becomes 3.
			int index = node.__nd4735e3a265e16eee03f5971();
			LayoutItem2 first = entity;
			LayoutItem2 previous = (first as DocumentObject).PreviousSibling as LayoutItem2;
			while (previous != null && previous.__n6b86b273ff34fce19d6b804e().__n19581e27de7ced00ff1ce50b()) {
				index--;
				first = previous;
				moved.Add(first);
				previous = (previous as DocumentObject).PreviousSibling as LayoutItem2;
			}
			// Nothing is moved when no preceding sibling passed the check.
			if (index >= node.__nd4735e3a265e16eee03f5971())
				return;
			node.cqc(index);
			node.cqc(first);

			LayoutItem block = null;
			// Follows the last child from the builder's item down to the first Paragraph item
			// whose first child is also a Paragraph.
			LayoutItem candidate = builder.owm();
			while (candidate != null && candidate.itl().Count > 0) {
				if (candidate.itk() is Paragraph && candidate.itl().iue(0).itk() is Paragraph) {
					block = candidate;
					break;
				}
				candidate = candidate.itl().iue(candidate.itl().Count - 1);
			}
			if (block == null)
				return;

			// Scans lines and children from the end and removes each child whose owner, or a
			// ShapeContainer2's TextBox, was collected. It stops once every collected owner is
			// found.
			for (int lineIndex = block.itl().Count - 1; lineIndex >= 0 && moved.Count > 0; lineIndex--) {
				LayoutItem line = block.itl().iue(lineIndex);
				for (int childIndex = line.itl().Count - 1; childIndex >= 0; childIndex--) {
					LayoutItem child = line.itl().iue(childIndex);
					LayoutItem2 owner = child.itk();
					if (owner is ShapeContainer2) {
						owner = (owner as ShapeContainer2).TextBox as LayoutItem2;
					}
					if (moved.Contains(owner)) {
						line.itj().lgx(child);
						line.itj().lgw(child);
						line.itl().iud(child);
						moved.Remove(owner);
					}
					if (moved.Count <= 0)
						break;
				}
			}
		}

		void LayoutElement.__n5feceb66ffc86f38d952786c(LayoutItem A_0)
        {
            // Copying to a local keeps the handler from becoming null between the check and the
            // call.
            ItemChangedHandler eventHandler = this.Changed;
            if (eventHandler != null)
            {
                eventHandler(this, A_0);
            }
        }

}
