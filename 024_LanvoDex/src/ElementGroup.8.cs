/*
 * Groups page elements that belong to one text line: the main elements sit in the base column
 * collection, and two optional side boxes, subItems and superItems, are created on first use and
 * flagged by hasSubItems and hasSuperItems. Constructors and TryAppend fill the group; TryAppend
 * merges another ElementGroup box by box, while AppendSubItem and AppendSuperItem flatten whatever
 * they get into one side box. UpdateBound refreshes the cached bounds after each change, and Style
 * is computed lazily and reset to Undefined whenever content is appended. LayoutLines turns all
 * three sets into sorted runs and merges chains of continuing runs into line entries with gap
 * text.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : ColumnBox
{
	/// <summary>
	/// Share of text length (0.7, set in the static constructor) that one style flag must exceed
	/// for ComputeStyle to assign it.
	/// </summary>
	private static readonly float StyleThreshold;
	private static readonly IComparer RunComparer;

	/// <summary>
	/// Holds elements added through AppendSubItem; stays null until the first such call, so every
	/// read is guarded by hasSubItems.
	/// </summary>
	private ColumnBox subItems;
	private ColumnBox superItems;
	private bool hasSubItems;
	private bool hasSuperItems;
	private RectangleF bounds;
	/// <summary>
	/// Cached result of ComputeStyle; Undefined means not yet computed, which is why constructors
	/// and TryAppend set it back to Undefined.
	/// </summary>
	private FontStyle style;

	internal ElementGroup(ColumnBox source)
	{
		for (int i = 0; i < source.ItemCount(); i++)
		{
			((ElementCollection)this).Add(source.ItemAt(i));
			// Bounds are refreshed after each copied item rather than once at the end.
			UpdateBound();
		}
		style = FontStyle.Undefined;
	}

	internal ElementGroup(ElementEntryList entries)
	{
		foreach (ElementEntry entry in entries)
		{
			((ElementCollection)this).Add(entry.GetElement());
			// The entry is detached once its element has been taken into this group.
			entry.Detach();
			UpdateBound();
		}
		style = FontStyle.Undefined;
	}

	internal ElementGroup(ArrayList elements) : base(elements)
	{
		UpdateBound();
		style = FontStyle.Undefined;
	}

	internal ElementGroup(SectionGroup section) : base((ElementBase)section)
	{
		UpdateBound();
		style = FontStyle.Undefined;
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		// The group frame is drawn first, then each side box is rendered and framed with its own
		// pen.
		LayoutHelper.DrawFrame(context, Bounds, LayoutHelper.GroupPen);

		if (hasSuperItems)
		{
			((ElementBase)superItems).Render(context);
			LayoutHelper.DrawFrame(context, superItems.Bounds, LayoutHelper.SuperPen);
		}

		if (hasSubItems)
		{
			((ElementBase)subItems).Render(context);
			LayoutHelper.DrawFrame(context, subItems.Bounds, LayoutHelper.SubPen);
		}
	}

	internal override bool TryAppend(ElementBase element)
	{
		bool appended = true;

		// SectionGroup and ImageRun go to the base append; its result is ignored, so they always
		// count as appended.
		if (!(element is SectionGroup) && !(element is ImageRun))
		{
			// ElementGroup is tested before ColumnBox so that a group's side boxes are merged into
			// this group's side boxes instead of being lost.
			ElementGroup group = element as ElementGroup;
			if (group == null)
			{
				ColumnBox box = element as ColumnBox;
				if (box != null)
				{
					foreach (ElementEntry entry in box)
					{
						((ElementCollection)this).Add(entry.GetElement());
					}
				}
				else
				{
					ParagraphBlock paragraph = element as ParagraphBlock;
					if (paragraph == null)
					{
						// Anything that is not a group, column box or paragraph is refused; bounds
						// and style are then left untouched.
						appended = false;
					}
					else
					{
						foreach (ElementEntry entry in paragraph)
						{
							((ElementCollection)this).Add(entry.GetElement());
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < group.ItemCount(); i++)
				{
					((ElementCollection)this).Add(((ColumnBox)group).ItemAt(i));
				}
				if (group.hasSuperItems)
				{
					for (int i = 0; i < group.superItems.ItemCount(); i++)
					{
						AppendSuperItem(group.superItems.ItemAt(i));
					}
				}
				if (group.hasSubItems)
				{
					for (int i = 0; i < group.subItems.ItemCount(); i++)
					{
						AppendSubItem(group.subItems.ItemAt(i));
					}
				}
			}
		}
		else
		{
			base.TryAppend(element);
		}

		// Any accepted content can change the extent and the style mix, so both caches are
		// refreshed here.
		if (appended)
		{
			UpdateBound();
			style = FontStyle.Undefined;
		}
		return appended;
	}

	internal void AppendSubItem(ElementBase element)
	{
		// The flag and the box are set before the type check, so an element that throws below
		// still leaves subItems created.
		hasSubItems = true;

		if (subItems == null)
		{
			subItems = new ColumnBox();
		}

		if (element is SectionGroup)
		{
			((ElementCollection)subItems).Add(element);
		}
		else if (element is ElementGroup)
		{
			// A group is flattened: its main, super and sub elements all land in subItems, and
			// their own roles are dropped.
			ElementGroup group = (ElementGroup)element;
			for (int i = 0; i < group.ItemCount(); i++)
			{
				((ElementCollection)subItems).Add(((ColumnBox)group).ItemAt(i));
			}
			if (group.hasSuperItems)
			{
				for (int i = 0; i < group.superItems.ItemCount(); i++)
				{
					((ElementCollection)subItems).Add(group.superItems.ItemAt(i));
				}
			}
			if (group.hasSubItems)
			{
				for (int i = 0; i < group.subItems.ItemCount(); i++)
				{
					((ElementCollection)subItems).Add(group.subItems.ItemAt(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("Unsupported element type.");
		}

		UpdateBound();
	}

	internal void AppendSuperItem(ElementBase element)
	{
		hasSuperItems = true;

		if (superItems == null)
		{
			superItems = new ColumnBox();
		}

		if (element is SectionGroup)
		{
			((ElementCollection)superItems).Add(element);
		}
		else if (element is ElementGroup)
		{
			// Same flattening as in AppendSubItem, but into superItems.
			ElementGroup group = (ElementGroup)element;
			for (int i = 0; i < group.ItemCount(); i++)
			{
				((ElementCollection)superItems).Add(((ColumnBox)group).ItemAt(i));
			}
			if (group.hasSuperItems)
			{
				for (int i = 0; i < group.superItems.ItemCount(); i++)
				{
					((ElementCollection)superItems).Add(group.superItems.ItemAt(i));
				}
			}
			if (group.hasSubItems)
			{
				for (int i = 0; i < group.subItems.ItemCount(); i++)
				{
					((ElementCollection)superItems).Add(group.subItems.ItemAt(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("Unsupported element type.");
		}

		UpdateBound();
	}

	private void UpdateBound()
	{
		base.UpdateBoundCore();
		// The cached rectangle starts from RectangleUtils.CreateEmpty and is widened only by
		// side-box items, not by the main items.
		bounds = RectangleUtils.CreateEmpty();

		if (hasSubItems)
		{
			for (int i = 0; i < subItems.ItemCount(); i++)
			{
				if (bounds.Top > subItems.ItemAt(i).Bounds.Top)
				{
					// Growing upward keeps the bottom edge fixed: with Y 10 and Height 5 (bottom
					// 15), an item top of 8 gives Height 7 and Y 8, still bottom 15.
					bounds.Height += bounds.Top - subItems.ItemAt(i).Bounds.Top;
					bounds.Y = subItems.ItemAt(i).Bounds.Y;
				}
				if (bounds.Left > subItems.ItemAt(i).Bounds.Left)
				{
					// Moving the left edge adds the same amount to Width, so Right does not
					// change.
					bounds.Width += bounds.Left - subItems.ItemAt(i).Bounds.Left;
					bounds.X = subItems.ItemAt(i).Bounds.X;
				}
				if (bounds.Right < subItems.ItemAt(i).Bounds.Right)
				{
					bounds.Width += subItems.ItemAt(i).Bounds.Right - bounds.Right;
				}
			}
		}

		// Items in superItems may push the bottom edge down, while items in subItems may push the
		// top edge up; both can widen the sides.
		if (hasSuperItems)
		{
			for (int i = 0; i < superItems.ItemCount(); i++)
			{
				if (bounds.Bottom < superItems.ItemAt(i).Bounds.Bottom)
				{
					bounds.Height += superItems.ItemAt(i).Bounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > superItems.ItemAt(i).Bounds.Left)
				{
					bounds.Width += bounds.Left - superItems.ItemAt(i).Bounds.Left;
					bounds.X = superItems.ItemAt(i).Bounds.X;
				}
				if (bounds.Right < superItems.ItemAt(i).Bounds.Right)
				{
					bounds.Width += superItems.ItemAt(i).Bounds.Right - bounds.Right;
				}
			}
		}
	}

	private void ComputeStyle()
	{
		// Slots 0, 1 and 2 sum text lengths of Regular, Bold and Italic items; an item carrying
		// several flags counts in each slot. Only main items are measured.
		float[] lengths = new float[3];
		int total = 0;

		for (int i = 0; i < ItemCount(); i++)
		{
			if ((base.ItemAt(i).Style & FontStyle.Regular) == FontStyle.Regular)
			{
				lengths[0] += base.ItemAt(i).Text.Length;
			}
			if ((base.ItemAt(i).Style & FontStyle.Bold) == FontStyle.Bold)
			{
				lengths[1] += base.ItemAt(i).Text.Length;
			}
			if ((base.ItemAt(i).Style & FontStyle.Italic) == FontStyle.Italic)
			{
				lengths[2] += base.ItemAt(i).Text.Length;
			}
			total += base.ItemAt(i).Text.Length;
		}

		for (int i = 0; i < 3; ++i)
		{
			// Each sum becomes a share of all text: 8 bold characters out of 10 give 0.8, above
			// 0.7, so Bold is set. If total is zero, every share is NaN, no test passes and the
			// style becomes Mixed.
			lengths[i] /= total;
		}

		bool found = false;
		// Several flags can pass together, such as Bold and Italic when both cover most of the
		// text.
		for (int i = 0; i < 3; ++i)
		{
			if (lengths[i] > StyleThreshold)
			{
				switch (i)
				{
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
		if (!found)
		{
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal ArrayList LayoutLines(bool replaceTabs, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList lines = new ArrayList();
		if (IsEmpty())
		{
			return lines;
		}

		// Runs from both side boxes and the main items come back in RunComparer order, and gaps
		// are measured between neighbours in that order.
		ArrayList runs = BuildScriptRuns(replaceTabs);
		StringBuilder text = new StringBuilder(ItemCount());
		ScriptRun current = null;
		ScriptRun previous = null;
		int padding = 0;
		float remainder = 0f;

		for (int index = 0; index < runs.Count; index++)
		{
			ScriptRun run = runs[index] as ScriptRun;
			if (run != null)
			{
				// Only when the very first run is a ScriptRun is it given leading gap text
				// measured from startX.
				if (index == 0)
				{
					string lead = run.GetGap(startX, spaceWidth, ref remainder);
					if (lead.Length > 0)
					{
						run.Text = string.Concat(lead, run.Text);
					}
				}

				if (current != null)
				{
					// text accumulates each run that continues the one before, plus the gap to the
					// next run; padding counts the gap characters added.
					text.Append(current.Text);
					string gap = run.GetGap(current.StartX + current.Bounds.Width, spaceWidth, ref remainder);
					padding += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}

					// When the chain breaks, the accumulated text goes to current, the last run of
					// the chain, so one line entry stands for the whole chain, trailing gap
					// included.
					if (!run.Continues(current))
					{
						current.Text = text.ToString();
						current.Padding = current.Padding + padding;
						text.Length = 0;
						padding = 0;
						if (current.State != SuperscriptStateEnum.Regular)
						{
							current.Baseline = run.Baseline;
						}
						lines.Add(current);
					}
				}
			}
			else
			{
				ImageRun image = runs[index] as ImageRun;
				if (image != null)
				{
					if (current != null)
					{
						text.Append(current.Text);
						if (mode == RecognitionMode.Default)
						{
							StringBuilder spaces = new StringBuilder();
							float distance = image.Bounds.Right - current.Bounds.Right;
							float charWidth = current.CharWidth;
							// In Default mode the gap before an image becomes spaces: distance 25
							// and char width 10 give ratio 2.5, floor 2, fraction 0.5, so 2
							// spaces; ratio 2.7 gives 3, and ratio 0.5 gives none.
							double ratio = distance / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}

						current.Text = text.ToString();
						current.Padding = current.Padding + padding;
						if (current.State != SuperscriptStateEnum.Regular)
						{
							current.Baseline = run.Baseline;
						}
						lines.Add(current);
					}

					// An image ends any chain: pending text is flushed and the image is added as
					// its own entry.
					previous = null;
					current = null;
					lines.Add(image);
					text.Length = 0;
					padding = 0;
				}
			}

			if (current != null)
			{
				previous = current;
			}
			// After an image, run is null, so current becomes null and the next ScriptRun starts a
			// fresh chain.
			current = run;
		}

		// No trailing text run is left when runs is empty or ends with an image.
		if (current == null)
		{
			return lines;
		}

		// Text still pending means the last run continued the chain, so the chain text and a final
		// gap are prefixed to its own text; a single-space gap counts one more padding.
		if (text.Length != 0 && previous != null)
		{
			string gap = previous.GetGap(current.StartX + current.Size.Width, spaceWidth, ref remainder);
			if (gap == " ")
			{
				padding++;
			}
			current.Padding = current.Padding + padding;
			current.Text = string.Concat(text.ToString(), gap, current.Text);
		}
		lines.Add(current);
		return lines;
	}

	private ArrayList BuildScriptRuns(bool replaceTabs)
	{
		ArrayList runs = new ArrayList();

		// Entries of subItems are tagged Superscript and those of superItems Subscript; entries in
		// the side boxes that are not SectionGroup are skipped, and images are taken only from the
		// main items.
		if (hasSubItems)
		{
			foreach (ElementEntry entry in subItems)
			{
				SectionGroup section = entry.GetElement() as SectionGroup;
				if (section != null)
				{
					runs.Add(new ScriptRun(section, replaceTabs, SuperscriptStateEnum.Superscript));
				}
			}
		}

		if (hasSuperItems)
		{
			foreach (ElementEntry entry in superItems)
			{
				SectionGroup section = entry.GetElement() as SectionGroup;
				if (section != null)
				{
					runs.Add(new ScriptRun(section, replaceTabs, SuperscriptStateEnum.Subscript));
				}
			}
		}

		foreach (ElementEntry entry in this)
		{
			SectionGroup section = entry.GetElement() as SectionGroup;
			if (section != null)
			{
				runs.Add(new ScriptRun(section, replaceTabs, SuperscriptStateEnum.Regular));
				continue;
			}

			ImageRun image = entry.GetElement() as ImageRun;
			if (image != null)
			{
				runs.Add(image);
			}
		}

		runs.Sort(RunComparer);
		return runs;
	}

	/// <summary>
	/// Only the side-box entries are listed, those of superItems first, then those of subItems.
	/// </summary>
	internal ElementEntryList Children
	{
		get
		{
			ElementEntryList children = new ElementEntryList();

			if (hasSuperItems)
			{
				foreach (ElementEntry entry in superItems)
				{
					children.Append(entry);
				}
			}

			if (hasSubItems)
			{
				foreach (ElementEntry entry in subItems)
				{
					children.Append(entry);
				}
			}
			return children;
		}
	}

	internal override string Text
	{
		get
		{
			// With no side boxes the base text is returned; otherwise all elements are sorted by
			// position, concatenated and followed by one space.
			if (!hasSuperItems && !hasSubItems)
				return base.Text;

			ArrayList items = new ArrayList();

			for (int i = 0; i < ItemCount(); i++)
			{
				items.Add(base.ItemAt(i));
			}

			if (hasSuperItems)
			{
				for (int i = 0; i < superItems.ItemCount(); i++)
				{
					items.Add(superItems.ItemAt(i));
				}
			}

			if (hasSubItems)
			{
				for (int i = 0; i < subItems.ItemCount(); i++)
				{
					items.Add(subItems.ItemAt(i));
				}
			}

			ElementUtils.SortByPosition(items);

			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				builder.Append(((ElementBase)items[i]).Text);
			}
			builder.Append(" ");
			return builder.ToString();
		}
	}

	internal new RectangleF LayoutBounds
	{
		get
		{
			return base.LayoutBounds;
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (style == FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return style;
		}
	}

	internal override PointF Offset
	{
		get
		{
			// The offset is that of the main items, else the first super item, else the first sub
			// item; an empty group throws.
			if (ItemCount() != 0)
			{
				return base.Offset;
			}

			if (hasSuperItems)
			{
				return superItems.ItemAt(0).Offset;
			}

			if (hasSubItems)
			{
				return subItems.ItemAt(0).Offset;
			}

			throw new InvalidOperationException("The group holds no elements.");
		}
		set
		{
			// The move is measured against the base offset and applied equally to the main items,
			// both side boxes and the cached bounds, so bounds need no full recompute.
			PointF delta = new PointF(value.X - base.Offset.X, value.Y - base.Offset.Y);
			Translate(delta);

			if (hasSuperItems)
			{
				superItems.Translate(delta);
			}

			if (hasSubItems)
			{
				subItems.Translate(delta);
			}

			bounds.X += delta.X;
			bounds.Y += delta.Y;
		}
	}

	internal bool HasSuperItems
	{
		get
		{
			return hasSuperItems;
		}
	}

	internal bool HasSubItems
	{
		get
		{
			return hasSubItems;
		}
	}

	static ElementGroup()
	{
		StyleThreshold = 0.7f;
		RunComparer = ScriptRun.CreateComparer();
	}
}
