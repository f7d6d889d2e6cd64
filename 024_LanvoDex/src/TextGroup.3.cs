/*
 * Groups page text elements into a main column plus two optional side columns, primary and
 * secondary, and turns them into a list of styled text runs. Add, AddToPrimary and AddToSecondary
 * flatten incoming groups and columns, then call UpdateBounds so the cached bounds cover every
 * part. Style is computed lazily from character counts and cached in the style field, which Add
 * resets to Undefined. BuildStyledTexts reads CollectElements, which tags primary items
 * Superscript, secondary items Subscript and main items Regular, then sorts them all together
 * before merging neighbouring runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextGroup : Column2 {
	/// <summary>
	/// The hasSecondary and hasPrimary flags are set by AddToSecondary and AddToPrimary, and every
	/// other member checks them before touching the side columns; those columns stay null until
	/// their first add.
	/// </summary>
	private bool hasSecondary;
	private bool hasPrimary;
	private Column2 primary;
	private Column2 secondary;
	/// <summary>
	/// Cached union of the main items and both side columns; rebuilt by UpdateBounds and shifted
	/// directly by the Location setter.
	/// </summary>
	private RectangleF bounds;
	private static float styleThreshold;
	/// <summary>
	/// Undefined marks the value as stale, so the Style getter recomputes it on the next read.
	/// </summary>
	private FontStyle style;
	private static IComparer elementComparer;

	/// <summary>
	/// UpdateBounds runs after each single Add so the bounds stay current while items are copied
	/// one at a time.
	/// </summary>
	internal TextGroup(Column2 column) {
		for (int i = 0; i < column.xlr(); i++) {
			Add(column.__n5feceb66ffc86f38d952786c(i));
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextGroup(ElementBlock2 block) {
		foreach (LayoutItem item in block) {
			Add(item.nei());
			item.nee();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextGroup(ArrayList elements)
		: base(elements) {
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal TextGroup(Section2 section)
		: base(section) {
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the group's own content and bounds first, then each side column that exists, passing
	/// each set of bounds to LayoutHelper2.alsy with its own constant.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(Canvas2 canvas) {
		base.kph(canvas);
		LayoutHelper2.alsy(canvas, Bounds, LayoutHelper2.alss);
		if (hasSecondary) {
			secondary.__n5feceb66ffc86f38d952786c(canvas);
			LayoutHelper2.alsy(canvas, secondary.Bounds, LayoutHelper2.alst);
		}
		if (hasPrimary) {
			primary.__n5feceb66ffc86f38d952786c(canvas);
			LayoutHelper2.alsy(canvas, primary.Bounds, LayoutHelper2.alsu);
		}
	}

	internal override bool Add(Element element) {
		// TextGroup is tested before Column2 because it is itself a Column2; in the reverse order
		// its side columns would be flattened into the main column and lost.
		if (element is Section2 || element is FlowElement) {
			base.Add(element);
			UpdateBounds();
			style = FontStyle.Undefined;
			return true;
		}
		TextGroup group = element as TextGroup;
		if (group != null) {
			// Main items go back through Add, so any nested group inside is flattened too, while
			// side items keep their role through AddToSecondary and AddToPrimary.
			for (int i = 0; i < group.xlr(); i++) {
				Add(group.__n5feceb66ffc86f38d952786c(i));
			}
			if (group.hasSecondary) {
				for (int i = 0; i < group.secondary.xlr(); i++) {
					AddToSecondary(group.secondary.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (group.hasPrimary) {
				for (int i = 0; i < group.primary.xlr(); i++) {
					AddToPrimary(group.primary.__n5feceb66ffc86f38d952786c(i));
				}
			}
			UpdateBounds();
			style = FontStyle.Undefined;
			return true;
		}
		Column2 column = element as Column2;
		if (column != null) {
			foreach (LayoutItem item in column) {
				Add(item.nei());
			}
			UpdateBounds();
			style = FontStyle.Undefined;
			return true;
		}
		ItemGroup itemGroup = element as ItemGroup;
		if (itemGroup != null) {
			foreach (LayoutItem item in itemGroup) {
				Add(item.nei());
			}
			UpdateBounds();
			style = FontStyle.Undefined;
			return true;
		}
		// Any other element type is refused, and the caller gets false.
		return false;
	}

	internal void AddToPrimary(Element element) {
		hasPrimary = true;
		if (primary == null) {
			primary = new Column2();
		}
		// Only Section2 or TextGroup is accepted. A TextGroup is flattened completely, so its
		// main, secondary and primary items all land in this primary column.
		if (element is Section2) {
			primary.Add(element);
		} else {
			if (!(element is TextGroup)) {
				throw new InvalidOperationException("Unexpected pdf physical structure element.");
			}
			TextGroup group = (TextGroup)element;
			for (int i = 0; i < group.xlr(); i++) {
				primary.Add(group.__n5feceb66ffc86f38d952786c(i));
			}
			if (group.hasSecondary) {
				for (int i = 0; i < group.secondary.xlr(); i++) {
					primary.Add(group.secondary.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (group.hasPrimary) {
				for (int i = 0; i < group.primary.xlr(); i++) {
					primary.Add(group.primary.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		UpdateBounds();
	}

	internal void AddToSecondary(Element element) {
		hasSecondary = true;
		if (secondary == null) {
			secondary = new Column2();
		}
		if (element is Section2) {
			secondary.Add(element);
		} else {
			if (!(element is TextGroup)) {
				throw new InvalidOperationException("Unexpected pdf physical structure element.");
			}
			TextGroup group = (TextGroup)element;
			for (int i = 0; i < group.xlr(); i++) {
				secondary.Add(group.__n5feceb66ffc86f38d952786c(i));
			}
			if (group.hasSecondary) {
				for (int i = 0; i < group.secondary.xlr(); i++) {
					secondary.Add(group.secondary.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (group.hasPrimary) {
				for (int i = 0; i < group.primary.xlr(); i++) {
					secondary.Add(group.primary.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Top, left and right stretch to cover primary items, while bottom, left and right stretch to
	/// cover secondary items. Example: bounds Y=10, Height=20 and a primary item with Top=4 give
	/// Height 26 and Y 4, so Bottom stays at 30.
	/// </summary>
	private void UpdateBounds() {
		__neb1e33e8a81b697b75855af6();
		bounds = GeometryUtil.arwy();
		if (hasPrimary) {
			for (int i = 0; i < primary.xlr(); i++) {
				if (bounds.Top > primary.__n5feceb66ffc86f38d952786c(i).Bounds.Top) {
					bounds.Height += bounds.Top - primary.__n5feceb66ffc86f38d952786c(i).Bounds.Top;
					bounds.Y = primary.__n5feceb66ffc86f38d952786c(i).Bounds.Y;
				}
				// Left is widened before the Right check, so the right edge stays fixed while X
				// moves. Example: Left 50, Width 100 and an item Left 40 give Width 110 and X 40,
				// so Right stays 150.
				if (bounds.Left > primary.__n5feceb66ffc86f38d952786c(i).Bounds.Left) {
					bounds.Width += bounds.Left - primary.__n5feceb66ffc86f38d952786c(i).Bounds.Left;
					bounds.X = primary.__n5feceb66ffc86f38d952786c(i).Bounds.X;
				}
				if (bounds.Right < primary.__n5feceb66ffc86f38d952786c(i).Bounds.Right) {
					bounds.Width += primary.__n5feceb66ffc86f38d952786c(i).Bounds.Right - bounds.Right;
				}
			}
		}
		if (!hasSecondary) {
			return;
		}
		for (int i = 0; i < secondary.xlr(); i++) {
			if (bounds.Bottom < secondary.__n5feceb66ffc86f38d952786c(i).Bounds.Bottom) {
				bounds.Height += secondary.__n5feceb66ffc86f38d952786c(i).Bounds.Bottom - bounds.Bottom;
			}
			if (bounds.Left > secondary.__n5feceb66ffc86f38d952786c(i).Bounds.Left) {
				bounds.Width += bounds.Left - secondary.__n5feceb66ffc86f38d952786c(i).Bounds.Left;
				bounds.X = secondary.__n5feceb66ffc86f38d952786c(i).Bounds.X;
			}
			if (bounds.Right < secondary.__n5feceb66ffc86f38d952786c(i).Bounds.Right) {
				bounds.Width += secondary.__n5feceb66ffc86f38d952786c(i).Bounds.Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Each style's share is the length of text carrying that flag divided by all text length, and
	/// a share above styleThreshold (0.7) sets the flag. Example: 100 characters with 80 bold give
	/// Bold, while a 50/50 split sets nothing and ends as Mixed.
	/// </summary>
	private void ComputeStyle() {
		float[] lengths = new float[3];
		int totalLength = 0;
		for (int i = 0; i < xlr(); i++) {
			if ((__n5feceb66ffc86f38d952786c(i).Style & FontStyle.Regular) == FontStyle.Regular) {
				lengths[0] += __n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			if ((__n5feceb66ffc86f38d952786c(i).Style & FontStyle.Bold) == FontStyle.Bold) {
				lengths[1] += __n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			if ((__n5feceb66ffc86f38d952786c(i).Style & FontStyle.Italic) == FontStyle.Italic) {
				lengths[2] += __n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			totalLength += __n5feceb66ffc86f38d952786c(i).Text.Length;
		}
		for (int i = 0; i < 3; i++) {
			lengths[i] /= totalLength;
		}
		bool found = false;
		for (int m = 0; m < 3; m++) {
			if (lengths[m] > styleThreshold) {
				switch (m) {
				case 0:
					style |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					style |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					style |= FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found) {
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds {
		get {
			return bounds;
		}
	}

	/// <summary>
	/// Runs of StyledText are merged while the next run's pzr(current) returns true: each absorbed
	/// run's text and the spacing from pzr go into buffer, and addedLength counts only the spacing.
	/// A FlowElement flushes the pending run and is passed through on its own.
	/// </summary>
	internal ArrayList BuildStyledTexts(bool option, RecognitionMode mode, float startX, float tolerance) {
		ArrayList result = new ArrayList();
		if (kpu()) {
			return result;
		}
		ArrayList items = CollectElements(option);
		StringBuilder buffer = new StringBuilder(xlr());
		StyledText current = null;
		StyledText previous = null;
		int addedLength = 0;
		float position = 0f;
		for (int index = 0; index < items.Count; index++) {
			StyledText text = items[index] as StyledText;
			if (text != null) {
				// Only the first sorted item gets a prefix, measured from startX; position is
				// carried by ref through later pzr calls.
				if (index == 0) {
					string prefix = text.pzr(startX, tolerance, ref position);
					if (prefix.Length > 0) {
						text.pzr(prefix + text.pzu());
					}
				}
				if (current != null) {
					buffer.Append(current.pzu());
					string spacing = text.pzr(current.pzw() + current.qab().Width, tolerance, ref position);
					addedLength += spacing.Length;
					if (spacing.Length > 0) {
						buffer.Append(spacing);
					}
					// A false result ends the merge: the buffered text becomes current's text, pzt
					// grows by the spacing length, and both counters restart for the next run.
					if (!text.pzr((object)current)) {
						current.pzr(buffer.ToString());
						current.pzr(current.pzt() + addedLength);
						buffer.Length = 0;
						addedLength = 0;
						if (current.pzx() != SuperscriptStateEnum.Regular) {
							current.pzr(text.pzs());
						}
						result.Add(current);
					}
				}
			} else {
				FlowElement flowElement = items[index] as FlowElement;
				if (flowElement != null) {
					if (current != null) {
						buffer.Append(current.pzu());
						if (mode == default(RecognitionMode)) {
							StringBuilder spaces = new StringBuilder();
							float gap = flowElement.Bounds.Right - current.qab().Right;
							float charWidth = current.qae();
							double ratio = gap / charWidth;
							// Spaces stand in for the gap up to the FlowElement, counted in
							// character widths and rounded up when the fraction is above 0.6.
							// Example: gap 27 and width 10 give ratio 2.7, floor 2 and fraction
							// 0.7, so 3 spaces; gap 25 gives 2 spaces.
							if (ratio > 0.60000002384185791) {
								int count = (int)Math.Floor(ratio);
								if (ratio - count > 0.60000002384185791) {
									count++;
								}
								for (int k = 0; k < count; k++) {
									spaces.Append(' ');
								}
							}
							buffer.Append(spaces.ToString());
						}
						current.pzr(buffer.ToString());
						current.pzr(current.pzt() + addedLength);
						if (current.pzx() != SuperscriptStateEnum.Regular) {
							current.pzr(text.pzs());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(flowElement);
					buffer.Length = 0;
					addedLength = 0;
				}
			}
			// previous keeps the run before the current one, which the tail step after the loop
			// uses to measure the last spacing.
			if (current != null) {
				previous = current;
			}
			current = text;
		}
		if (current == null) {
			return result;
		}
		// The loop only flushes on a break or a FlowElement, so a final merged run still pending
		// in buffer is joined here, with addedLength growing by one when the spacing equals the
		// literal checked here.
		if (buffer.Length != 0 && previous != null) {
			string spacing = previous.pzr(current.pzw() + current.qad().Width, tolerance, ref position);
			if (spacing == "[spacing]") {
				addedLength++;
			}
			current.pzr(current.pzt() + addedLength);
			current.pzr(buffer.ToString() + spacing + current.pzu());
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// ArrayList.Sort is not stable, so items that elementComparer ranks equal may come out in any
	/// order. FlowElements are taken only from the main column.
	/// </summary>
	private ArrayList CollectElements(bool option) {
		ArrayList arrayList = new ArrayList();
		if (hasPrimary) {
			foreach (LayoutItem item in primary) {
				Section2 section = item.nei() as Section2;
				if (section != null) {
					arrayList.Add(new StyledText(section, option, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSecondary) {
			foreach (LayoutItem item in secondary) {
				Section2 section = item.nei() as Section2;
				if (section != null) {
					arrayList.Add(new StyledText(section, option, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (LayoutItem item in this) {
			Section2 section = item.nei() as Section2;
			if (section != null) {
				arrayList.Add(new StyledText(section, option, SuperscriptStateEnum.Regular));
			} else {
				FlowElement flowElement = item.nei() as FlowElement;
				if (flowElement != null) {
					arrayList.Add(flowElement);
				}
			}
		}
		arrayList.Sort(elementComparer);
		return arrayList;
	}

	/// <summary>
	/// Holds only the side-column items, secondary first and then primary; main items are not
	/// included.
	/// </summary>
	internal ElementBlock2 Children {
		get {
			ElementBlock2 block = new ElementBlock2();
			if (hasSecondary) {
				foreach (LayoutItem item in secondary) {
					block.Add(item);
				}
			}
			if (hasPrimary) {
				foreach (LayoutItem item in primary) {
					block.Add(item);
				}
			}
			return block;
		}
	}

	internal override string Text {
		get {
			// With side columns present, all parts are gathered into one list and passed to
			// TextUtil.afuv before their texts are joined and a fixed suffix is appended.
			if (hasSecondary || hasPrimary) {
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < xlr(); i++) {
					arrayList.Add(__n5feceb66ffc86f38d952786c(i));
				}
				if (hasSecondary) {
					for (int k = 0; k < secondary.xlr(); k++) {
						arrayList.Add(secondary.__n5feceb66ffc86f38d952786c(k));
					}
				}
				if (hasPrimary) {
					for (int j = 0; j < primary.xlr(); j++) {
						arrayList.Add(primary.__n5feceb66ffc86f38d952786c(j));
					}
				}
				TextUtil.afuv(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int l = 0; l < arrayList.Count; l++) {
					stringBuilder.Append(((Element)arrayList[l]).Text);
				}
				stringBuilder.Append("_[");
				return stringBuilder.ToString();
			}
			return base.Text;
		}
	}

	internal RectangleF LayoutBounds {
		get {
			return xlp();
		}
	}

	internal override FontStyle Style {
		get {
			if (style == FontStyle.Undefined) {
				ComputeStyle();
			}
			return style;
		}
	}

	internal override PointF Location {
		get {
			// With an empty main column, the first secondary item is used, then the first primary
			// item; with neither, the getter throws.
			if (xlr() != 0) {
				return base.Location;
			}
			if (hasSecondary) {
				return secondary.__n5feceb66ffc86f38d952786c(0).Location;
			}
			if (hasPrimary) {
				return primary.__n5feceb66ffc86f38d952786c(0).Location;
			}
			throw new InvalidOperationException("Bad super physical structure element. There is no even a single character.");
		}
		set {
			// The offset is taken from base.Location and applied to all three parts through xlo,
			// and the cached bounds are shifted by the same amount instead of being rebuilt.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			xlo(offset);
			if (hasSecondary) {
				secondary.xlo(offset);
			}
			if (hasPrimary) {
				primary.xlo(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool HasSecondary {
		get {
			return hasSecondary;
		}
	}

	internal bool HasPrimary {
		get {
			return hasPrimary;
		}
	}

	/// <summary>
	/// styleThreshold is the share that ComputeStyle's fractions must exceed, and elementComparer
	/// sets the order used in CollectElements.
	/// </summary>
	static TextGroup()
	{
		styleThreshold = 0.7f;
		elementComparer = StyledText.pzr();
	}
}
