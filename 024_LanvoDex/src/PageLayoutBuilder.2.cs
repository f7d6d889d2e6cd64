/*
 * Lays out the contents of a flow container onto the page context it shares with its base class.
 * Before walking the container, text runs in single-group block lists are split apart wherever
 * adjacent runs are widely spaced. Each remaining wrapper is then handled by type: block lists get
 * a nested section, layout elements are registered, and content writers are appended to the
 * current style.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class PageLayoutBuilder : PageLayoutProcessor
{
	private CachedDocumentReader elementReader;

	internal PageLayoutBuilder(PageContext pageContext)
		: base(pageContext)
	{
		// This reader is enabled here so that LayoutBlocks can match leaves against it.
		elementReader = new CachedDocumentReader(pageContext);
		elementReader.SetEnabled(true);
	}

	protected override bool ProcessContainer(FlowContainer container, ElementList3 excluded)
	{
		ElementWrapper wrapper = null;
		LayoutBlockList blockList = null;
		LayoutElement element = null;
		ContentWriter4 writer = null;
		// Splitting happens before enumeration, so the loop sees the rearranged children.
		SplitSpacedRuns(container);
		IEnumerator enumerator = container.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				wrapper = (ElementWrapper)enumerator.Current;
				if (excluded.Contains(wrapper))
				{
					continue;
				}
				// Each type test is independent, so one current item could trigger more than one
				// branch.
				blockList = wrapper.GetCurrent() as LayoutBlockList;
				if (blockList != null)
				{
					LayoutBlocks(blockList);
				}
				element = wrapper.GetCurrent() as LayoutElement;
				if (element != null)
				{
					RegisterPageElement(element);
				}
				writer = wrapper.GetCurrent() as ContentWriter4;
				if (writer != null)
				{
					AddContent(writer);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Always returns true.
		return true;
	}

	private static void SplitSpacedRuns(FlowContainer container)
	{
		ParagraphLayout layout = new ParagraphLayout();
		FormatMetrics metrics = new FormatMetrics();
		foreach (ElementWrapper item in container)
		{
			LayoutBlockList blockList = item.GetCurrent() as LayoutBlockList;
			// Only block lists with exactly one group are candidates, and a group with one leaf or
			// an unsupported element is skipped.
			if (blockList == null || blockList.GroupCount != 1)
			{
				continue;
			}
			StyledTextGroup group = blockList.GetGroup(0).GetLeaf(0) as StyledTextGroup;
			if (group == null || group.LeafCount == 1 || group.HasUnsupportedElement())
			{
				continue;
			}
			// The threshold is the measured width of a short string in the first run's font,
			// scaled by MaxAbsoluteValue: a width of 5 with a scale of 2 gives 10, and any gap of
			// 10 or more triggers a split.
			float threshold = metrics.MeasureText(PdfNamedAction.b("\u0003", 7), ((TextRunEnumerator)((ShapeGroup)group).GetLeaf(0)).FontValue).Width * blockList.MaxAbsoluteValue;
			bool wideGap = false;
			for (int i = 1; i < group.LeafCount; i++)
			{
				TextRunEnumerator previous = (TextRunEnumerator)((ShapeGroup)group).GetLeaf(i - 1);
				TextRunEnumerator current = (TextRunEnumerator)((ShapeGroup)group).GetLeaf(i);
				if (GeometryHelper3.Gap(previous, current) >= threshold)
				{
					wideGap = true;
					break;
				}
			}
			if (!wideGap)
			{
				continue;
			}
			// Every child and every entry of AllElements becomes its own single-item block list,
			// gathered in layout.
			foreach (ElementWrapper child in group)
			{
				LayoutBlockList single = new LayoutBlockList();
				single.Add(child.GetCurrent());
				layout.Add(single);
			}
			foreach (ElementWrapper child in group.AllElements)
			{
				LayoutBlockList single = new LayoutBlockList();
				single.Add(child.GetCurrent());
				layout.Add(single);
			}
			item.AddBlankItem();
		}
		metrics.Dispose();
		// The children are rearranged first, and the split blocks are appended afterwards.
		container.ArrangeChildren();
		container.AddElementsFrom(layout);
	}

	private void LayoutBlocks(LayoutBlockList blocks)
	{
		ShapeGroup group = null;
		// The outer style is saved so the new section is current only while these blocks are laid
		// out.
		ElementList2 previousStyle = context.Style;
		FormatAttributes attributes = BuildElementBounds(blocks);
		SectionLayout section = new SectionLayout(attributes);
		context.Style.Add(section);
		context.Style = (ElementList2)section;
		ArrayList pageElements = new ArrayList();
		for (int k = 0; k < blocks.GroupCount; k++)
		{
			group = blocks.GetGroup(k);
			for (int l = 0; l < group.LeafCount; l++)
			{
				LayoutItem item = group.GetLeaf(l);
				LayoutElement element = item as LayoutElement;
				if (element != null)
				{
					// Layout elements are deferred and registered after the style is restored, so
					// they land against the outer style.
					pageElements.Add(element);
					continue;
				}
				LayoutBlockList single = new LayoutBlockList();
				single.Add(item);
				single.SetParent(blocks);
				// Any other leaf is wrapped in a single-item list parented to blocks. If the
				// reader does not match it, the exception leaves context.Style unrestored.
				if (elementReader.Matches(single))
				{
					continue;
				}
				throw new InvalidOperationException(PdfNamedAction.b("㠋位㴏殑ۑᥓ㕕✗㔙⑛ኝᑟ⥡䅣⑥稨潬据楫\u0358媭尯吱䬳ᬵ㨷唹\u16bb㑽᱿ⵁ自܃䱅ㅇ㙉", 15));
			}
		}
		context.Style = previousStyle;
		// Bottom is the section height plus the blocks' top: a height of 120 at Y 300 gives 420.
		context.Bottom = (float)attributes.GetValue(FormatAttributeEnum.Height) + blocks.Bounds.Y;
		foreach (LayoutElement element in pageElements)
		{
			RegisterPageElement(element);
		}
	}

	private void AddContent(ContentWriter4 writer)
	{
		context.Style.Add(new RenderableWrapper(writer));
	}
}
