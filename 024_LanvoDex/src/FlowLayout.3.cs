/*
 * Rebuilds a document flow's items into larger text groups and applies page formatting.
 * LayoutUntilStable repeats three steps until none of them changes anything. GroupRuns turns
 * chains of mergeable blocks into TextGroups. MergeNeighbours folds nearby compatible items into
 * one item, starting from the widest lines. JoinIntoGroups moves remaining blocks into the leading
 * or trailing part of an adjacent TextGroup. PaperFormat sets a writer's page size from its Width
 * and Height attributes, visits its children and then ends the page.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FlowLayout
{
	/// <summary>
	/// Each pass runs all three steps between BeginLayout and EndLayout. Because the change flags
	/// are ORed together, a change from any one step forces another full pass.
	/// </summary>
	internal static void LayoutUntilStable(DocumentFlow flow)
	{
		while (true)
		{
			bool changed = false;
			flow.BeginLayout();
			changed |= GroupRuns(flow);
			changed |= MergeNeighbours(flow);
			changed |= JoinIntoGroups(flow);
			flow.EndLayout();
			if (!changed)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Saves the width held in Defaults, swaps in the given width for the layout, then restores the
	/// saved value.
	/// </summary>
	internal static void LayoutWithWidth(DocumentFlow flow, float width)
	{
		float num = Defaults.GetWidth();
		Defaults.SetWidth(width);
		LayoutUntilStable(flow);
		Defaults.SetWidth(num);
	}

	/// <summary>
	/// A run starts at one item and grows while ShouldMerge holds between the last accepted block
	/// and the next one. For example, with blocks A,B,C,D where A-B and B-C merge but C-D do not,
	/// A's block becomes a TextGroup of A,B,C and D starts a new run.
	/// </summary>
	private static bool GroupRuns(DocumentFlow flow)
	{
		bool changed = false;
		IStateMachine machine = flow.CreateStateMachine();
		while (machine.IsRunning())
		{
			bool grouped = false;
			if (machine.MoveNext())
			{
				ElementGroup group = new ElementGroup();
				Item first = machine.Current();
				// When merging is enabled, a first block with no letter in its first two
				// characters is passed over, and the run starts at the following item.
				if (Defaults.MergeEnabled && !StartsWithLetter(first.GetBlock()))
				{
					if (!machine.MoveNext())
					{
						continue;
					}
					first = machine.Current();
				}
				Item previous = first;
				while (machine.MoveNext())
				{
					Item next = machine.Current();
					if (Defaults.ShouldMerge(previous.GetBlock(), next.GetBlock()))
					{
						group.Add(next);
						previous = next;
						continue;
					}
					// A break in the chain closes the current run. A run of a single item leaves
					// its block unchanged because the group is empty.
					if (!group.IsEmpty())
					{
						grouped = true;
						group.AddFirst(first);
						first.SetBlock(new TextGroup(group));
						group.Clear();
					}
					first = next;
					previous = first;
				}
				// Closes a run that is still open when the state machine runs out of items.
				if (!group.IsEmpty())
				{
					grouped = true;
					group.AddFirst(first);
					first.SetBlock(new TextGroup(group));
					group.Clear();
				}
			}
			changed |= grouped;
		}
		flow.EndLayout();
		return changed;
	}

	/// <summary>
	/// Checks the first two characters for a letter, so "(a" gives true, "12" gives false, and an
	/// empty text or a single non-letter character gives false.
	/// </summary>
	private static bool StartsWithLetter(Block2 block)
	{
		if (block.GetText().Length > 0 && char.IsLetter(block.GetText()[0]))
		{
			return true;
		}
		if (block.GetText().Length <= 1)
		{
			return false;
		}
		return char.IsLetter(block.GetText()[1]);
	}

	/// <summary>
	/// Pass 0 searches following items and pass 1 searches preceding items, both within distance 1.
	/// The item's block goes into the first neighbouring TextGroup that accepts it, and the item is
	/// then removed.
	/// </summary>
	private static bool JoinIntoGroups(DocumentFlow flow)
	{
		bool changed = false;
		foreach (Item item in flow)
		{
			bool joined = false;
			Block2 block = item.GetBlock();
			float distance = 1f;
			for (int pass = 0; pass <= 1; pass++)
			{
				ElementGroup neighbours = (pass == 0) ? flow.FindFollowing(item, distance, distance) : flow.FindPreceding(item, distance, distance);
				foreach (Item neighbour in neighbours)
				{
					TextGroup group = neighbour.GetBlock() as TextGroup;
					if (group == null)
					{
						continue;
					}
					TextGroup blockGroup = block as TextGroup;
					if (blockGroup != null)
					{
						// A block that is itself a group is skipped for preceding neighbours if it
						// has trailing content, and for following neighbours if it has leading
						// content.
						if (blockGroup.GetHasTrailing() && pass == 1)
						{
							continue;
						}
						if (blockGroup.GetHasLeading() && pass == 0)
						{
							continue;
						}
					}
					if (!JoinInto(block, group, pass == 1, flow))
					{
						continue;
					}
					joined = true;
					neighbour.SetBlock(group);
					item.Remove();
					break;
				}
			}
			changed |= joined;
		}
		return changed;
	}

	/// <summary>
	/// The group as a whole must pass CanJoin first. The join then succeeds on the first child
	/// fragment that is both compatible and joinable with the block.
	/// </summary>
	private static bool JoinInto(Block2 block, TextGroup group, bool atStart, DocumentFlow flow)
	{
		if (!Defaults.CanJoin(block, group))
		{
			return false;
		}
		for (int i = 0; i < group.GetCount(); i++)
		{
			Fragment fragment = (Fragment)((Cell)group).GetChild(i);
			if (Defaults.AreCompatible(fragment, block) && Defaults.CanJoin((Block2)fragment, block, flow))
			{
				if (atStart)
				{
					group.AddToLeading(block);
				}
				else
				{
					group.AddToTrailing(block);
				}
				return true;
			}
		}
		return false;
	}

	private static ArrayList GetItemsByWidth(DocumentFlow flow)
	{
		ArrayList arrayList = new ArrayList();
		float[] array = new float[flow.GetLineCount()];
		for (int i = 0; i < flow.GetLineCount(); i++)
		{
			array[i] = flow.GetLine(i).GetBounds().Width;
		}
		int[] array2 = FormatValues.SortIndices(array);
		for (int j = 0; j < flow.GetLineCount(); j++)
		{
			int line = array2[flow.GetLineCount() - 1 - j];
			for (int k = 0; k < flow.GetLine(line).GetCount(); k++)
			{
				arrayList.Add(flow.GetItem(line, k));
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Each item absorbs compatible, joinable items within Tolerance after it. When
	/// GetSearchBackward is set, it also absorbs items before it. Each absorbed item is removed.
	/// </summary>
	private static bool MergeNeighbours(DocumentFlow flow)
	{
		bool changed = false;
		foreach (Item item in GetItemsByWidth(flow))
		{
			bool merged = false;
			foreach (Item next in flow.FindFollowing(item, Defaults.Tolerance, Defaults.Tolerance))
			{
				if (!Defaults.AreCompatible(item.GetBlock(), next.GetBlock()) || !Defaults.CanJoin(item.GetBlock(), next.GetBlock(), flow))
				{
					continue;
				}
				TextGroup group = next.GetBlock() as TextGroup;
				if (group != null && group.GetHasLeading())
				{
					continue;
				}
				// The block in the wider container becomes the merge target, but the result is
				// always stored on item.
				if (IsNarrower(item, next))
				{
					item.SetBlock(Merge(next.GetBlock(), item.GetBlock(), false));
				}
				else
				{
					item.SetBlock(Merge(item.GetBlock(), next.GetBlock(), true));
				}
				next.Remove();
			}
			if (flow.GetSearchBackward())
			{
				foreach (Item previous in flow.FindPreceding(item, Defaults.Tolerance, Defaults.Tolerance))
				{
					if (!Defaults.AreCompatible(item.GetBlock(), previous.GetBlock()) || !Defaults.CanJoin(item.GetBlock(), previous.GetBlock(), flow))
					{
						continue;
					}
					TextGroup group = previous.GetBlock() as TextGroup;
					if (group != null && group.GetHasTrailing())
					{
						continue;
					}
					if (IsNarrower(item, previous))
					{
						item.SetBlock(Merge(previous.GetBlock(), item.GetBlock(), true));
					}
					else
					{
						item.SetBlock(Merge(item.GetBlock(), previous.GetBlock(), false));
					}
					previous.Remove();
				}
			}
			changed |= merged;
		}
		return changed;
	}

	/// <summary>
	/// Equal widths count as not narrower, so in that case item's own block becomes the target.
	/// </summary>
	private static bool IsNarrower(Item first, Item second)
	{
		RectangleF rectangleF = first.GetContainer().GetBounds();
		return rectangleF.Width < second.GetContainer().GetBounds().Width;
	}

	/// <summary>
	/// A TextGroup target is extended in place. A Fragment target is wrapped in a new TextGroup.
	/// Any other block type throws InvalidOperationException.
	/// </summary>
	private static Block2 Merge(Block2 target, Block2 other, bool atStart)
	{
		TextGroup group = target as TextGroup;
		if (group != null)
		{
			if (atStart)
			{
				group.AddToLeading(other);
			}
			else
			{
				group.AddToTrailing(other);
			}
			return target;
		}
		Fragment fragment = target as Fragment;
		if (fragment == null)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("", 8));
		}
		TextGroup created = new TextGroup(fragment);
		if (atStart)
		{
			created.AddToLeading(other);
		}
		else
		{
			created.AddToTrailing(other);
		}
		return created;
	}
}

internal class PaperFormat : BaseVisitor
{
	internal PaperFormat(FormatAttributes attributes)
		: base(attributes)
	{
	}

	/// <summary>
	/// Width and Height are required, otherwise ArgumentException is thrown. When TopMargin is
	/// present, the whole attribute set is also passed to SetPageSize. Children are visited after
	/// the page size is set and before EndPage.
	/// </summary>
	internal override void Visit(DocumentWriterBase writer)
	{
		if (!GetAttributes().HasAttribute(FormatAttributeEnum.Width) || !GetAttributes().HasAttribute(FormatAttributeEnum.Height))
		{
			throw new ArgumentException(PdfNamedAction.GetString("", 15) + ToString());
		}
		if (GetAttributes().HasAttribute(FormatAttributeEnum.TopMargin))
		{
			writer.SetPageSize((float)GetAttributes().GetAttribute(FormatAttributeEnum.Width), (float)GetAttributes().GetAttribute(FormatAttributeEnum.Height), GetAttributes());
		}
		else
		{
			writer.SetPageSize((float)GetAttributes().GetAttribute(FormatAttributeEnum.Width), (float)GetAttributes().GetAttribute(FormatAttributeEnum.Height));
		}
		foreach (BaseVisitor child in this)
		{
			child.Visit(writer);
		}
		writer.EndPage();
	}

	/// <summary>
	/// Uses the same required attributes as Visit and returns them as a SizeF without touching any
	/// writer.
	/// </summary>
	internal SizeF GetSize()
	{
		if (!GetAttributes().HasAttribute(FormatAttributeEnum.Width) || !GetAttributes().HasAttribute(FormatAttributeEnum.Height))
		{
			throw new ArgumentException(PdfNamedAction.GetString("", 6));
		}
		return new SizeF((float)GetAttributes().GetAttribute(FormatAttributeEnum.Width), (float)GetAttributes().GetAttribute(FormatAttributeEnum.Height));
	}
}
