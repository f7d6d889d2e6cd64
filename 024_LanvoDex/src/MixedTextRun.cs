/*
 * Holds a run of text elements, plus optional superscript and subscript element collections, and
 * keeps one bounding rectangle that covers all three. Items arrive through the constructors,
 * TryAppend, AddSuperscript and AddSubscript, and each path ends by calling UpdateBounds so the
 * cached rectangle stays current. BuildLines and CollectSegments merge regular, superscript and
 * subscript text into position-sorted segments and rebuild their strings, inserting gap text or
 * padding spaces. Style is worked out lazily from character counts, and Move shifts every
 * collection and the cached rectangle by the same offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class MixedTextRun : ElementCollection {
	/// <summary>
	/// Copies each item of the source in index order and recomputes the bounds after every single
	/// add.
	/// </summary>
	internal MixedTextRun(ElementCollection source) {
		for (int num = 0; num < source.Count(); num++) {
			Add(source.ItemAt(num));
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Adds the content of each layout item rather than the layout item itself.
	/// </summary>
	internal MixedTextRun(ItemList items) {
		foreach (ILayoutItem item in items) {
			Add(item.Content());
			item.Bounds();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal MixedTextRun(ArrayList elements)
		: base(elements) {
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal MixedTextRun(TextElement element)
		: base(element) {
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Marks the node against the run's own bounds. When script collections exist, it also adds the
	/// same node to each of them and marks it with that collection's bounds and kind.
	/// </summary>
	internal override void AddItem(ContentNode node) {
		base.AddItem(node);
		BoundsMarker.Mark(node, this.Bounds(), BoundsMarker.RegularKind);
		if (this.hasSubscripts) {
			this.subscripts.AddItem(node);
			BoundsMarker.Mark(node, this.subscripts.Bounds(), BoundsMarker.SubscriptKind);
		}
		if (this.hasSuperscripts) {
			this.superscripts.AddItem(node);
			BoundsMarker.Mark(node, this.superscripts.Bounds(), BoundsMarker.SuperscriptKind);
		}
	}

	/// <summary>
	/// Text and space elements go to the base append. A whole run keeps its split: its regular
	/// items join this run's regular items, and its scripts go through AddSubscript and
	/// AddSuperscript. For other collections and groups only each entry's content is added. Any
	/// other item returns false and leaves the run untouched.
	/// </summary>
	internal override bool TryAppend(PageItem item) {
		bool appended = true;
		if (item is TextElement || item is SpaceElement) {
			base.TryAppend(item);
		}
		else {
			MixedTextRun run = item as MixedTextRun;
			if (run != null) {
				for (int num = 0; num < run.Count(); num++) {
					Add(run.ItemAt(num));
				}
				if (run.hasSubscripts) {
					for (int num2 = 0; num2 < run.subscripts.Count(); num2++) {
						AddSubscript(run.subscripts.ItemAt(num2));
					}
				}
				if (run.hasSuperscripts) {
					for (int num3 = 0; num3 < run.superscripts.Count(); num3++) {
						AddSuperscript(run.superscripts.ItemAt(num3));
					}
				}
			}
			else {
				ElementCollection collection = item as ElementCollection;
				if (collection != null) {
					foreach (ILayoutItem entry in collection) {
						Add(entry.Content());
					}
				}
				else {
					ElementGroup group = item as ElementGroup;
					if (group != null) {
						foreach (ILayoutItem entry in group) {
							Add(entry.Content());
						}
					}
					else {
						appended = false;
					}
				}
			}
		}
		// Only a successful append recomputes the bounds and resets the cached style, so the next
		// Style call works it out again.
		if (appended) {
			this.UpdateBounds();
			this.style = FontStyle.Undefined;
		}
		return appended;
	}

	/// <summary>
	/// Sets the flag and creates the collection before checking the item type. An unsupported item
	/// therefore still leaves hasSuperscripts true when the exception is thrown.
	/// </summary>
	internal void AddSuperscript(PageItem item) {
		this.hasSuperscripts = true;
		if (this.superscripts == null) {
			superscripts = new ElementCollection();
		}
		if (item is TextElement) {
			this.superscripts.Add(item);
		}
		else {
			MixedTextRun run = item as MixedTextRun;
			if (run == null) {
				throw new InvalidOperationException(PdfActionAnnotation.b("", 2));
			}
			// A run is flattened into this run's superscripts, with its regular, subscript and
			// superscript items all stored at one level.
			for (int i = 0; i < run.Count(); i++) {
				this.superscripts.Add(run.ItemAt(i));
			}
			if (run.hasSubscripts) {
				for (int j = 0; j < run.subscripts.Count(); j++) {
					this.superscripts.Add(run.subscripts.ItemAt(j));
				}
			}
			if (run.hasSuperscripts) {
				for (int k = 0; k < run.superscripts.Count(); k++) {
					this.superscripts.Add(run.superscripts.ItemAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSuperscript but fills the subscript collection. A run's regular, subscript and
	/// superscript items all become subscripts here.
	/// </summary>
	internal void AddSubscript(PageItem item) {
		this.hasSubscripts = true;
		if (this.subscripts == null) {
			subscripts = new ElementCollection();
		}
		if (item is TextElement) {
			this.subscripts.Add(item);
		}
		else {
			MixedTextRun run = item as MixedTextRun;
			if (run == null) {
				throw new InvalidOperationException(PdfActionAnnotation.b("", 0));
			}
			for (int i = 0; i < run.Count(); i++) {
				this.subscripts.Add(run.ItemAt(i));
			}
			if (run.hasSubscripts) {
				for (int j = 0; j < run.subscripts.Count(); j++) {
					this.subscripts.Add(run.subscripts.ItemAt(j));
				}
			}
			if (run.hasSuperscripts) {
				for (int k = 0; k < run.superscripts.Count(); k++) {
					this.subscripts.Add(run.superscripts.ItemAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Superscripts can only widen the rectangle upward, left and right. Subscripts can only widen
	/// it downward, left and right. For example, if Top is 100 and a superscript's Top is 95,
	/// Height grows by 5 and Y becomes 95.
	/// </summary>
	private void UpdateBounds() {
		base.RecalculateBounds();
		this.bounds = RectangleFactory.Create();
		if (this.hasSuperscripts) {
			for (int i = 0; i < this.superscripts.Count(); i++) {
				RectangleF itemBounds = this.superscripts.ItemAt(i).Bounds();
				if (this.bounds.Top > itemBounds.Top) {
					this.bounds.Height += this.bounds.Top - itemBounds.Top;
					this.bounds.Y = itemBounds.Y;
				}
				if (this.bounds.Left > itemBounds.Left) {
					this.bounds.Width += this.bounds.Left - itemBounds.Left;
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right) {
					this.bounds.Width += itemBounds.Right - this.bounds.Right;
				}
			}
		}
		if (this.hasSubscripts) {
			for (int j = 0; j < this.subscripts.Count(); j++) {
				RectangleF itemBounds = this.subscripts.ItemAt(j).Bounds();
				if (this.bounds.Bottom < itemBounds.Bottom) {
					this.bounds.Height += itemBounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > itemBounds.Left) {
					this.bounds.Width += this.bounds.Left - itemBounds.Left;
					this.bounds.X = itemBounds.X;
				}
				if (this.bounds.Right < itemBounds.Right) {
					this.bounds.Width += itemBounds.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums the character count of each regular item under the Regular, Bold and Italic flags it
	/// carries. One item can count toward several flags.
	/// </summary>
	private void ComputeStyle() {
		float[] array = new float[3];
		int num = 0;
		for (int num2 = 0; num2 < this.Count(); num2++) {
			int length = base.ItemAt(num2).Text().Length;
			if ((base.ItemAt(num2).Style() & FontStyle.Regular) == FontStyle.Regular) {
				array[0] += length;
			}
			if ((base.ItemAt(num2).Style() & FontStyle.Bold) == FontStyle.Bold) {
				array[1] += length;
			}
			if ((base.ItemAt(num2).Style() & FontStyle.Italic) == FontStyle.Italic) {
				array[2] += length;
			}
			num += length;
		}
		// Turns each sum into a share of all characters. With 10 characters of which 8 are bold,
		// the bold share is 0.8.
		for (int i = 0; i < 3; i++) {
			array[i] /= num;
		}
		bool flag = false;
		// Every flag whose share exceeds dominantShare (0.7) is ORed into the style. In the
		// example Bold passes and 3 italic characters (0.3) do not. If no flag passes, the style
		// becomes Mixed.
		for (int num3 = 0; num3 < 3; num3++) {
			if (array[num3] > dominantShare) {
				switch (num3) {
				case 0:
					style |= FontStyle.Regular;
					flag = true;
					break;
				case 1:
					style |= FontStyle.Bold;
					flag = true;
					break;
				case 2:
					style |= FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag) {
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds() {
		return this.bounds;
	}

	/// <summary>
	/// Walks the sorted segments and emits each one once its text has been merged with what came
	/// before. Consecutive segments that continue one another build up in the string builder until
	/// a segment breaks the chain.
	/// </summary>
	internal ArrayList BuildLines(bool fixedWidth, RecognitionMode mode, float lineStart, float tolerance) {
		ArrayList arrayList = new ArrayList();
		if (this.IsEmpty()) {
			return arrayList;
		}
		ArrayList segments = this.CollectSegments(fixedWidth);
		StringBuilder stringBuilder = new StringBuilder(this.Count());
		ScriptSegment current = null;
		ScriptSegment previous = null;
		int added = 0;
		float fixTextWidth = 0f;
		for (int index = 0; index < segments.Count; index++) {
			ScriptSegment segment = segments[index] as ScriptSegment;
			if (segment != null) {
				// Only the first segment gets leading gap text, measured from lineStart.
				if (index == 0) {
					string leading = segment.GetGapText(lineStart, tolerance, ref fixTextWidth);
					if (leading.Length > 0) {
						segment.SetText(leading + segment.Text());
					}
				}
				if (current != null) {
					stringBuilder.Append(current.Text());
					// The gap is measured from the right edge of the current segment, its Left
					// plus its Width, to the next segment. Added tracks how many gap characters
					// have been inserted so the padding count can be increased later.
					string gap = segment.GetGapText(current.Left() + current.Size().Width, tolerance, ref fixTextWidth);
					added += gap.Length;
					if (gap.Length > 0) {
						stringBuilder.Append(gap);
					}
					if (!segment.IsContinuationOf(current)) {
						current.SetText(stringBuilder.ToString());
						current.SetPaddingCount(current.PaddingCount() + added);
						stringBuilder.Length = 0;
						added = 0;
						// A script segment that is emitted takes its anchor from the segment that
						// follows it.
						if (current.State() != SuperscriptStateEnum.Regular) {
							current.SetAnchor(segment.Anchor());
						}
						arrayList.Add(current);
					}
				}
			}
			else {
				SpaceElement space = segments[index] as SpaceElement;
				if (space != null) {
					if (current != null) {
						stringBuilder.Append(current.Text());
						// In the default recognition mode, the distance to the space element is
						// converted into space widths. Nothing is added at a ratio of 0.6 or less.
						// Above that, the ratio is floored and rounded up when the fraction is
						// over about 0.6. For example, 13.5 / 5 = 2.7 gives 3 spaces and 2.5 gives
						// none.
						if (mode == default(RecognitionMode)) {
							StringBuilder padding = new StringBuilder();
							float distance = space.Bounds().Right - current.Bounds().Right;
							double spaces = distance / current.SpaceWidth();
							if (spaces > 0.6000000238418579) {
								int whole = (int)Math.Floor(spaces);
								int count = (spaces - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++) {
									padding.Append(' ');
								}
							}
							stringBuilder.Append(padding.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetPaddingCount(current.PaddingCount() + added);
						if (current.State() != SuperscriptStateEnum.Regular) {
							current.SetAnchor(segment.Anchor());
						}
						arrayList.Add(current);
					}
					// A space element ends the chain. The space is emitted on its own and all
					// accumulated state is cleared.
					previous = null;
					current = null;
					arrayList.Add(space);
					stringBuilder.Length = 0;
					added = 0;
				}
			}
			// When the entry is a space, segment is null, so current becomes null for the next
			// iteration.
			if (current != null) {
				previous = current;
			}
			current = segment;
		}
		// The last segment gets any text still in the builder, the gap text measured against the
		// previous segment, and its own text. Added grows by one when that gap equals one
		// particular string constant.
		if (current != null) {
			if (stringBuilder.Length != 0 && previous != null) {
				string text = previous.GetGapText(current.Left() + current.Size().Width, tolerance, ref fixTextWidth);
				if (text == PdfActionAnnotation.b("", 4)) {
					added++;
				}
				current.SetPaddingCount(current.PaddingCount() + added);
				current.SetText(stringBuilder.ToString() + text + current.Text());
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Builds one list from superscript, subscript and regular text elements, each tagged with its
	/// script state, and keeps space elements as they are. Sorting with segmentComparer decides the
	/// final order, so the order of adding matters only where the comparer sees ties.
	/// </summary>
	private ArrayList CollectSegments(bool fixedWidth) {
		ArrayList arrayList = new ArrayList();
		if (this.hasSuperscripts) {
			foreach (ILayoutItem item in this.superscripts)
			{
				TextElement textElement = item.Content() as TextElement;
				if (textElement != null) {
					arrayList.Add(new ScriptSegment(textElement, fixedWidth, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasSubscripts) {
			foreach (ILayoutItem item2 in this.subscripts)
			{
				TextElement textElement2 = item2.Content() as TextElement;
				if (textElement2 != null) {
					arrayList.Add(new ScriptSegment(textElement2, fixedWidth, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ILayoutItem item3 in this)
		{
			TextElement textElement3 = item3.Content() as TextElement;
			if (textElement3 != null) {
				arrayList.Add(new ScriptSegment(textElement3, fixedWidth, SuperscriptStateEnum.Regular));
				continue;
			}
			SpaceElement spaceElement = item3.Content() as SpaceElement;
			if (spaceElement != null) {
				arrayList.Add(spaceElement);
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the subscript items followed by the superscript items. Regular items are not
	/// included.
	/// </summary>
	internal ItemList Flatten() {
		ItemList itemList = new ItemList();
		if (this.hasSubscripts) {
			foreach (ILayoutItem item in this.subscripts) {
				itemList.Add(item);
			}
		}
		if (this.hasSuperscripts) {
			foreach (ILayoutItem item2 in this.superscripts) {
				itemList.Add(item2);
			}
		}
		return itemList;
	}

	/// <summary>
	/// Without scripts, the base text is returned unchanged. With scripts, all three collections
	/// are merged, sorted by ReadingOrder, and followed by a CRLF that only this branch appends.
	/// </summary>
	internal override string Text() {
		string result;
		if (!this.hasSubscripts && !this.hasSuperscripts) {
			result = base.Text();
		}
		else {
			ArrayList arrayList = new ArrayList();
			for (int num = 0; num < this.Count(); num++) {
				arrayList.Add(base.ItemAt(num));
			}
			if (this.hasSubscripts) {
				for (int j = 0; j < this.subscripts.Count(); j++) {
					arrayList.Add(this.subscripts.ItemAt(j));
				}
			}
			if (this.hasSuperscripts) {
				for (int i = 0; i < this.superscripts.Count(); i++) {
					arrayList.Add(this.superscripts.ItemAt(i));
				}
			}
			ReadingOrder.Sort(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			int num2 = 0;
			while (num2 < arrayList.Count) {
				stringBuilder.Append(((PageItem)arrayList[num2]).Text());
				num2++;
			}
			stringBuilder.Append("\r\n");
			result = stringBuilder.ToString();
		}
		return result;
	}

	/// <summary>
	/// Works out the style on first use and caches it in the field.
	/// </summary>
	internal override FontStyle Style() {
		if (this.style == default(FontStyle)) {
			this.ComputeStyle();
		}
		return this.style;
	}

	/// <summary>
	/// Uses the regular items when there are any, otherwise the first subscript, then the first
	/// superscript. It throws when all three are empty.
	/// </summary>
	internal override PointF Position() {
		if (this.Count() != 0) {
			return base.Position();
		}
		if (this.hasSubscripts) {
			return this.subscripts.ItemAt(0).Position();
		}
		if (this.hasSuperscripts) {
			return this.superscripts.ItemAt(0).Position();
		}
		throw new InvalidOperationException(PdfActionAnnotation.b("", 17));
	}

	/// <summary>
	/// The offset is taken from the base position. The same offset moves every collection and the
	/// cached rectangle, so the bounds are shifted instead of recalculated.
	/// </summary>
	internal override void Move(PointF location) {
		PointF offset = new PointF(location.X - base.Position().X, location.Y - base.Position().Y);
		this.Offset(offset);
		if (this.hasSubscripts) {
			this.subscripts.Offset(offset);
		}
		if (this.hasSuperscripts) {
			this.superscripts.Offset(offset);
		}
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	internal bool HasSubscripts() {
		return this.hasSubscripts;
	}

	internal bool HasSuperscripts() {
		return this.hasSuperscripts;
	}

	/// <summary>
	/// Sets the share threshold used by ComputeStyle and builds the one comparer that
	/// CollectSegments shares for sorting.
	/// </summary>
	static MixedTextRun() {
		dominantShare = 0.7f;
		segmentComparer = ScriptSegment.CreateComparer();
	}
}
