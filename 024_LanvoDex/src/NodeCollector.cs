/*
 * Intercepts frames whose first child has kind 2 and splits the leading kind-1 entries of that
 * child's first part into runs of list sources. It then sends each node of the second part either
 * on through the base handling or into a matched-group path. A source joins the current run when
 * its aorb against the run's last source is true; otherwise it starts a new run. Entries that
 * yield no source go into a leftovers frame, which is passed to the base handler. Anything in the
 * pending list is added to the page before an unmatched node is passed on.
 */
using System;

internal class NodeCollector : ElementContext
{
	/// <summary>
	/// CreateSource drops any entry with a value above this.
	/// </summary>
	private const int MaxValue = 32767;

	private readonly NodeFactory factory;

	/// <summary>
	/// Passed to IListSource when a caption matches the single-argument aord test.
	/// </summary>
	private int sourceLevel;

	/// <summary>
	/// Visitors waiting to be added to ldf.Page(); FlushPending empties it.
	/// </summary>
	private readonly System.Collections.ArrayList pending = new System.Collections.ArrayList();

	internal NodeCollector(ElementContext parent, PageLayoutContext context)
		: base(parent, context)
	{
		factory = new NodeFactory(context);
	}

	internal NodeCollector(PageLayoutContext context)
		: this(new NodeFactory(context), context) { }

	/// <summary>
	/// Only frames with lcy() true and a first child of kind 2 are tried. If CollectFrame reports
	/// success, pending visitors are flushed and the frame goes to the static ldg with ldf.
	/// Otherwise base.ldg handles it.
	/// </summary>
	internal override bool __n5feceb66ffc86f38d952786c(LayoutElement element)
	{
		bool handled = false;
		FrameElement frame = element as FrameElement;
		if (frame != null && frame.lcy() && frame.lbm(0).wty() == 2)
		{
			handled = CollectFrame(frame);
		}
		if (handled)
		{
			FlushPending();
			ElementContext.ldg(frame, ldf);
			return handled;
		}
		return base.ldg(element);
	}

	/// <summary>
	/// Adds the visitors in list order, then clears the list so a later flush cannot add them
	/// twice.
	/// </summary>
	private void FlushPending()
	{
		foreach (FormatVisitorBase visitor in pending)
		{
			ldf.Page().Add(visitor);
		}
		if (pending.Count != 0)
		{
			pending.Clear();
		}
	}

