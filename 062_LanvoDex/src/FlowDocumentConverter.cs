/*
 * Turns a source page into a tree of recognized layout groups and hands it to a renderer chosen by
 * recognition mode. The constructor pushes option defaults into the shared Defaults, builds a
 * LayoutContext around a new DocumentRoot and creates the renderer from that context. Render runs
 * the static Convert pipeline, gives the tree's bounds to the renderer and then checks that the
 * renderer accepts the tree. In Flow mode the page is laid out directly. Other modes build a
 * layout and flatten nested groups, pulling section elements out of element lists. Document
 * returns the root held by the context.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class FlowDocumentConverter
{
	internal FlowDocumentConverter(RecognitionOptions options)
	{
		this.options = options;
		// Defaults is reached through its type, so these settings are shared by every converter,
		// not only this one.
		Defaults.Apply(this.options.DefaultSettings());
		Defaults.Setting = this.options.Setting();
		// Every mode other than Flow forces the first-page flag on in the options before it is
		// copied into the context below.
		if (this.options.Mode() != RecognitionMode.Flow)
		{
			this.options.IsFirstPage(true);
		}
		DocumentRoot root = new DocumentRoot();
		this.context = new LayoutContext(root);
		this.context.IsFirstPage = this.options.IsFirstPage();
		this.context.KeepTogether = this.options.KeepTogether();
		this.context.Recognition = this.options.Mode();
		// Must come after the context is set up, because the renderer is built around it.
		this.CreateLayoutElement();
	}

	internal static RecognizedGroup Convert(SourcePage page, RecognitionMode mode)
	{
		return FlowDocumentConverter.Convert(page, mode, false);
	}

	internal static RecognizedGroup Convert(SourcePage page, RecognitionMode mode, bool preserveLayout)
	{
		PageContent content = new PageContent(page);
		// Content handling is switched off only in Textbox mode.
		content.Enabled(mode != RecognitionMode.Textbox);
		LayoutPipeline.RunDefault(content);
		PageContent.Recorder recorder = PageContent.CreateRecorder(page);
		// Paragraphs are rendered up front only for pages with more than 500 elements.
		if (recorder.Page().ElementCount() > 500)
		{
			PageRenderer2.RenderParagraphs(recorder.Page());
		}
		RecognizedGroup result;
		if (mode == RecognitionMode.Flow)
		{
			LayoutPipeline.RunScaled(content);
			FlowDocumentConverter.MarkOverlappingSections(recorder.Page(), content);
			LayoutPipeline.ApplyCursor(content);
			LayoutPipeline.Execute(content);
			LayoutEngine engine = new LayoutEngine();
			result = engine.Layout(content);
			TreeArranger.ArrangeChildren(result);
			result.Context(recorder.Page());
			((ElementGroup2)result).AddElement((LayoutElement)recorder.Canvas());
		}
		else
		{
			// The canvas is appended after Flatten, so it stays a direct child of the flat result.
			LayoutPipeline.RunScaled(content);
			result = FlowDocumentConverter.BuildLayout(content, recorder.Page());
			result = FlowDocumentConverter.Flatten(result);
			((ElementGroup2)result).AddElement((LayoutElement)recorder.Canvas());
		}
		return result;
	}

	/// <summary>
	/// Marks page sections that overlap content and copies the page into content. Runs the cursor
	/// and execute passes, then gathers the group children visible inside each region of nested
	/// before laying out and arranging rows. The only caller passes an empty nested, so no region
	/// is visited.
	/// </summary>
	private static RecognizedGroup BuildLayout(PageContent content, PageContent page, PageContent nested)
	{
		FlowDocumentConverter.MarkOverlappingSections(page, content);
		content.CopyFrom(page);
		LayoutPipeline.ApplyCursor(content);
		LayoutPipeline.Execute(content);
		FlowDocumentConverter.CollectNestedElements(content, nested);
		content.CopyFrom(nested);
		LayoutEngine engine = new LayoutEngine();
		RecognizedGroup tree = engine.Layout(content);
		TreeArranger.ArrangeRows(tree);
		return tree;
	}

	/// <summary>
	/// Flags a section only when its bounds are non-empty and content selects at least one nested
	/// item at the 0.75 threshold. Sections already flagged are never reset.
	/// </summary>
	private static void MarkOverlappingSections(PageContent page, PageContent content)
	{
		foreach (LayoutItem item in page)
		{
			SectionElement section = item.Element() as SectionElement;
			if (section == null)
			{
				continue;
			}
			RectangleF bounds = section.Bounds();
			if (bounds.IsEmpty)
			{
				continue;
			}
			PageElementList overlapping = content.SelectNested(section.Bounds(), 0.75f);
			if (overlapping.IsEmpty())
			{
				continue;
			}
			section.SetOverlapped(true);
		}
	}

	/// <summary>
	/// For each region, takes the content items visible within its bounds, copies the children of
	/// every ElementGroup2 among them into a new collection and refreshes that item, then copies
	/// the collection into content.
	/// </summary>
	private static void CollectNestedElements(PageContent content, PageContent regions)
	{
		PageContent collected = new PageContent();
		foreach (LayoutItem region in regions)
		{
			PageElementList visible = content.GetVisibleItems(region.Element().Bounds());
			foreach (LayoutItem item in visible)
			{
				ElementGroup2 group = item.Element() as ElementGroup2;
				if (group == null)
				{
					continue;
				}
				foreach (LayoutItem child in group)
				{
					((ElementGroup2)collected).AddElement(child.Element());
				}
				item.Refresh();
			}
		}
		content.CopyFrom(collected);
	}

	private static RecognizedGroup BuildLayout(PageContent content, PageContent page)
	{
		return FlowDocumentConverter.BuildLayout(content, page, new PageContent());
	}

	private void CreateLayoutElement()
	{
		switch (this.options.Mode())
		{
		case RecognitionMode.Textbox:
			this.layoutElement = new WordFlowRenderer(this.context);
			break;
		case RecognitionMode.Flow:
			this.layoutElement = new FlowLayoutRenderer(this.context);
			break;
		default:
			// Only Textbox and Flow have renderers, so any other mode makes the constructor throw.
			throw new InvalidOperationException("Not defined paper type");
		}
		this.layoutElement.SetLayoutPending(this.options.LayoutPending());
	}

	private RecognizedGroup Recognize(SourcePage page)
	{
		return FlowDocumentConverter.Convert(page, this.options.Mode(), this.options.PreserveLayout());
	}

	/// <summary>
	/// Recursively rebuilds the tree into a new group. Nested RecognizedGroups are flattened and
	/// added as groups, other elements are added directly, and sections are then merged at each
	/// level.
	/// </summary>
	private static RecognizedGroup Flatten(RecognizedGroup tree)
	{
		RecognizedGroup flat = new RecognizedGroup(false);
		foreach (LayoutItem item in tree)
		{
			if (item.Element() is RecognizedGroup)
			{
				((ElementGroup2)flat).AddGroup((ElementGroup2)FlowDocumentConverter.Flatten((RecognizedGroup)item.Element()));
			}
			else
			{
				((ElementGroup2)flat).AddElement(item.Element());
			}
		}
		FlowDocumentConverter.MergeSections(flat);
		return flat;
	}

	/// <summary>
	/// For each ElementList2 child holding a SectionElement, walks its columns in order. Each
	/// section stands alone, and the non-section items between sections go into a new ElementList2.
	/// For example, items A, S, B, C give list[A], S, list[B, C].
	/// </summary>
	private static void MergeSections(RecognizedGroup tree)
	{
		PageContent merged = new PageContent();
		foreach (LayoutItem item in tree)
		{
			ElementList2 list = item.Element() as ElementList2;
			if (list == null)
			{
				continue;
			}
			bool hasSection = false;
			foreach (LayoutItem child in (ElementList2)item.Element())
			{
				if (child.Element() is SectionElement)
				{
					hasSection = true;
					break;
				}
			}
			if (!hasSection)
			{
				continue;
			}
			// Pending carries over between columns, so trailing items of one column and leading
			// items of the next share one list.
			ElementList2 pending = new ElementList2();
			for (int column = 0; column < list.ColumnCount(); column++)
			{
				PointList points = list.GetItemAt(column);
				for (int index = 0; index < points.PointCount(); index++)
				{
					LayoutElement element = points.GetItemAt(index);
					if (element is SectionElement)
					{
						if (pending.ElementCount() != 0)
						{
							((ElementGroup2)merged).AddElement((LayoutElement)pending);
							pending = new ElementList2();
						}
						((ElementGroup2)merged).AddElement(element);
					}
					else
					{
						pending.AddElement(element);
					}
				}
			}
			if (pending.ElementCount() != 0)
			{
				((ElementGroup2)merged).AddElement((LayoutElement)pending);
			}
			// The source list is emptied, because its items now live only in the merged pieces.
			list.ClearColumns();
		}
		// The merged group is added even when no list held a section, in which case it is empty.
		tree.Reflow();
		((ElementGroup2)tree).AddGroup((ElementGroup2)merged);
	}

	/// <summary>
	/// The layout is applied before the handler check, so a rejected tree still reaches ApplyLayout
	/// before the exception.
	/// </summary>
	internal void Render(SourcePage page)
	{
		RecognizedGroup tree = this.Recognize(page);
		RectangleF bounds = tree.Bounds();
		this.layoutElement.ApplyLayout(page.Size(), bounds);
		if (!((ElementHandler)this.layoutElement).CanHandle((LayoutElement)tree))
		{
			throw new InvalidOperationException("is not machine document");
		}
	}

	internal DocumentRoot Document()
	{
		return this.context.Elements();
	}

	private LayoutContext context;

	private PageLayoutElement layoutElement;

	private RecognitionOptions options;
}
