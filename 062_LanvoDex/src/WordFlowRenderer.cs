/*
 * Renders a laid-out page by dispatching each layout item that is not already in the given element
 * list, according to its element type, to list, section or collection handling. First,
 * single-column lists whose text runs contain a wide horizontal gap are split into one list per
 * run, and the page is reflowed. List handling pushes a positioned container as the applied style
 * on the shared LayoutContext, checks each non-section element with the DocumentWalker, restores
 * the previous style, then sets the context height and adds the deferred sections.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
internal class WordFlowRenderer:PageLayoutElement
{
	private DocumentWalker walker;
	internal WordFlowRenderer(LayoutContext A_0)
		:base(A_0)
	{
		walker = new DocumentWalker(A_0);
		walker.SetEnabled(true);
	}
	protected override bool Process(FlowPage A_0, PageElementList A_1)
	{
		bool result = true;
		SplitWideGaps(A_0);
		foreach (LayoutItem item in A_0)
		{
			if (A_1.ContainsElement(item))
			{
				continue;
			}
			// The three type checks are not chained with else, so an element that matches several
			// types is handled once for each match.
			ElementList2 list = item.GetElement() as ElementList2;
			if (list != null)
			{
				ProcessList(list);
			}
			LayoutSection section = item.GetElement() as LayoutSection;
			if (section != null)
			{
				AddSection(section);
			}
			ElementCollection collection = item.GetElement() as ElementCollection;
			if (collection != null)
			{
				ProcessCollection(collection);
			}
		}
		return result;
	}
	private static void SplitWideGaps(FlowPage A_0)
	{
		FlowGroup group = new FlowGroup();
		TextMeasurer measurer = new TextMeasurer();
		foreach (LayoutItem item in A_0)
		{
			ElementList2 list = item.GetElement() as ElementList2;
			if (list == null || list.ColumnCount() != 1)
			{
				continue;
			}
			TextRunSequence runs = list.GetItemAt(0).GetItemAt(0) as TextRunSequence;
			// Sequences with a single point or a spacer are left whole.
			if (runs == null || runs.PointCount() == 1 || runs.ContainsSpacer())
			{
				continue;
			}
			SizeF size = measurer.MeasureString(PdfNamedAction.DecryptString("", 13), ((TextElement)((PointList)runs).GetItemAt(0)).GetFont());
			// The threshold is the measured width of a fixed string in the first run's font,
			// scaled by the list's Ascent; for example, a width of 4 and an ascent of 2 give 8.
			float minGap = size.Width * list.Ascent();
			bool hasWideGap = false;
			for (int i = 1; i < runs.PointCount(); i++)
			{
				TextElement previous = (TextElement)((PointList)runs).GetItemAt(i - 1);
				TextElement current = (TextElement)((PointList)runs).GetItemAt(i);
				if (LayoutGeometry.GetHorizontalGap(previous, current) >= minGap)
				{
					hasWideGap = true;
					break;
				}
			}
			if (!hasWideGap)
			{
				continue;
			}
			// Each run's element, from both the sequence and its Runs(), is wrapped in its own
			// one-element list inside the group.
			foreach (LayoutItem run in runs)
			{
				ElementList2 piece = new ElementList2();
				piece.AddElement(run.GetElement());
				((ElementGroup2)group).AddElement((LayoutElement)piece);
			}
			foreach (LayoutItem run in runs.Runs())
			{
				ElementList2 piece = new ElementList2();
				piece.AddElement(run.GetElement());
				((ElementGroup2)group).AddElement((LayoutElement)piece);
			}
			item.Invalidate();
		}
		measurer.Dispose();
		A_0.Reflow();
		((ElementGroup2)A_0).AddGroup((ElementGroup2)group);
	}
	private void ProcessList(ElementList2 A_0)
	{
		// The current style is saved here so it can be restored at the end, after the container
		// has become the applied style.
		ElementList3 previousStyle = Context.AppliedStyle();
		FormatAttributes attributes = CreateItemAttributes((LayoutElement)A_0);
		PositionedContainer container = new PositionedContainer(attributes);
		Context.AppliedStyle().AddChild((ElementList3)container);
		Context.AppliedStyle((ElementList3)container);
		ArrayList sections = new ArrayList();
		for (int i = 0; i < A_0.ColumnCount(); i++)
		{
			PointList column = A_0.GetItemAt(i);
			for (int j = 0; j < column.PointCount(); j++)
			{
				LayoutElement element = column.GetItemAt(j);
				if (element is LayoutSection)
				{
					sections.Add(element);
					// Sections are deferred until the previous style is restored, so AddSection
					// runs outside the container.
					continue;
				}
				ElementList2 single = new ElementList2();
				single.AddElement(element);
				single.Parent((LayoutElement)A_0);
				// Each element is wrapped in a one-element list parented to the source list; if
				// the walker cannot handle it, list processing stops with an exception.
				if (!((ElementHandler)walker).CanHandle((LayoutElement)single))
				{
					throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0));
				}
			}
		}
		Context.AppliedStyle(previousStyle);
		LayoutContext context = Context;
		float height = (float)attributes.Get(FormatAttributeEnum.Height);
		RectangleF bounds = A_0.Bounds();
		// For example, a height attribute of 20 and a bounds Y of 100 set the context height to
		// 120.
		context.Height(height + bounds.Y);
		foreach (LayoutSection section in sections)
		{
			AddSection(section);
		}
	}
	private void ProcessCollection(ElementCollection A_0)
	{
		// The collection is not walked here; it is wrapped in a ForwardingSink and added under the
		// current applied style.
		Context.AppliedStyle().AddChild(new ForwardingSink(A_0));
	}
}