	/// <summary>
	/// Needs a ChildCollection as the first part and at least one run. The result comes from
	/// ProcessNodes on the second part and is false if that part is not a NodeList.
	/// </summary>
	private bool CollectFrame(FrameElement frame)
	{
		bool result = false;
		ChildCollection children = frame.lbm(0).__n5feceb66ffc86f38d952786c(0) as ChildCollection;
		if (children != null)
		{
			FrameElement leftovers = new FrameElement(true);
			System.Collections.ArrayList groups;
			if (SplitIntoGroups(children, out groups, leftovers))
			{
				NodeList rest = frame.lbm(0).__n5feceb66ffc86f38d952786c(1) as NodeList;
				if (rest != null)
				{
					result = ProcessNodes(rest, groups);
				}
				// Leftovers reach the base handler only when the frame holds something.
				if (leftovers.lcf() != 0)
				{
					base.ldg(leftovers);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The result is the value from the last item handled, or false if nodes is neither a
	/// ChildCollection nor a FrameElement.
	/// </summary>
	private bool ProcessNodes(NodeList nodes, System.Collections.ArrayList groups)
	{
		bool result = false;
		ChildCollection children = nodes as ChildCollection;
		if (children != null)
		{
			NodeList converted = new NodeList(NodeConverter.aoqs(children));
			foreach (ComponentItem item in converted)
			{
				System.Collections.ArrayList matches = CollectMatches(item.nlo(), groups);
				if (matches == null)
				{
					FlushPending();
					// An unmatched item is lifted to its grandparent before base handling.
					item.nlo().SetParent(nodes.Parent().Parent());
					result = base.ldg(item.nlo());
				}
				else
				{
					System.Collections.ArrayList wrapped = new System.Collections.ArrayList();
					// Matches are wrapped as one group so ProcessChildren gets the same
					// list-of-lists shape as groups.
					wrapped.Add(matches);
					item.nlo().SetParent(children.Parent());
					result = ProcessChildren((ChildCollection)item.nlo(), wrapped);
				}
			}
			return result;
		}
		FrameElement frame = nodes as FrameElement;
		if (frame != null)
		{
			result = ProcessFrame(frame, groups);
		}
		return result;
	}

	private bool ProcessChildren(ChildCollection children, System.Collections.ArrayList groups)
	{
		return true;
	}

	private bool ProcessFrame(FrameElement frame, System.Collections.ArrayList groups)
	{
		bool result = false;
		NodeWalker.wui(frame);
		foreach (ComponentItem item in frame)
		{
			System.Collections.ArrayList matches = CollectMatches(item.nlo(), groups);
			// Each item is moved up to its grandparent before the branch below runs.
			item.nlo().SetParent(item.nlo().Parent().Parent());
			if (matches == null)
			{
				FlushPending();
				item.nlo().SetParent(frame.Parent().Parent());
				ElementContext.ldg(item.nlo(), ldf);
				result = this.ldg(item.nlo());
				// Restores the frame as parent after handling.
				item.nlo().SetParent(frame);
			}
			else if (item.nlo() is ChildCollection)
			{
				System.Collections.ArrayList wrapped = new System.Collections.ArrayList();
				wrapped.Add(matches);
				result = ProcessChildren((ChildCollection)item.nlo(), wrapped);
			}
			else if (item.nlo() is FrameElement)
			{
				System.Collections.ArrayList wrapped = new System.Collections.ArrayList();
				wrapped.Add(matches);
				ChildCollection holder = new ChildCollection();
				holder.SetParent(item.nlo().Parent());
				ProcessChildren(holder, wrapped);
				result = this.ldg(item.nlo());
				// Height runs from the parent's top to the item's bottom; for example, a bottom of
				// 150 and a parent Y of 100 give 50.
				float height = item.nlo().Bounds().Bottom - item.nlo().Parent().Bounds().Y;
				ldf.SetZoom(height);
			}
		}
		return result;
	}

	/// <summary>
	/// Concatenates the matches of every group in group order. It returns null when no group
	/// matches, including when groups is empty, and callers test that null to pick the unmatched
	/// path.
	/// </summary>
	private System.Collections.ArrayList CollectMatches(LayoutElement element, System.Collections.ArrayList groups)
	{
		System.Collections.ArrayList result = null;
		for (int i = 0; i < groups.Count; i++)
		{
			System.Collections.ArrayList matches = FilterGroup((System.Collections.ArrayList)groups[i], element);
			if (matches != null)
			{
				if (result == null)
				{
					result = new System.Collections.ArrayList();
				}
				result.AddRange(matches);
			}
		}
		return result;
	}

	/// <summary>
	/// Throws on an empty group or on a non-IListSource entry. Keeps the sources whose aorb()
	/// passes FloatHelper.akpa for the element, and returns null if none do.
	/// </summary>
	private static System.Collections.ArrayList FilterGroup(System.Collections.ArrayList group, LayoutElement element)
	{
		System.Collections.ArrayList result = null;
		if (group.Count == 0)
		{
			throw new System.InvalidOperationException(sprlibnetspired.tb2d(2755714262u, 3673493289u));
		}
		for (int i = 0; i < group.Count; i++)
		{
			IListSource source = group[i] as IListSource;
			if (source == null)
			{
				throw new System.InvalidOperationException(sprlibnetspired.tb2d(2755714262u, 3673493289u));
			}
			if (FloatHelper.akpa(source.aorb(), element))
			{
				if (result == null)
				{
					result = new System.Collections.ArrayList();
				}
				result.Add(source);
			}
		}
		return result;
	}

	/// <summary>
	/// Scans from index 0 and stops at the first child whose kind is not 1. For sources A, B and C,
	/// where B.aorb(A) is true and C.aorb(B) is false, the groups are [[A, B], [C]]. A null source
	/// goes to leftovers without ending the current run. Returns true only if a group exists.
	/// </summary>
	private bool SplitIntoGroups(ChildCollection children, out System.Collections.ArrayList groups, FrameElement leftovers)
	{
		groups = new System.Collections.ArrayList();
		System.Collections.ArrayList current = new System.Collections.ArrayList();
		for (int index = 0; index < children.lcd(); index++)
		{
			if (children.lbm(index).wty() != 1)
			{
				break;
			}
			System.Collections.ArrayList values;
			IListSource source = CreateSource(children, index, out values);
			if (source == null)
			{
				leftovers.Add(children.lbm(index).__n5feceb66ffc86f38d952786c(0));
			}
			else if (current.Count == 0)
			{
				current.Add(source);
			}
			else if (source.aorb((IListSource)current[current.Count - 1]))
			{
				current.Add(source);
			}
			else
			{
				groups.Add(current);
				current = new System.Collections.ArrayList();
				current.Add(source);
			}
		}
		if (current.Count != 0)
		{
			groups.Add(current);
		}
		return groups.Count != 0;
	}

	private IListSource CreateSource(ChildCollection children, int index, out System.Collections.ArrayList values)
	{
		IListSource result = null;
		values = null;
		// The single-argument test is tried first; the values overload is used only if it fails.
		if (IListSource.aord(children.lbm(index).__n5feceb66ffc86f38d952786c(0).Caption()))
		{
			result = new IListSource(children.lbm(index).__n5feceb66ffc86f38d952786c(0), sourceLevel);
		}
		else if (IListSource.aord(children.lbm(index).__n5feceb66ffc86f38d952786c(0).Caption(), out values))
		{
			result = new IListSource(children.lbm(index).__n5feceb66ffc86f38d952786c(0), values);
		}
		// A source whose values include one over the limit is discarded, so its entry lands in
		// leftovers.
		if (values != null && !IsWithinLimit(values))
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Returns true when every value is at most 32767, and also for an empty list; for example,
	/// 40000 gives false. Each element is unboxed to int.
	/// </summary>
	private bool IsWithinLimit(System.Collections.ArrayList values)
	{
		bool result = true;
		foreach (int value in values)
		{
			if (value > MaxValue)
			{
				result = false;
				break;
			}
		}
		return result;
	}
}
