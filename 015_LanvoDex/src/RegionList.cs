/*
 * Sorts items into regions by hit-testing, merges regions whose bounds meet, and collects the
 * page's ShapePath children. The constructor wraps the page in a RectangleSplitter cursor and
 * builds the child list. AddAll and AddItem then route each item into a matching or new region,
 * and RemoveOverlaps folds overlapping regions together.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RegionList {
	private NodeCursor3 lce;
	private NodeValue lcf;
	private ArrayList lcg;
	private readonly ArrayList lcd = new ArrayList();

	internal RegionList(sprṖ page) {
		this.lce = new NodeCursor3(new RectangleSplitter(page));
		((ICursor2) this.lce).ᜂ(-1);
		this.BuildChildren(page);
	}

	internal NodeCursor3 Cursor {
		get {
			return this.lce;
		}
	}

	internal NodeValue CachedNode {
		get {
			// The node is fetched from the cursor once, and later reads return the same object.
			if (this.lcf == null) {
				if (!RectangleSplitter.ᜂ((RectangleSplitter) this.Cursor, (RectangleSplitter) null)) {
					throw new InvalidOperationException("");
				}
				this.lcf = this.Cursor.ᜂ();
			}
			return this.lcf;
		}
	}

	internal int Count {
		get {
			return this.lcd.Count;
		}
	}

	internal sprḕ this[int index] {
		get {
			return (sprḕ) this.lcd[index];
		}
	}

	internal ArrayList Children {
		get {
			return this.lcg;
		}
	}

	internal void AddAll(ItemList2 items) {
		for (int i = 0; i < items.ᜁ(); i++) {
			this.AddItem(items.ᜀ(i));
		}
	}

	internal void AddItem(sprẙ item) {
		int index = this.FindRegion(item);
		if (index != -1) {
			this[index].Arrange(item);
			return;
		}
		sprḕ region = new sprḕ();
		region.Arrange(item);
		this.AddRegion(region);
	}

	internal void RemoveOverlaps() {
		bool[] removed = new bool[this.Count];
		bool merged;
		do {
			merged = false;
			// Each unremoved region i takes in every earlier unremoved region j it meets through
			// CopyFrom, and j is flagged removed; passes repeat until one merges nothing.
			for (int i = this.Count - 1; i >= 0; i--) {
				if (removed[i]) {
					continue;
				}
				for (int j = i - 1; j >= 0; j--) {
					if (removed[j]) {
						continue;
					}
					RectangleF overlap = RectangleF.Intersect(this[i].Bounds, this[j].Bounds);
					// Rectangles that only share an edge still count: (0,0,10,10) and (10,0,5,10)
					// intersect to width 0, height 10, so they merge.
					if (overlap.Width != 0f || overlap.Height != 0f) {
						this[i].CopyFrom(this[j]);
						removed[j] = true;
						merged = true;
					}
				}
			}
		} while (merged);
		// Removing from the end keeps the flags aligned with the indices not yet visited.
		for (int i = this.Count - 1; i >= 0; i--) {
			if (removed[i]) {
				this.lcd.RemoveAt(i);
			}
		}
	}

	internal void RefreshAll() {
		for (int i = 0; i < this.Count; i++) {
			this[i].Disconnect();
		}
	}

	internal void ResolveAll() {
		for (int i = 0; i < this.Count; i++) {
			this[i].Connect();
		}
	}

	private int FindRegion(sprẙ item) {
		int result = -1;
		for (int i = 0; i < this.Count; i++) {
			// The first region that hit-tests the item wins, and any later match is ignored.
			if (this[i].HitTest(item)) {
				result = i;
				break;
			}
		}
		return result;
	}

	private void AddRegion(sprḕ region) {
		this.lcd.Add(region);
	}

	private void BuildChildren(sprṖ page) {
		this.lcg = new ArrayList();
		sprᮤ container = page;
		// When the first child is a ContentStream, its children are scanned instead of the page's
		// own.
		if (container.ᜋ() > 0 && container.ᜀ(0) is ContentStream) {
			container = container.ᜀ(0) as sprᮤ;
		}
		for (int i = 0; i < container.ᜋ(); i++) {
			ShapePath path = container.ᜀ(i) as ShapePath;
			if (path != null) {
				this.lcg.Add(path);
			}
		}
	}
}
