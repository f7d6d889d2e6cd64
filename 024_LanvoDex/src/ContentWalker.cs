/*
 * Runs an element visitor that picks out horizontal LayoutBuilder elements whose first child has
 * yez() equal to 2, treating that child's first part as a header of key entries and its second
 * part as a body. TryCollectGroups turns the header entries into runs of FormatKeyProvider
 * objects, and sends entries it cannot read into a separate builder that is visited later. Each
 * body cell is then matched against those providers by strong vertical alignment. Unmatched cells
 * flush _pendingGroups into ljo.lkc() and go through normal visiting. Any element not handled this
 * way falls back to base.ljp.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ContentWalker : ElementVisitor
{
	private const int MaxKeyValue = 32767;

	private readonly ContextWalker _contextWalker;

	/// <summary>
	/// Holds ElementGroup items for ljo.lkc(). FlushPendingGroups clears it after copying, so each
	/// queued group is added only once.
	/// </summary>
	private readonly ArrayList _pendingGroups = new ArrayList();

	private int _defaultKey;

	internal ContentWalker(ElementVisitor next, DocumentContext2 context)
		: base(next, context)
	{
		_contextWalker = new ContextWalker(context);
	}

	/// <summary>
	/// Chains a new ContextWalker as the next visitor in the chain.
	/// </summary>
	internal ContentWalker(DocumentContext2 context)
		: this(new ContextWalker(context), context)
	{
	}

	internal override bool ljp(Element3 element)
	{
		bool result = false;
		LayoutBuilder builder = element as LayoutBuilder;
		// Because of short-circuit evaluation, lhv(0) is read only for horizontal builders.
		if (builder != null && builder.IsHorizontal() && builder.lhv(0).yez() == 2)
		{
			result = ProcessBuilder(builder);
		}
		if (!result)
		{
			result = base.ljp(element);
		}
		else
		{
			// Pending groups are added before the static ElementVisitor.ljp call, so they come
			// ahead of anything it adds.
			FlushPendingGroups();
			ElementVisitor.ljp(builder, ljo);
		}
		return result;
	}

	private void FlushPendingGroups()
	{
		if (_pendingGroups.Count <= 0)
		{
			return;
		}
		foreach (ElementGroup item in _pendingGroups)
		{
			ljo.lkc().Add(item);
		}
		_pendingGroups.Clear();
	}

	private bool ProcessBuilder(LayoutBuilder builder)
	{
		bool result = false;
		// The header is part 0 of lhv(0) and the body is part 1. If the header is not an
		// ElementSequence, the method returns false and the element gets base handling.
		ElementSequence header = builder.lhv(0).ldg(0) as ElementSequence;
		if (header != null)
		{
			LayoutBuilder skipped = new LayoutBuilder(true);
			ArrayList groups;
			if (TryCollectGroups(header, out groups, skipped))
			{
				ElementContainer body = builder.lhv(0).ldg(1) as ElementContainer;
				if (body != null)
				{
					result = ProcessContainer(body, groups);
				}
				// Unreadable header entries are visited even when the body is missing, but only
				// once at least one group was collected.
				if (skipped.CountElements() != 0)
				{
					base.ljp(skipped);
				}
			}
		}
		return result;
	}

	private bool ProcessContainer(ElementContainer container, ArrayList groups)
	{
		bool result = false;
		ElementSequence sequence = container as ElementSequence;
		if (sequence != null)
		{
			// Each segment is either matched or passed to the base visitor. The result reflects
			// only the last segment.
			foreach (CellCursor item in new ElementContainer(PolylineSimplifier.GetSegments(sequence)))
			{
				ArrayList matches = FindMatchingProviders(item.Current(), groups);
				if (matches == null)
				{
					FlushPendingGroups();
					item.Current().lhk(container.lhj().lhj());
					result = base.ljp(item.Current());
				}
				else
				{
					ArrayList matchGroups = new ArrayList();
					matchGroups.Add(matches);
					item.Current().lhk(sequence.lhj());
					result = ApplyGroups((ElementSequence)item.Current(), matchGroups);
				}
			}
		}
		else
		{
			LayoutBuilder builder = container as LayoutBuilder;
			if (builder != null)
			{
				result = ProcessBuilderCells(builder, groups);
			}
		}
		return result;
	}

	private bool ApplyGroups(ElementSequence sequence, ArrayList groups)
	{
		return true;
	}

	private bool ProcessBuilderCells(LayoutBuilder builder, ArrayList groups)
	{
		bool result = false;
		PageLayoutHelper.LayoutPage(builder);
		foreach (CellCursor item in builder)
		{
			// Matches are looked up before the lhk call on the next line, so that call cannot
			// affect them.
			ArrayList matches = FindMatchingProviders(item.Current(), groups);
			item.Current().lhk(item.Current().lhj().lhj());
			if (matches == null)
			{
				FlushPendingGroups();
				item.Current().lhk(builder.lhj().lhj());
				ElementVisitor.ljp(item.Current(), ljo);
				// After the recursive visit, lhk(builder) is set on the cell again.
				result = ljp(item.Current());
				item.Current().lhk(builder);
			}
			else if (item.Current() is ElementSequence)
			{
				ArrayList matchGroups = new ArrayList();
				matchGroups.Add(matches);
				result = ApplyGroups((ElementSequence)item.Current(), matchGroups);
			}
			else if (item.Current() is LayoutBuilder)
			{
				ArrayList matchGroups = new ArrayList();
				matchGroups.Add(matches);
				ElementSequence sequence = new ElementSequence();
				sequence.lhk(item.Current().lhj());
				ApplyGroups(sequence, matchGroups);
				result = ljp(item.Current());
				DocumentContext2 context = ljo;
				RectangleF rectangleF = item.Current().lji();
				// The value passed to lke is the cell's bottom minus its lhj() element's top. For
				// example, a bottom of 120 and a Y of 40 give 80.
				float num = rectangleF.Bottom;
				rectangleF = item.Current().lhj().lji();
				context.lke(num - rectangleF.Y);
			}
		}
		return result;
	}

	/// <summary>
	/// Concatenates matches from all groups in group order. For example, with groups [[A,B],[C]]
	/// where A and C align, the result is [A,C]. Returns null rather than an empty list when
	/// nothing matched, and callers test for that null.
	/// </summary>
	private ArrayList FindMatchingProviders(Element3 element, ArrayList groups)
	{
		ArrayList arrayList = null;
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList matches = MatchProviders((ArrayList)groups[i], element);
			if (matches != null)
			{
				if (arrayList == null)
				{
					arrayList = new ArrayList();
				}
				arrayList.AddRange(matches);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Throws InvalidOperationException for an empty group or a non-provider entry. Returns null
	/// when no provider aligns.
	/// </summary>
	private static ArrayList MatchProviders(ArrayList providers, Element3 element)
	{
		ArrayList arrayList = null;
		if (providers.Count == 0)
		{
			throw new InvalidOperationException(spr5140.ynt(1115));
		}
		for (int i = 0; i < providers.Count; i++)
		{
			FormatKeyProvider provider = providers[i] as FormatKeyProvider;
			if (provider == null)
			{
				throw new InvalidOperationException(spr5140.ynt(1115));
			}
			if (BoxRelations.IsVerticallyAlignedStrongly(provider.asrn(), element))
			{
				if (arrayList == null)
				{
					arrayList = new ArrayList();
				}
				arrayList.Add(provider);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Scans from index 0 and stops at the first entry whose yez() is not 1. For providers P1, P2
	/// and P3, where P2.asrn(P1) is true and P3.asrn(P2) is false, the groups are [[P1,P2],[P3]].
	/// </summary>
	private bool TryCollectGroups(ElementSequence sequence, out ArrayList groups, LayoutBuilder skipped)
	{
		groups = new ArrayList();
		int index = -1;
		ArrayList current = new ArrayList();
		while (++index < sequence.Count())
		{
			if (sequence.lhv(index).yez() != 1)
			{
				break;
			}
			ArrayList keys;
			FormatKeyProvider provider = ReadProvider(sequence, index, out keys);
			if (provider == null)
			{
				skipped.Add(sequence.lhv(index).ewd(0));
			}
			else if (current.Count == 0)
			{
				current.Add(provider);
			}
			else if (provider.asrn((FormatKeyProvider)current[current.Count - 1]))
			{
				current.Add(provider);
			}
			else
			{
				groups.Add(current);
				current = new ArrayList();
				current.Add(provider);
			}
		}
		if (current.Count != 0)
		{
			groups.Add(current);
		}
		return groups.Count != 0;
	}

	/// <summary>
	/// Tries the asrp overload without keys first. If no overload accepts the text, the result is
	/// null.
	/// </summary>
	private FormatKeyProvider ReadProvider(ElementSequence sequence, int index, out ArrayList keys)
	{
		FormatKeyProvider result = null;
		keys = null;
		if (FormatKeyProvider.asrp(sequence.lhv(index).ewd(0).ToText()))
		{
			result = new FormatKeyProvider(sequence.lhv(index).ewd(0), _defaultKey);
		}
		else if (FormatKeyProvider.asrp(sequence.lhv(index).ewd(0).ToText(), out keys))
		{
			result = new FormatKeyProvider(sequence.lhv(index).ewd(0), keys);
		}
		// A key list with any key out of range discards the provider, so TryCollectGroups treats
		// that entry as skipped.
		if (keys != null && !AreKeysInRange(keys))
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// An empty list passes. For [5, 40000], the second key fails the check and the method returns
	/// false.
	/// </summary>
	private bool AreKeysInRange(ArrayList keys)
	{
		bool result = true;
		foreach (int item in keys)
		{
			if (item > 32767)
			{
				result = false;
				break;
			}
		}
		return result;
	}
}
