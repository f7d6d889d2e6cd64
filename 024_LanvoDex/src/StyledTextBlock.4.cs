/*
 * Groups layout nodes into one styled text run that keeps its own items plus two optional side
 * lists: primary items, which are emitted as Superscript segments and may extend the box upward,
 * and secondary items, which are emitted as Subscript segments and may extend it downward. Every
 * add path flattens nested StyledTextBlocks into these lists and then calls UpdateBounds, so the
 * cached bounds stay current. The add method also resets the cached style, so Style recomputes it
 * on the next read. The text builder gathers all three lists into sorted segments and merges
 * neighbours into TextSegments, padding the gaps, with Leaf entries left standalone. Moving shifts
 * all three lists and the cached bounds by one delta.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal class StyledTextBlock : ElementList
{
	/// <summary>
	/// Share of text length above which a style flag is assigned to the whole block, e.g. 8 bold
	/// characters out of 10 gives 0.8 &gt; 0.7.
	/// </summary>
	private static readonly float ratio = 0.7f;
	/// <summary>
	/// Orders the mixed TextSegment and Leaf list built by CollectSegments before the segments are
	/// merged.
	/// </summary>
	private static readonly IComparer segmentComparer = TextSegment.pbh();

	/// <summary>
	/// Each flag is set before its list is created, and every reader checks the flag before
	/// touching the list, so the lists stay null while their flag is false.
	/// </summary>
	private bool hasPrimary;
	private bool hasSecondary;
	private ElementList primaryItems;
	private ElementList secondaryItems;
	/// <summary>
	/// Cached box covering the base items plus any primary and secondary items; rebuilt by
	/// UpdateBounds and shifted in place on move.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Lazily computed; Undefined means DetectFontStyle must run again on the next Style read.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	#region Constructors

	internal StyledTextBlock(ElementList list)
	{
		// Bounds are recomputed after every single add, not once at the end.
		for(int i=0;i<list.vqj();i++)
		{
			((IElementSink)this).__n5feceb66ffc86f38d952786c(list.__n5feceb66ffc86f38d952786c(i));
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal StyledTextBlock(ContentList list)
	{
		foreach (ContentNode node in list)
		{
			((IElementSink)this).__n5feceb66ffc86f38d952786c(node.mng());
			// After adding each node's mng() result, the node's own mnc() is called.
			node.mnc();
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal StyledTextBlock(ArrayList list)
		: base(list)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal StyledTextBlock(Block2 block)
		: base((LayoutNode)block)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	#endregion

	#region Elements

	/// <summary>
	/// Visits the base items first and logs Bounds, then the secondary list and then the primary
	/// list, each logged with its own tag.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(LayoutVisitor visitor)
	{
		base.__n5feceb66ffc86f38d952786c(visitor);
		LayoutLog.aicw(visitor, Bounds, LayoutLog.aicq);
		if (hasSecondary)
		{
			((LayoutNode)secondaryItems).__n5feceb66ffc86f38d952786c(visitor);
			LayoutLog.aicw(visitor, secondaryItems.Bounds, LayoutLog.aicr);
		}
		if (hasPrimary)
		{
			((LayoutNode)primaryItems).__n5feceb66ffc86f38d952786c(visitor);
			LayoutLog.aicw(visitor, primaryItems.Bounds, LayoutLog.aics);
		}
	}

	/// <summary>
	/// Block2 and Leaf nodes go straight into the base items. A nested StyledTextBlock is
	/// flattened, with its base, secondary and primary items kept in matching lists. ElementList or
	/// ElementGroup contents are unwrapped through mng(). Any other node returns false and leaves
	/// bounds and style untouched.
	/// </summary>
	internal override bool __n5feceb66ffc86f38d952786c(LayoutNode node)
	{
		bool added = true;
		if (node is Block2 || node is Leaf)
		{
			base.__n5feceb66ffc86f38d952786c(node);
		}
		else
		{
			StyledTextBlock block = node as StyledTextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.vqj(); i++)
				{
					((IElementSink)this).__n5feceb66ffc86f38d952786c(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
				}
				if (block.hasSecondary)
				{
					for (int i = 0; i < block.secondaryItems.vqj(); i++)
					{
						AddToSecondary(block.secondaryItems.__n5feceb66ffc86f38d952786c(i));
					}
				}
				if (block.hasPrimary)
				{
					for (int i = 0; i < block.primaryItems.vqj(); i++)
					{
						AddToPrimary(block.primaryItems.__n5feceb66ffc86f38d952786c(i));
					}
				}
			}
			else
			{
				ElementList list = node as ElementList;
				if (list != null)
				{
					foreach (ContentNode item in list)
					{
						((IElementSink)this).__n5feceb66ffc86f38d952786c(item.mng());
					}
				}
				else
				{
					ElementGroup group = node as ElementGroup;
					if (group != null)
					{
						foreach (ContentNode item in group)
						{
							((IElementSink)this).__n5feceb66ffc86f38d952786c(item.mng());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}

		// Only a real change rebuilds the box and invalidates the cached style.
		if (added)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// A nested StyledTextBlock loses its structure here: its base, secondary and primary items all
	/// land in primaryItems. Any type other than Block2 or StyledTextBlock throws.
	/// </summary>
	internal void AddToPrimary(LayoutNode node)
	{
		hasPrimary = true;
		if (primaryItems == null)
			primaryItems = new ElementList();

		if (node is Block2)
		{
			((IElementSink)primaryItems).__n5feceb66ffc86f38d952786c(node);
		}
		else if (node is StyledTextBlock)
		{
			StyledTextBlock block = (StyledTextBlock)node;
			for (int i = 0; i < block.vqj(); i++)
			{
				((IElementSink)primaryItems).__n5feceb66ffc86f38d952786c(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
			}
			if (block.hasSecondary)
			{
				for (int i = 0; i < block.secondaryItems.vqj(); i++)
				{
					((IElementSink)primaryItems).__n5feceb66ffc86f38d952786c(block.secondaryItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (block.hasPrimary)
			{
				for (int i = 0; i < block.primaryItems.vqj(); i++)
				{
					((IElementSink)primaryItems).__n5feceb66ffc86f38d952786c(block.primaryItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("PDF Rule can't blend in item : " + node + " !!");
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddToPrimary but fills secondaryItems, again collapsing a nested block's three lists
	/// into one.
	/// </summary>
	internal void AddToSecondary(LayoutNode node)
	{
		hasSecondary = true;
		if (secondaryItems == null)
			secondaryItems = new ElementList();

		if (node is Block2)
		{
			((IElementSink)secondaryItems).__n5feceb66ffc86f38d952786c(node);
		}
		else if (node is StyledTextBlock)
		{
			StyledTextBlock block = (StyledTextBlock)node;
			for (int i = 0; i < block.vqj(); i++)
			{
				((IElementSink)secondaryItems).__n5feceb66ffc86f38d952786c(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
			}
			if (block.hasSecondary)
			{
				for (int i = 0; i < block.secondaryItems.vqj(); i++)
				{
					((IElementSink)secondaryItems).__n5feceb66ffc86f38d952786c(block.secondaryItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (block.hasPrimary)
			{
				for (int i = 0; i < block.primaryItems.vqj(); i++)
				{
					((IElementSink)secondaryItems).__n5feceb66ffc86f38d952786c(block.primaryItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("PDF Rule can't blend in item : " + node + " !!");
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base box (kdf.annw() after the base refresh) and widens it. Primary items
	/// may move the top up, secondary items may move the bottom down, and both may widen left and
	/// right. E.g. base Y=10, Height=20 with a primary item whose top is 6 gives Height 24, Y 6.
	/// </summary>
	private void UpdateBounds()
	{
		base.__n785f3ec7eb32f30b90cd0fcf();
		bounds = kdf.annw();

		//extend the bounding box by the raised and lowered parts
		if (hasPrimary)
		{
			for (int i = 0; i < primaryItems.vqj(); i++)
			{
				RectangleF itemBounds = primaryItems.__n5feceb66ffc86f38d952786c(i).Bounds;
				if (bounds.Top > itemBounds.Top)
				{
					bounds.Height = bounds.Height + (bounds.Top - itemBounds.Top);
					bounds.Y = itemBounds.Y;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width = bounds.Width + (bounds.Left - itemBounds.Left);
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width = bounds.Width + (itemBounds.Right - bounds.Right);
				}
			}
		}
		if (hasSecondary)
		{
			for (int i = 0; i < secondaryItems.vqj(); i++)
			{
				RectangleF itemBounds = secondaryItems.__n5feceb66ffc86f38d952786c(i).Bounds;
				// The bottom grows by moving Height alone, since Y stays at the top.
				if (bounds.Bottom < itemBounds.Bottom)
				{
					bounds.Height = bounds.Height + (itemBounds.Bottom - bounds.Bottom);
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width = bounds.Width + (bounds.Left - itemBounds.Left);
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width = bounds.Width + (itemBounds.Right - bounds.Right);
				}
			}
		}
	}

	#endregion

	#region Font

	/// <summary>
	/// Sums the lengths of each element's __n6b51d431df5d7f141cbececc text per Regular, Bold and
	/// Italic flag, divides by the total length and ORs in each flag whose share exceeds ratio. If
	/// no flag passes, the style becomes Mixed.
	/// </summary>
	private void DetectFontStyle()
	{
		float[] styleHitCount = new float[3];//regular,bold,italic
		int hitTotal = 0;
		for(int i=0;i<vqj();i++)
		{
			LayoutNode element = base.__n5feceb66ffc86f38d952786c(i);
			int length = element.__n6b51d431df5d7f141cbececc.Length;
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
				styleHitCount[0] += length;
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
				styleHitCount[1] += length;
			if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
				styleHitCount[2] += length;
			hitTotal += length;
		}
		for(int i=0; i<3 ; i++)
			styleHitCount[i] /= hitTotal;

		bool assigned = false;
		for(int i=0; i<3 ; i++)
		{
			if (styleHitCount[i] > ratio)
			{
				switch(i)
				{
					case 0: style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;break;
					case 1: style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;break;
					case 2: style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;break;
				}
				assigned = true;
			}
		}

		if (!assigned)
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
	}

	#endregion

	#region Text

	/// <summary>
	/// Returns an empty list when kdu() is true. Otherwise it walks the sorted segments, appending
	/// each finished segment's text plus a computed gap string into sb. While segment.pbh(current)
	/// holds, segments keep merging. When it fails, the text built so far and the extra length are
	/// written into current, which is then emitted. A Leaf flushes current and is emitted on its
	/// own.
	/// </summary>
	internal ArrayList __n5feceb66ffc86f38d952786c(bool cloneLines,LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode clonePart,float groupMaxWidth,float groupMaxHeight)
	{
		ArrayList result = new ArrayList();
		if (kdu())
			return result;

		ArrayList segments = CollectSegments(cloneLines);
		StringBuilder sb = new StringBuilder(vqj());
		TextSegment current = null;
		TextSegment previous = null;
		int addedLength = 0;
		float offset = 0f;

		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first segment gets a leading string, computed against the group's
					// maximum width and height, prepended to its text.
					string leading = segment.pbh(groupMaxWidth, groupMaxHeight, ref offset);
					if (leading.Length > 0)
						segment.pbh(string.Concat(leading, segment.pbk()));
				}
				if (current != null)
				{
					sb.Append(current.pbk());
					string gap = segment.pbh(current.pbm() + current.pbt().Width, groupMaxHeight, ref offset);
					// Counts the inserted gap characters so pbj() on the flushed segment can be
					// adjusted by that amount.
					addedLength += gap.Length;
					if (gap.Length > 0)
						sb.Append(gap);

					if (!segment.pbh((object)current))
					{
						current.pbh(sb.ToString());
						current.pbh(current.pbj() + addedLength);
						sb.Length = 0;
						addedLength = 0;
						if (current.pbn() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
							current.pbh(segment.pbi());
						result.Add(current);
					}
				}
			}
			else
			{
				Leaf leaf = segments[index] as Leaf;
				if (leaf != null)
				{
					if (current != null)
					{
						sb.Append(current.pbk());
						// Gap blanks are added only for the default RecognitionMode. Distance over
						// char width 2.5 gives floor 2 and fraction 0.5 ≤ 0.6, so 2 blanks; 2.7
						// gives 3 blanks; 0.5 or less gives none.
						if (clonePart == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							//fill the gap up to the leaf with blanks
							StringBuilder blanks = new StringBuilder();
							float possibleExcessText = leaf.Bounds.Right - current.pbr().Right;
							float lenOfChar = current.pbu();
							double textExceedsWidth = possibleExcessText / lenOfChar;
							if (textExceedsWidth > 0.6f)
							{
								int wholeChars = (int)Math.Floor(textExceedsWidth);
								int blankCount = textExceedsWidth - wholeChars > 0.6f ? wholeChars + 1 : wholeChars;
								for (int i = 0; i < blankCount; i++)
									blanks.Append(' ');
							}
							sb.Append(blanks.ToString());
						}
						current.pbh(sb.ToString());
						current.pbh(current.pbj() + addedLength);
						if (current.pbn() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
							current.pbh(segment.pbi());
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(leaf);
					sb.Length = 0;
					addedLength = 0;
				}
			}

			// For a Leaf, segment is null, so current becomes null and merging starts fresh with
			// the next TextSegment.
			if (current != null)
				previous = current;
			current = segment;
		}

		// The last segment is never flushed inside the loop. Any text still waiting in sb is
		// prefixed to it together with a tail gap before it is added.
		if (current != null)
		{
			if (sb.Length != 0 && previous != null)
			{
				string tail = previous.pbh(current.pbm() + current.pbt().Width, groupMaxHeight, ref offset);
				if (tail == "")
					addedLength++;
				current.pbh(current.pbj() + addedLength);
				current.pbh(string.Concat(sb.ToString(), tail, current.pbk()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Builds primary Block2s as Superscript, secondary ones as Subscript and base Block2s as
	/// Regular, keeping base Leafs as is, then sorts all of them by segmentComparer.
	/// </summary>
	private ArrayList CollectSegments(bool cloneLines)
	{
		ArrayList segmentList = new ArrayList();

		if (hasPrimary)
		{
			foreach (ContentNode node in primaryItems)
			{
				Block2 block = node.mng() as Block2;
				if (block != null)
					segmentList.Add(new TextSegment(block, cloneLines, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
			}
		}
		if (hasSecondary)
		{
			foreach (ContentNode node in secondaryItems)
			{
				Block2 block = node.mng() as Block2;
				if (block != null)
					segmentList.Add(new TextSegment(block, cloneLines, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
			}
		}
		foreach (ContentNode node in this)
		{
			Block2 block = node.mng() as Block2;
			if (block != null)
			{
				segmentList.Add(new TextSegment(block, cloneLines, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				Leaf leaf = node.mng() as Leaf;
				if (leaf != null)
					segmentList.Add(leaf);
			}
		}

		segmentList.Sort(segmentComparer);
		return segmentList;
	}

	#endregion

	#region Properties

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Holds secondary nodes followed by primary nodes; the base items are not included.
	/// </summary>
	internal ContentList AllItems
	{
		get
		{
			ContentList items = new ContentList();
			if (hasSecondary)
			{
				foreach (ContentNode node in secondaryItems)
					items.agcc(node);
			}
			if (hasPrimary)
			{
				foreach (ContentNode node in primaryItems)
					items.agcc(node);
			}
			return items;
		}
	}

	/// <summary>
	/// Without side lists this is the base text. Otherwise it gathers base, secondary and primary
	/// nodes, passes them through ListHelper.acvm and concatenates each node's text in the
	/// resulting order.
	/// </summary>
	internal override string __n6b51d431df5d7f141cbececc
	{
		get 
		{
			string returnValue;

			if (hasSecondary || hasPrimary)
			{
				ArrayList list = new ArrayList();
				for (int i=0;i<vqj();i++)
				{
					list.Add(base.__n5feceb66ffc86f38d952786c(i));
				}
				if (hasSecondary)
				{
					for (int i=0;i<secondaryItems.vqj();i++)
						list.Add(secondaryItems.__n5feceb66ffc86f38d952786c(i));
				}
				if (hasPrimary)
				{
					for (int i=0;i<primaryItems.vqj();i++)
						list.Add(primaryItems.__n5feceb66ffc86f38d952786c(i));
				}
				ListHelper.acvm(list);

				StringBuilder sb = new StringBuilder();
				for (int i=0;i<list.Count;i++)
				{
					sb.Append(((LayoutNode)list[i]).__n6b51d431df5d7f141cbececc);
				}

				sb.Append("");
				returnValue = sb.ToString();
			}
			else
			{
				returnValue = base.__n6b51d431df5d7f141cbececc;
			}

			return returnValue;
		}
	}

	/// <summary>
	/// Returns vqh() from the base rather than the cached bounds that include the side lists.
	/// </summary>
	internal RectangleF BaseBounds
	{
		get
		{
			return vqh();
		}
	}

	/// <summary>
	/// Computed on first read after construction or a successful add.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
				DetectFontStyle();
			return style;
		}
	}

	/// <summary>
	/// Falls back from the base items to the first secondary item, then the first primary item, and
	/// throws when all three are empty.
	/// </summary>
	internal override PointF Anchor 
	{
		get 
		{
			if (vqj() != 0)
				return base.__nd4735e3a265e16eee03f5971();
			if (hasSecondary)
				return secondaryItems.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
			if (hasPrimary)
				return primaryItems.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
			throw new InvalidOperationException("");
		}
	}

	/// <summary>
	/// The delta is measured from the base anchor and applied unchanged to every list. The cached
	/// bounds are shifted rather than rebuilt, which keeps them aligned with the moved items.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(PointF position)
	{
		PointF delta = new PointF(
			position.X - base.__nd4735e3a265e16eee03f5971().X,
			position.Y - base.__nd4735e3a265e16eee03f5971().Y);
		vqg(delta);
		if (hasSecondary)
			secondaryItems.vqg(delta);
		if (hasPrimary)
			primaryItems.vqg(delta);
		bounds.X += delta.X;
		bounds.Y += delta.Y;
	}

	internal bool HasSecondary
	{
		get 
		{
			return hasSecondary;
		}
	}

	internal bool HasPrimary
	{
		get 
		{
			return hasPrimary;
		}
	}

	#endregion

}
