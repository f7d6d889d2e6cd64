/*
 * Groups text runs and layout elements into one block, keeping subscript and superscript runs in
 * two side lists next to the main children. It caches a bounding rectangle that is widened to
 * cover those side lists. Every constructor and successful AddNode recomputes the bounds and
 * resets the cached font style to Undefined, and Style later recomputes that style from character
 * counts. ComposeRuns wraps all runs as ScriptRun objects tagged regular, subscript or
 * superscript, sorts them, and joins neighbouring runs into text with inserted gap strings,
 * breaking the joined text at each layout element. Text, GetFirstPoint and SetPoint also take the
 * side lists into account, not only the main children.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TextBlock : NodeList
{
	/// <summary>
	/// scriptRatio is the share of characters a style must exceed in UpdateFontStyle to count as
	/// the block's style. runOrder is the comparer that CollectRuns sorts with.
	/// </summary>
	static TextBlock()
	{
		scriptRatio = 0.7f;
		runOrder = ScriptRun.CreateComparer();
	}

	internal TextBlock(NodeList list)
	{
		// Bounds are recomputed after each copied child, so they are current inside the loop as
		// well as after it.
		for (int i = 0; i < list.GetLeafCount(); i++)
		{
			((NodeContainer)this).AddNode(list.GetChild(i));
			UpdateBounds();
		}
		// Undefined marks the style cache as stale, so the first Style() call runs
		// UpdateFontStyle.
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Each entry's element is added before Prepare is called on that entry, and bounds are
	/// recomputed once per entry.
	/// </summary>
	internal TextBlock(NodeEntryCollection entries)
	{
		foreach (NodeEntry item in entries)
		{
			((NodeContainer)this).AddNode(item.Element());
			item.Prepare();
			UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ArrayList items)
		: base(items)
	{
		// The base constructor fills the children, so bounds are computed once afterwards instead
		// of per item.
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(TextRunEnumerator run)
		: base(run)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Each side list is drawn and framed with its own pen, and only when its flag is set.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		PaintHelper.DrawFrame(context, Bounds(), PaintHelper.BlockPen);
		if (hasSubscriptRuns)
		{
			subscriptRuns.Render(context);
			PaintHelper.DrawFrame(context, subscriptRuns.Bounds(), PaintHelper.SubscriptPen);
		}
		if (hasSuperscriptRuns)
		{
			superscriptRuns.Render(context);
			PaintHelper.DrawFrame(context, superscriptRuns.Bounds(), PaintHelper.SuperscriptPen);
		}
	}

	/// <summary>
	/// Runs and layout elements go straight to the base list. A TextBlock is flattened so that its
	/// main, subscript and superscript children land in the matching lists here. NodeList and
	/// ParagraphLayout entries all go into the main list. Any other type returns false.
	/// </summary>
	internal override bool AddNode(ElementEnumerator element)
	{
		bool added = true;
		if (element is TextRunEnumerator || element is LayoutElement)
		{
			base.AddNode(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.GetLeafCount(); i++)
				{
					((NodeContainer)this).AddNode(block.GetChild(i));
				}
				if (block.hasSubscriptRuns)
				{
					for (int i = 0; i < block.subscriptRuns.GetLeafCount(); i++)
					{
						AddSubscript(block.subscriptRuns.GetChild(i));
					}
				}
				if (block.hasSuperscriptRuns)
				{
					for (int i = 0; i < block.superscriptRuns.GetLeafCount(); i++)
					{
						AddSuperscript(block.superscriptRuns.GetChild(i));
					}
				}
			}
			else
			{
				NodeList list = element as NodeList;
				if (list != null)
				{
					foreach (NodeEntry entry in list)
					{
						((NodeContainer)this).AddNode(entry.Element());
					}
				}
				else
				{
					ParagraphLayout paragraph = element as ParagraphLayout;
					if (paragraph != null)
					{
						foreach (NodeEntry entry in paragraph)
						{
							((NodeContainer)this).AddNode(entry.Element());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		// A rejected element leaves both the bounds and the style cache unchanged.
		if (added)
		{
			UpdateBounds();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// The list is created lazily on first use. A TextBlock argument is flattened completely: its
	/// main, subscript and superscript children all go into the superscript list, so nested script
	/// levels collapse into one. Any other non-run type throws InvalidOperationException.
	/// </summary>
	internal void AddSuperscript(ElementEnumerator element)
	{
		hasSuperscriptRuns = true;
		if (superscriptRuns == null)
		{
			superscriptRuns = new NodeList();
		}
		if (element is TextRunEnumerator)
		{
			((NodeContainer)superscriptRuns).AddNode(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < block.GetLeafCount(); i++)
			{
				((NodeContainer)superscriptRuns).AddNode(block.GetChild(i));
			}
			if (block.hasSubscriptRuns)
			{
				for (int i = 0; i < block.subscriptRuns.GetLeafCount(); i++)
				{
					((NodeContainer)superscriptRuns).AddNode(block.subscriptRuns.GetChild(i));
				}
			}
			if (block.hasSuperscriptRuns)
			{
				for (int i = 0; i < block.superscriptRuns.GetLeafCount(); i++)
				{
					((NodeContainer)superscriptRuns).AddNode(block.superscriptRuns.GetChild(i));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSuperscript, but fills the subscript list. A nested block's superscripts also end
	/// up in the subscript list here.
	/// </summary>
	internal void AddSubscript(ElementEnumerator element)
	{
		hasSubscriptRuns = true;
		if (subscriptRuns == null)
		{
			subscriptRuns = new NodeList();
		}
		if (element is TextRunEnumerator)
		{
			((NodeContainer)subscriptRuns).AddNode(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("");
			}
			for (int i = 0; i < block.GetLeafCount(); i++)
			{
				((NodeContainer)subscriptRuns).AddNode(block.GetChild(i));
			}
			if (block.hasSubscriptRuns)
			{
				for (int i = 0; i < block.subscriptRuns.GetLeafCount(); i++)
				{
					((NodeContainer)subscriptRuns).AddNode(block.subscriptRuns.GetChild(i));
				}
			}
			if (block.hasSuperscriptRuns)
			{
				for (int i = 0; i < block.superscriptRuns.GetLeafCount(); i++)
				{
					((NodeContainer)subscriptRuns).AddNode(block.superscriptRuns.GetChild(i));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base bounds of the main children and then only grows them. Superscript runs
	/// can push the top, left and right edges outward. Subscript runs can push the bottom, left and
	/// right edges. Example: main top 10, bottom 30, and a superscript top of 4 gives Y 4 and
	/// Height 26, so the bottom stays at 30.
	/// </summary>
	private void UpdateBounds()
	{
		base.ComputeBounds();
		// Geometry.LastBounds is read immediately after base.ComputeBounds, so keep these two
		// calls together.
		bounds = Geometry.LastBounds();
		if (hasSuperscriptRuns)
		{
			for (int i = 0; i < superscriptRuns.GetLeafCount(); i++)
			{
				RectangleF runBounds = superscriptRuns.GetChild(i).Bounds();
				if (bounds.Top > runBounds.Top)
				{
					bounds.Height += bounds.Top - runBounds.Top;
					bounds.Y = runBounds.Y;
				}
				if (bounds.Left > runBounds.Left)
				{
					bounds.Width += bounds.Left - runBounds.Left;
					bounds.X = runBounds.X;
				}
				if (bounds.Right < runBounds.Right)
				{
					bounds.Width += runBounds.Right - bounds.Right;
				}
			}
		}
		if (hasSubscriptRuns)
		{
			for (int i = 0; i < subscriptRuns.GetLeafCount(); i++)
			{
				RectangleF runBounds = subscriptRuns.GetChild(i).Bounds();
				if (bounds.Bottom < runBounds.Bottom)
				{
					bounds.Height += runBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > runBounds.Left)
				{
					bounds.Width += bounds.Left - runBounds.Left;
					bounds.X = runBounds.X;
				}
				if (bounds.Right < runBounds.Right)
				{
					bounds.Width += runBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Style flags are tested independently, so one run can add its character count to more than
	/// one bucket. Only main children are counted. Example: 8 bold characters out of 10 gives 0.8,
	/// which is above 0.7, so Bold is set. With 7 regular and 3 bold, no share exceeds 0.7, so the
	/// result is Mixed.
	/// </summary>
	private void UpdateFontStyle()
	{
		float[] array = new float[3];
		int totalLength = 0;
		for (int i = 0; i < GetLeafCount(); i++)
		{
			if ((base.GetChild(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += base.GetChild(i).Text().Length;
			}
			if ((base.GetChild(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += base.GetChild(i).Text().Length;
			}
			if ((base.GetChild(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += base.GetChild(i).Text().Length;
			}
			totalLength += base.GetChild(i).Text().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Each bucket becomes that style's fraction of all counted characters.
			array[i] /= totalLength;
		}
		bool flag = false;
		for (int i = 0; i < 3; i++)
		{
			if (array[i] > scriptRatio)
			{
				switch (i)
				{
				case 0:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					flag = true;
					break;
				case 1:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					flag = true;
					break;
				case 2:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		// Mixed replaces the value only when no single style passed the threshold.
		if (!flag)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Returns ScriptRuns and LayoutElements in sorted order. A chain of runs is joined while each
	/// run continues the previous one. The joined text, with gaps included, is stored on the last
	/// run of the chain, which is the only run of that chain that is emitted. The inserted count
	/// grows by the number of gap characters added.
	/// </summary>
	internal ArrayList ComposeRuns(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startPosition, float lineWidth)
	{
		ArrayList arrayList = new ArrayList();
		if (IsEmpty())
		{
			return arrayList;
		}
		ArrayList items = CollectRuns(flag);
		StringBuilder text = new StringBuilder(GetLeafCount());
		ScriptRun current = null;
		ScriptRun previous = null;
		int addedLength = 0;
		float gapState = 0f;
		for (int h = 0; h < items.Count; h++)
		{
			ScriptRun run = items[h] as ScriptRun;
			if (run != null)
			{
				if (h == 0)
				{
					// Only the first sorted item gets a leading gap, measured from startPosition.
					string lead = run.BuildGap(startPosition, lineWidth, ref gapState);
					if (lead.Length > 0)
					{
						run.SetText(lead + run.Text());
					}
				}
				if (current != null)
				{
					text.Append(current.Text());
					// The gap is measured from the right edge of current. Its length is counted
					// even when the chain continues.
					string gap = run.BuildGap(current.Left() + current.Box().Width, lineWidth, ref gapState);
					addedLength += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!run.IsContinuationOf(current))
					{
						current.SetText(text.ToString());
						current.SetInsertedCount(current.GetInsertedCount() + addedLength);
						text.Length = 0;
						addedLength = 0;
						// A non-regular run that closes a chain takes its reference from the run
						// that follows it.
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetReference(run.GetReference());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				LayoutElement element = items[h] as LayoutElement;
				if (element != null)
				{
					if (current != null)
					{
						text.Append(current.Text());
						if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow)
						{
							StringBuilder spaces = new StringBuilder();
							// Example: a gap of 27 with a space width of 10 gives a ratio of 2.7,
							// and its fraction 0.7 rounds up to 3 spaces. A ratio of 2.5 gives 2
							// spaces, and a ratio of 0.6 or less gives none.
							float gapWidth = element.Bounds().Right - current.Box().Right;
							float spaceWidth = current.SpaceWidth();
							double spaceRatio = gapWidth / spaceWidth;
							if (spaceRatio > 0.6f)
							{
								int whole = (int)Math.Floor(spaceRatio);
								int spaceCount = (spaceRatio - whole > 0.6f) ? (whole + 1) : whole;
								for (int v = 0; v < spaceCount; v++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetInsertedCount(current.GetInsertedCount() + addedLength);
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetReference(run.GetReference());
						}
						arrayList.Add(current);
					}
					// A layout element ends the chain. Pending text is emitted first, then the
					// element, and joining starts over.
					previous = null;
					current = null;
					arrayList.Add(element);
					text.Length = 0;
					addedLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// After a layout element, run is null, so current becomes null as well.
			current = run;
		}
		// A null current means the item list was empty or ended with a layout element, and all
		// pending text was already emitted.
		if (current == null)
		{
			return arrayList;
		}
		// Pending text exists only when the last run continued its predecessor. The text is
		// prepended to the final run, together with a tail gap taken from previous.
		if (text.Length != 0 && previous != null)
		{
			string tail = previous.BuildGap(current.Left() + current.Size().Width, lineWidth, ref gapState);
			if (tail == "")
			{
				addedLength++;
			}
			current.SetInsertedCount(current.GetInsertedCount() + addedLength);
			current.SetText(text.ToString() + tail + current.Text());
		}
		arrayList.Add(current);
		return arrayList;
	}

	/// <summary>
	/// Side-list runs are wrapped with their script state. Layout elements in the main list are
	/// kept as they are, and any other child type is dropped. The final sort fixes the order, so
	/// the order in which items were added does not matter.
	/// </summary>
	private ArrayList CollectRuns(bool flag)
	{
		ArrayList arrayList = new ArrayList();
		if (hasSuperscriptRuns)
		{
			foreach (NodeEntry entry in superscriptRuns)
			{
				TextRunEnumerator run = entry.Element() as TextRunEnumerator;
				if (run != null)
				{
					arrayList.Add(new ScriptRun(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscriptRuns)
		{
			foreach (NodeEntry entry in subscriptRuns)
			{
				TextRunEnumerator run = entry.Element() as TextRunEnumerator;
				if (run != null)
				{
					arrayList.Add(new ScriptRun(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (NodeEntry entry in this)
		{
			TextRunEnumerator run = entry.Element() as TextRunEnumerator;
			if (run != null)
			{
				arrayList.Add(new ScriptRun(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				LayoutElement element = entry.Element() as LayoutElement;
				if (element != null)
				{
					arrayList.Add(element);
				}
			}
		}
		arrayList.Sort(runOrder);
		return arrayList;
	}

	/// <summary>
	/// Only side-list entries are returned, subscripts first and then superscripts; main children
	/// are not included.
	/// </summary>
	internal NodeEntryCollection AllRuns()
	{
		NodeEntryCollection runs = new NodeEntryCollection();
		if (hasSubscriptRuns)
		{
			foreach (NodeEntry value in subscriptRuns)
			{
				runs.Add(value);
			}
		}
		if (hasSuperscriptRuns)
		{
			foreach (NodeEntry value in superscriptRuns)
			{
				runs.Add(value);
			}
		}
		return runs;
	}

	/// <summary>
	/// With side lists present, all children are sorted by position and their texts are joined with
	/// no separator.
	/// </summary>
	internal override string Text()
	{
		if (hasSubscriptRuns | hasSuperscriptRuns)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < GetLeafCount(); i++)
			{
				arrayList.Add(base.GetChild(i));
			}
			if (hasSubscriptRuns)
			{
				for (int i = 0; i < subscriptRuns.GetLeafCount(); i++)
				{
					arrayList.Add(subscriptRuns.GetChild(i));
				}
			}
			if (hasSuperscriptRuns)
			{
				for (int i = 0; i < superscriptRuns.GetLeafCount(); i++)
				{
					arrayList.Add(superscriptRuns.GetChild(i));
				}
			}
			ListUtil.SortByPosition(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < arrayList.Count; i++)
			{
				stringBuilder.Append(((ElementEnumerator)arrayList[i]).Text());
			}
			string value = "";
			stringBuilder.Append(value);
			return stringBuilder.ToString();
		}
		return base.Text();
	}

	/// <summary>
	/// Returns the base computation, not the widened bounds cached for Bounds().
	/// </summary>
	internal new RectangleF GetBounds()
	{
		return base.GetBounds();
	}

	/// <summary>
	/// AddSuperscript and AddSubscript leave this cache untouched, which fits UpdateFontStyle
	/// reading only the main children.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			UpdateFontStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Tries the main list, then the subscript list, then the superscript list, and throws when all
	/// three are empty.
	/// </summary>
	internal override PointF GetFirstPoint()
	{
		if (GetLeafCount() != 0)
		{
			return base.GetFirstPoint();
		}
		if (hasSubscriptRuns)
		{
			return subscriptRuns.GetChild(0).GetFirstPoint();
		}
		if (hasSuperscriptRuns)
		{
			return superscriptRuns.GetChild(0).GetFirstPoint();
		}
		throw new InvalidOperationException("");
	}

	/// <summary>
	/// The offset is taken from the main list's first point and applied to all three lists. The
	/// cached bounds are shifted rather than recomputed, so their size stays the same. Example:
	/// moving to (50,20) from a first point of (30,15) shifts everything by (20,5).
	/// </summary>
	internal override void SetPoint(PointF point)
	{
		float x = point.X;
		PointF pointF = base.GetFirstPoint();
		float x2 = x - pointF.X;
		float y = point.Y;
		pointF = base.GetFirstPoint();
		PointF offset = new PointF(x2, y - pointF.Y);
		OffsetAll(offset);
		if (hasSubscriptRuns)
		{
			subscriptRuns.OffsetAll(offset);
		}
		if (hasSuperscriptRuns)
		{
			superscriptRuns.OffsetAll(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool HasSubscriptRuns()
	{
		return hasSubscriptRuns;
	}

	internal bool HasSuperscriptRuns()
	{
		return hasSuperscriptRuns;
	}
}
