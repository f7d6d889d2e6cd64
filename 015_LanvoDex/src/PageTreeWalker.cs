/*
 * Walks layout elements and treats a flipped builder whose first item has Kind 2 as a list. The
 * first child of that item holds markers, which are parsed into runs of levels. The second child
 * holds content, whose items are matched to those levels by geometry. Unmatched items go to the
 * base handler after pending spans are flushed into the context. Any other element goes straight
 * to the base handler.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class PageTreeWalker : ElementHandler
{
	/// <summary>
	/// Upper bound for a parsed level number; a marker holding a larger number, e.g. 40000, is
	/// rejected.
	/// </summary>
	private const int MaxLevelNumber = 32767;

	private readonly ElementProcessor processor;

	private int levelStart;

	private readonly ArrayList pendingSpans = new ArrayList();

	internal PageTreeWalker(ElementHandler parent, LayoutContext2 context)
		: base(parent, context)
	{
		processor = new ElementProcessor(context);
	}

	internal PageTreeWalker(LayoutContext2 context)
		: this(new ElementProcessor(context), context)
	{
	}

	/// <summary>
	/// Pending spans are flushed and the baseline applied only when list handling succeeds;
	/// otherwise, even for a flipped Kind 2 builder, the element falls back to base.Handle.
	/// </summary>
	internal override bool Process(LayoutElement element)
	{
		bool handled = false;
		PageLayoutBuilder builder = element as PageLayoutBuilder;
		if (builder != null && builder.IsFlipped && builder.ItemAt(0).Kind == 2)
		{
			handled = HandleList(builder);
		}
		if (handled)
		{
			FlushPending();
			ElementHandler.ApplyBaseline(builder, Context);
		}
		else
		{
			handled = base.Handle(element);
		}
		return handled;
	}

	private void FlushPending()
	{
		foreach (FormatContainer item in pendingSpans)
		{
			Context.Spans.Add(item);
		}
		pendingSpans.Clear();
	}

	private bool HandleList(PageLayoutBuilder builder)
	{
		bool result = false;
		// Unless GetChild(0) of the first item is an ElementList3, the builder is reported
		// unhandled.
		ElementList3 markers = builder.ItemAt(0).GetChild(0) as ElementList3;
		if (markers != null)
		{
			// Collects marker entries that ParseLevel cannot read; they reach base.Handle only
			// when at least one group formed.
			PageLayoutBuilder rejected = new PageLayoutBuilder(true);
			ArrayList groups;
			if (CollectLevels(markers, out groups, rejected))
			{
				ContentNode2 content = builder.ItemAt(0).GetChild(1) as ContentNode2;
				if (content != null)
				{
					result = HandleContent(content, groups);
				}
				if (rejected.ItemCount != 0)
				{
					base.Handle(rejected);
				}
			}
		}
		return result;
	}

	private bool HandleContent(ContentNode2 node, ArrayList groups)
	{
		bool result = false;
		ElementList3 list = node as ElementList3;
		if (list != null)
		{
			// Items come from a simplified copy of the list. Matched items are reparented to the
			// list's parent, and unmatched ones to the node's grandparent. result keeps only the
			// last item's outcome.
			foreach (ItemLocation item in new ContentNode2(StrokeSimplifier.Simplify(list)))
			{
				ArrayList levels = FindLevels(item.Item, groups);
				if (levels == null)
				{
					FlushPending();
					item.Item.Parent = node.Parent.Parent;
					result = base.Handle(item.Item);
				}
				else
				{
					ArrayList matched = new ArrayList();
					matched.Add(levels);
					item.Item.Parent = list.Parent;
					result = ApplyLevels((ElementList3)item.Item, matched);
				}
			}
		}
		else
		{
			PageLayoutBuilder builder = node as PageLayoutBuilder;
			if (builder != null)
			{
				result = HandleItems(builder, groups);
			}
		}
		return result;
	}

	private bool ApplyLevels(ElementList3 list, ArrayList levels)
	{
		bool result = true;
		return result;
	}

	private bool HandleItems(PageLayoutBuilder builder, ArrayList groups)
	{
		bool result = false;
		ElementLayoutHelper.LayoutVertically2(builder);
		foreach (ItemLocation current in builder)
		{
			ArrayList levels = FindLevels(current.Item, groups);
			// Every item first moves up one level. An unmatched item is then handled under the
			// builder's grandparent and re-attached to the builder afterwards.
			current.Item.Parent = current.Item.Parent.Parent;
			if (levels == null)
			{
				FlushPending();
				current.Item.Parent = builder.Parent.Parent;
				ElementHandler.ApplyBaseline(current.Item, Context);
				result = Handle(current.Item);
				current.Item.Parent = builder;
			}
			else if (current.Item is ElementList3)
			{
				ArrayList matched = new ArrayList();
				matched.Add(levels);
				result = ApplyLevels((ElementList3)current.Item, matched);
			}
			else if (current.Item is PageLayoutBuilder)
			{
				// A nested builder gets an empty ElementList3 carrying its levels, then is handled
				// recursively. Context.Baseline becomes its bottom minus its parent's top, e.g.
				// Bottom 140 and parent Y 100 give 40.
				ArrayList matched = new ArrayList();
				matched.Add(levels);
				ElementList3 list = new ElementList3();
				list.Parent = current.Item.Parent;
				ApplyLevels(list, matched);
				result = Handle(current.Item);
				Context.Baseline = current.Item.Bounds.Bottom - current.Item.Parent.Bounds.Y;
			}
		}
		return result;
	}

	/// <summary>
	/// Concatenates, in group order, every level whose source matches the element. Returns null
	/// when none match, which callers read as "not part of the list".
	/// </summary>
	private ArrayList FindLevels(LayoutElement element, ArrayList groups)
	{
		ArrayList result = null;
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList levels = MatchLevels((ArrayList)groups[i], element);
			if (levels != null)
			{
				if (result == null)
				{
					result = new ArrayList();
				}
				result.AddRange(levels);
			}
		}
		return result;
	}

	private static ArrayList MatchLevels(ArrayList group, LayoutElement element)
	{
		ArrayList result = null;
		// Empty groups and non-ListLevel entries throw, since CollectLevels only builds non-empty
		// groups of ListLevel.
		if (group.Count == 0)
		{
			throw new InvalidOperationException(PdfNamedAction.b("뵥좮혶렸벰댪ᕨ쯪䱬駮䩰䵲ᑴ뭶ᵸ쵺椼꥾ߌ琘⡖㩘᭚昜嵞痠獢梤ﱦ彨ﱪ㥬㵮렰녲", 18));
		}
		for (int i = 0; i < group.Count; i++)
		{
			ListLevel level = group[i] as ListLevel;
			if (level == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("뵥좮혶렸벰댪ᕨ쯪䱬駮䩰䵲ᑴ뭶ᵸ쵺椼꥾ߌ琘⡖㩘᭚昜嵞痠獢梤ﱦ彨ﱪ㥬㵮렰녲", 18));
			}
			if (!GeometryComparer.Matches(level.Source, element))
			{
				continue;
			}
			if (result == null)
			{
				result = new ArrayList();
			}
			result.Add(level);
		}
		return result;
	}

	/// <summary>
	/// Scans entries until one has a Kind other than 1. A level joins the current group while it
	/// continues that group's last level; otherwise a new group starts. For example, levels L1, L2,
	/// L3 where only L2 continues L1 give [L1, L2] and [L3]. Unparsable entries go to rejected.
	/// Returns true when any group exists.
	/// </summary>
	private bool CollectLevels(ElementList3 list, out ArrayList groups, PageLayoutBuilder rejected)
	{
		groups = new ArrayList();
		ArrayList group = new ArrayList();
		for (int i = 0; i < list.Count; i++)
		{
			if (list.ItemAt(i).Kind != 1)
			{
				break;
			}
			ArrayList numbers;
			ListLevel level = ParseLevel(list, i, out numbers);
			if (level == null)
			{
				rejected.Add(list.ItemAt(i).GetChild(0));
				continue;
			}
			if (group.Count == 0)
			{
				group.Add(level);
				continue;
			}
			if (level.IsContinuationOf((ListLevel)group[group.Count - 1]))
			{
				group.Add(level);
				continue;
			}
			groups.Add(group);
			group = new ArrayList();
			group.Add(level);
		}
		if (group.Count != 0)
		{
			groups.Add(group);
		}
		return groups.Count != 0;
	}

	private ListLevel ParseLevel(ElementList3 list, int index, out ArrayList numbers)
	{
		ListLevel result = null;
		numbers = null;
		// A valid marker name starts a level at levelStart. Otherwise the name is parsed into
		// numbers; if both fail, the result is null.
		if (ListLevel.IsValidMarker(list.ItemAt(index).GetChild(0).Name))
		{
			result = new ListLevel(list.ItemAt(index).GetChild(0), levelStart);
		}
		else if (ListLevel.TryParseLevels(list.ItemAt(index).GetChild(0).Name, out numbers))
		{
			result = new ListLevel(list.ItemAt(index).GetChild(0), numbers);
		}
		// Only numbers parsed from the name are range-checked; any value above MaxLevelNumber
		// discards the level.
		if (numbers != null && !AreWithinLimit(numbers))
		{
			result = null;
		}
		return result;
	}

	private bool AreWithinLimit(ArrayList numbers)
	{
		bool result = true;
		foreach (object number in numbers)
		{
			if ((int)number > MaxLevelNumber)
			{
				result = false;
				break;
			}
		}
		return result;
	}
}
