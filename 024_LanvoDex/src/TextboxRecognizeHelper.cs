/*
 * Turns a page's RenderContext into a FlowPageLayout and writes it into a Page through a writer
 * chosen by recognition mode. The constructor applies PageOptions to the shared Defaults2 settings
 * and to a new Page, then creates the writer. Render calls Convert, passes the page size and
 * layout bounds to the writer, then writes the layout. Flow mode builds the layout straight from
 * the parsed elements. Textbox mode merges the parsed content in, flattens nested layouts and
 * splits text blocks around box sequences.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextboxRecognizeHelper
{
	internal TextboxRecognizeHelper(PageOptions setting)
	{
		m_Setting = setting;
		// These go to Defaults2 rather than to this instance, so they apply beyond this one
		// helper.
		Defaults2.SetLineFeed(m_Setting.LineFeedCharSupport);
		Defaults2.IsHideParagraphMark = m_Setting.IsHideListParagraphMark;
		if ((m_Setting.RecMode != RecognitionMode.Flow))
		{
			m_Setting.IsHideParagraphMarkWhenConvertToWord = true;
		}
		PageLayout2 _matrixOnPage = new PageLayout2();
		m_Page = new Page(_matrixOnPage);
		m_Page.IsHideParagraphMark = m_Setting.IsHideParagraphMarkWhenConvertToWord;
		m_Page.GenerateNumberingList = m_Setting.GenerateNumberingList;
		m_Page.RecoveryMode = m_Setting.RecMode;
		// Must come last because the writer it creates is given m_Page.
		CreateRecognizeHelper();
	}

	internal static FlowPageLayout Convert(RenderContext content, RecognitionMode recMode)
	{
		return Convert(content, recMode, false);
	}

	internal static FlowPageLayout Convert(RenderContext content, RecognitionMode recMode, bool strict)
	{
		PageContent elements = new PageContent(content);
		// Grouping is turned off only in Textbox mode.
		elements.SetGrouping(!(recMode == RecognitionMode.Textbox));
		ElementWriter.ResetSpacing(elements);
		PageContent.ParseResult parsed = PageContent.Parse(content);
		// Only content with more than 500 elements is rendered up front; 501 triggers it, 500 does
		// not.
		if (parsed.GetContent().ElementCount() > 500)
		{
			PageRenderer.RenderDocument(parsed.GetContent());
		}
		FlowPageLayout layout;
		// Flow path: elements are marked against the parsed content, then written, rendered and
		// built into a normalized layout. The layout's elements are then replaced by the parsed
		// content, and the overlay is appended.
		if (recMode == RecognitionMode.Flow)
		{
			ElementWriter.ApplyMeasuredSpacing(elements);
			MarkOverlapped(parsed.GetContent(), elements);
			ElementWriter.WriteElements(elements);
			ElementWriter.Render(elements);
			PageLayoutBuilder2 builder = new PageLayoutBuilder2();
			layout = builder.Build(elements);
			PageElementLayout.Normalize(layout);
			layout.Elements = parsed.GetContent();
			layout.AddElement((PageItem)parsed.GetOverlay());
			return layout;
		}
		// Every other mode joins the parsed content into the layout and flattens the result before
		// adding the overlay.
		ElementWriter.ApplyMeasuredSpacing(elements);
		layout = BuildLayout(elements, parsed.GetContent());
		layout = Flatten(layout);
		layout.AddElement((PageItem)parsed.GetOverlay());
		return layout;
	}

	/// <summary>
	/// Overlay boxes are marked before the overlay is merged in, so they are tested only against
	/// the original content. Contained groups are unpacked after rendering and before the build.
	/// </summary>
	private static FlowPageLayout BuildLayout(PageContent content, PageContent overlay, PageContent extra)
	{
		MarkOverlapped(overlay, content);
		content.AddRange(overlay);
		ElementWriter.Render(content);
		CollectContained(content, extra);
		content.AddRange(extra);
		PageLayoutBuilder2 builder = new PageLayoutBuilder2();
		FlowPageLayout layout = builder.Build(content);
		return layout;
	}

	private static void MarkOverlapped(PageContent source, PageContent target)
	{
		foreach (IPageElement element in source)
		{
			BoxSequence box = element.GetElement() as BoxSequence;
			if (box == null)
				continue;
			RectangleF bounds = box.Bounds;
			// Boxes with empty bounds are never marked.
			if (bounds.IsEmpty)
				continue;
			// A box is marked as soon as FindIntersecting, called with the 0.75 threshold, returns
			// any target element.
			PageElementList overlapped = target.FindIntersecting(box.Bounds, 0.75f);
			if (!overlapped.IsEmpty())
			{
				box.Marked = true;
			}
		}
	}

	private static void CollectContained(PageContent content, PageContent areas)
	{
		PageContent collected = new PageContent();
		// For each area, every ElementGroup found within its bounds is replaced by its children.
		// The children are collected, the group is detached, and the children are appended once
		// all areas are done. Other elements stay where they are.
		foreach (IPageElement area in areas)
		{
			PageElementList contained = content.FindWithin(area.GetElement().Bounds);
			foreach (IPageElement element in contained)
			{
				ElementGroup group = element.GetElement() as ElementGroup;
				if (group == null)
					continue;
				foreach (IPageElement child in group)
				{
					collected.AddElement(child.GetElement());
				}
				element.Detach();
			}
		}
		content.AddRange(collected);
	}

	private static FlowPageLayout BuildLayout(PageContent content, PageContent overlay)
	{
		// With an empty extra set, CollectContained changes nothing and the final AddRange adds
		// nothing.
		return BuildLayout(content, overlay, new PageContent());
	}

	private void CreateRecognizeHelper()
	{
		RecognitionMode mode = m_Setting.RecMode;
		// Only Textbox and Flow are supported; any other mode makes the constructor throw.
		switch (mode)
		{
			case RecognitionMode.Textbox:
				m_Helper = new FlowDocumentWriter(m_Page);
				break;
			case RecognitionMode.Flow:
				m_Helper = new FlowRenderer(m_Page);
				break;
			default:
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
		}
		m_Helper.SuppressLayout(m_Setting.SuppressLayout);
	}

	private FlowPageLayout ConvertContent(RenderContext content)
	{
		return Convert(content, m_Setting.RecMode, m_Setting.StrictMode);
	}

	/// <summary>
	/// Works recursively and depth-first: each nested FlowPageLayout is flattened and merged, and
	/// every other element is added directly.
	/// </summary>
	private static FlowPageLayout Flatten(FlowPageLayout layout)
	{
		FlowPageLayout result = new FlowPageLayout(false);
		foreach (IPageElement element in layout)
		{
			if (element.GetElement() is FlowPageLayout)
			{
				result.MergeFrom(Flatten((FlowPageLayout)element.GetElement()));
			}
			else
			{
				result.AddElement(element.GetElement());
			}
		}
		MergeTextBlocks(result);
		return result;
	}

	/// <summary>
	/// Only TextBlocks holding at least one BoxSequence are split. Items are walked row by row, and
	/// each box stands alone between new TextBlocks built from the runs around it. For example,
	/// rows [t1, box, t2] and [t3] give TextBlock(t1), box, TextBlock(t2, t3). The original block's
	/// rows are then cleared, and the pieces are merged in after ArrangeChildren.
	/// </summary>
	private static void MergeTextBlocks(FlowPageLayout layout)
	{
		PageContent collected = new PageContent();
		foreach (IPageElement element in layout)
		{
			TextBlock block = element.GetElement() as TextBlock;
			if (block == null)
				continue;
			bool hasBox = false;
			foreach (IPageElement inner in block)
			{
				if (inner.GetElement() is BoxSequence)
				{
					hasBox = true;
					break;
				}
			}
			if (!hasBox)
				continue;
			TextBlock current = new TextBlock();
			for (int row = 0; row < block.RowCount(); row++)
			{
				LayoutGroup group = block.GetItem(row);
				for (int index = 0; index < group.GetTotalCount(); index++)
				{
					PageItem item = group.GetItem(index);
					if (item is BoxSequence)
					{
						if (current.ElementCount() != 0)
						{
							collected.AddElement(current);
							current = new TextBlock();
						}
						collected.AddElement(item);
					}
					else
					{
						current.AddElement(item);
					}
				}
			}
			if (current.ElementCount() != 0)
			{
				collected.AddElement(current);
			}
			block.ClearRows();
		}
		layout.ArrangeChildren();
		layout.MergeFrom(collected);
	}

	internal void Render(RenderContext content)
	{
		FlowPageLayout layout = ConvertContent(content);
		RectangleF bounds = layout.Bounds;
		// The writer receives the page size and the layout bounds before TryWrite. A false result
		// from TryWrite throws InvalidOperationException.
		m_Helper.Layout(content.GetPageSize(), bounds);
		if (!((ILayoutWriter)m_Helper).TryWrite(layout))
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 7));
		}
	}

	internal PageLayout2 Context
	{
		// Returns the layout of the Page that the writer fills.
		get { return m_Page.GetLayout(); }
	}

	private Page m_Page;
	private PageSetupBase m_Helper;
	private PageOptions m_Setting;
}
