/*
 * Repeatedly merges the layout items of a text layer into element groups until a whole round
 * changes nothing. Each round, bracketed by BeginPass and EndPass, first groups contiguous items
 * within each line, then combines aligned, adjacent items across lines starting from the widest
 * lines, and then attaches items to neighbouring groups. Each step reports whether it merged
 * anything, and those results decide whether another round runs. The overload with a line height
 * sets the shared LayoutRules line height for the duration of the merge and then puts back the
 * value it read.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ElementMerger
{
	internal static void MergeAll(TextLayer layer)
	{
		// The loop ends only after a round in which all three steps return false.
		bool changed;
		do
		{
			changed = false;
			layer.BeginPass();
			changed |= MergeRuns(layer);
			changed |= MergeAcrossLines(layer);
			changed |= MergeIntoNeighbors(layer);
			layer.EndPass();
		}
		while (changed);
	}

	internal static void MergeAll(TextLayer layer, float lineHeight)
	{
		// The line height lives in LayoutRules, shared by all callers, so the previous value is
		// kept here and written back once merging is done.
		float height = LayoutRules.GetLineHeight();
		LayoutRules.SetLineHeight(lineHeight);
		MergeAll(layer);
		LayoutRules.SetLineHeight(height);
	}

	private static bool MergeRuns(TextLayer layer)
	{
		bool changed = false;
		ItemCursor cursor = layer.CreateCursor();
		while (cursor.NextLine())
		{
			bool merged = false;
			// When LayoutRules.SkipNonLetterStart is on and the first item does not begin with a
			// letter, that item stays ungrouped and the next item starts the run. A line holding
			// only such an item is skipped.
			if (cursor.HasNext())
			{
				ItemList run = new ItemList();
				LayoutItem first = cursor.Next();
				if (LayoutRules.SkipNonLetterStart && !BeginsWithLetter(first.GetElement()))
				{
					if (!cursor.HasNext())
					{
						continue;
					}
					first = cursor.Next();
				}
				LayoutItem last = first;
				while (cursor.HasNext())
				{
					LayoutItem next = cursor.Next();
					// The run collects the items that follow the current first item. For example,
					// with A–B and B–C contiguous but C–D not, reaching D puts {A, B, C} into a
					// group set on A's item, and D becomes the new first.
					if (LayoutRules.AreContiguous(last.GetElement(), next.GetElement()))
					{
						run.Add(next);
						last = next;
					}
					else
					{
						if (!run.IsEmpty())
						{
							merged = true;
							run.AddFirst(first);
							ElementGroup group = new ElementGroup(run);
							first.SetElement(group);
							run.Clear();
						}
						first = next;
						last = first;
					}
				}
				// Flushes a run that is still open when the line ends.
				if (!run.IsEmpty())
				{
					merged = true;
					run.AddFirst(first);
					ElementGroup lastGroup = new ElementGroup(run);
					first.SetElement(lastGroup);
					run.Clear();
				}
			}
			changed |= merged;
		}
		layer.EndPass();
		return changed;
	}

	/// <summary>
	/// Returns true when the first or the second character is a letter, so "(a" passes and "1" or
	/// an empty text does not.
	/// </summary>
	private static bool BeginsWithLetter(LayoutElement element)
	{
		if (element.GetText().Length > 0 && char.IsLetter(element.GetText()[0]))
		{
			return true;
		}
		if (element.GetText().Length <= 1)
		{
			return false;
		}
		return char.IsLetter(element.GetText()[1]);
	}

	/// <summary>
	/// For each item, looks at neighbours within distance 1, before it in pass 0 and after it in
	/// pass 1, for items holding a group. The item's own group refuses a direction when that end is
	/// locked. A successful attach removes the item, and the break ends only the current
	/// direction's scan.
	/// </summary>
	private static bool MergeIntoNeighbors(TextLayer layer)
	{
		bool changed = false;
		foreach (LayoutItem item in layer)
		{
			bool merged = false;
			LayoutElement element = item.GetElement();
			float distance = 1f;
			for (int pass = 0; pass <= 1; pass++)
			{
				ItemList neighbors = (pass == 0) ? layer.FindBefore(item, distance, distance) : layer.FindAfter(item, distance, distance);
				foreach (LayoutItem neighbor in neighbors)
				{
					ElementGroup group = neighbor.GetElement() as ElementGroup;
					if (group == null)
					{
						continue;
					}
					ElementGroup ownGroup = element as ElementGroup;
					if (ownGroup != null)
					{
						if (ownGroup.IsEndLocked() && pass == 1)
						{
							continue;
						}
						if (ownGroup.IsStartLocked() && pass == 0)
						{
							continue;
						}
					}
					if (TryAttach(element, group, pass == 1, layer))
					{
						merged = true;
						neighbor.SetElement(group);
						item.Remove();
						break;
					}
				}
			}
			changed |= merged;
		}
		return changed;
	}

	/// <summary>
	/// Attaches only if LayoutRules.CanJoin allows it and at least one part of the group is both
	/// aligned with and adjacent to the element. It appends when the element comes after the group
	/// and prepends otherwise.
	/// </summary>
	private static bool TryAttach(LayoutElement element, ElementGroup group, bool append, TextLayer layer)
	{
		bool attached = false;
		if (LayoutRules.CanJoin(element, group))
		{
			for (int index = 0; index < group.Count(); index++)
			{
				TextRun part = (TextRun)((IndexedElements)group).GetAt(index);
				if (LayoutRules.AreAligned(part, element) && LayoutRules.AreAdjacent((LayoutElement)part, element, layer))
				{
					if (append)
					{
						group.Append(element);
					}
					else
					{
						group.Prepend(element);
					}
					attached = true;
					break;
				}
			}
		}
		return attached;
	}

	/// <summary>
	/// Collects every item line by line, ordering the lines by walking the sorted index array of
	/// line widths from its last entry to its first.
	/// </summary>
	private static ArrayList GetItemsByLineWidth(TextLayer layer)
	{
		ArrayList items = new ArrayList();
		float[] widths = new float[layer.LineCount()];
		for (int line = 0; line < layer.LineCount(); line++)
		{
			RectangleF bounds = ((LineTable)layer).GetLine(line).GetBounds();
			widths[line] = bounds.Width;
		}
		int[] order = ArrayHelper.GetSortedIndices(widths);
		for (int position = 0; position < layer.LineCount(); position++)
		{
			int line = order[layer.LineCount() - 1 - position];
			for (int index = 0; index < ((LineTable)layer).GetLine(line).Count(); index++)
			{
				items.Add(layer.GetItem(line, index));
			}
		}
		return items;
	}

	/// <summary>
	/// Combines each item with aligned, adjacent neighbours within tolerance before it, and also
	/// after it when the layer allows forward merging. Neighbours holding a group locked at the
	/// facing end are skipped, and each combined neighbour is removed.
	/// </summary>
	private static bool MergeAcrossLines(TextLayer layer)
	{
		bool changed = false;
		foreach (LayoutItem item in GetItemsByLineWidth(layer))
		{
			bool merged = false;
			ItemList before = layer.FindBefore(item, LayoutRules.Tolerance, LayoutRules.Tolerance);
			foreach (LayoutItem neighbor in before)
			{
				if (!LayoutRules.AreAligned(item.GetElement(), neighbor.GetElement()))
				{
					continue;
				}
				if (!LayoutRules.AreAdjacent(item.GetElement(), neighbor.GetElement(), layer))
				{
					continue;
				}
				if (neighbor.GetElement() is ElementGroup && ((ElementGroup)neighbor.GetElement()).IsStartLocked())
				{
					continue;
				}
				// When the item's line is the narrower one, the neighbour's element becomes the
				// base and the item's element is added to it. Otherwise the item's element is the
				// base.
				if (IsNarrower(item, neighbor))
				{
					item.SetElement(Combine(neighbor.GetElement(), item.GetElement(), false));
				}
				else
				{
					item.SetElement(Combine(item.GetElement(), neighbor.GetElement(), true));
				}
				neighbor.Remove();
			}
			if (layer.MergesForward())
			{
				ItemList after = layer.FindAfter(item, LayoutRules.Tolerance, LayoutRules.Tolerance);
				foreach (LayoutItem neighbor in after)
				{
					if (!LayoutRules.AreAligned(item.GetElement(), neighbor.GetElement()))
					{
						continue;
					}
					if (!LayoutRules.AreAdjacent(item.GetElement(), neighbor.GetElement(), layer))
					{
						continue;
					}
					if (neighbor.GetElement() is ElementGroup && ((ElementGroup)neighbor.GetElement()).IsEndLocked())
					{
						continue;
					}
					if (IsNarrower(item, neighbor))
					{
						item.SetElement(Combine(neighbor.GetElement(), item.GetElement(), true));
					}
					else
					{
						item.SetElement(Combine(item.GetElement(), neighbor.GetElement(), false));
					}
					neighbor.Remove();
				}
			}
			changed |= merged;
		}
		return changed;
	}

	/// <summary>
	/// The comparison is strict, so two lines of equal width count as not narrower.
	/// </summary>
	private static bool IsNarrower(LayoutItem first, LayoutItem second)
	{
		RectangleF bounds = first.GetLine().GetBounds();
		return bounds.Width < second.GetLine().GetBounds().Width;
	}

	/// <summary>
	/// An existing group is extended in place and returned. A plain text run is wrapped in a new
	/// group first, and any other element type throws.
	/// </summary>
	private static LayoutElement Combine(LayoutElement first, LayoutElement second, bool append)
	{
		ElementGroup group = first as ElementGroup;
		if (group != null)
		{
			if (append)
			{
				group.Append(second);
			}
			else
			{
				group.Prepend(second);
			}
			return first;
		}
		TextRun run = first as TextRun;
		if (run == null)
		{
			throw new InvalidOperationException(PdfNamedAction.DecryptString("", 18));
		}
		ElementGroup created = new ElementGroup(run);
		if (append)
		{
			created.Append(second);
		}
		else
		{
			created.Prepend(second);
		}
		return created;
	}
}
