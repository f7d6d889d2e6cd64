// The walk of the laid-out pages the WPF Word viewer 057 makes to find text (DocDocumentViewer.FindChar over PageList, then
// its FindCharInElements): RenderedPages[i].GetContentElements()[j].GetData() / .GetChildElements(). Written over the page
// model: a page (PageLayoutCalculator) holds its header, footer and body blocks in one list (HeaderFooters; header and footer
// blocks are owned by their HeaderFooter: PageLayoutCalculator.ApplyLineNumbering.cs:249/254 reads GetItem(0).Owner() as HeaderFooter and its
// Children()); a block's text is its TextRange's or TextSegment's Text (DocumentLayoutHelper.2.cs:84-93), its bounds Bounds().
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Fields;

namespace WelriTec
{
	public partial class PageList
	{
		/// <summary>The laid-out page at the 0-based index.</summary>
		public RenderedPage this[int index]
		{
			get { return new RenderedPage(pages[index]); }
		}
	}

	/// <summary>
	/// A laid-out page: its header, footer and body blocks.
	/// </summary>
	public class RenderedPage
	{
		private readonly PageLayoutCalculator page;

		internal RenderedPage(PageLayoutCalculator page)
		{
			this.page = page;
		}

		/// <summary>The blocks of the page: header, footer and body.</summary>
		public List<RenderedElement> GetContentElements()
		{
			return RenderedElement.Wrap(page.HeaderFooters);
		}
	}

	/// <summary>
	/// A laid-out block of a page: the document item it lays out, its bounds in points, its text and its child blocks.
	/// </summary>
	public class RenderedElement
	{
		private readonly LayoutBlock block;

		internal RenderedElement(LayoutBlock block)
		{
			this.block = block;
		}

		internal static List<RenderedElement> Wrap(List<LayoutBlock> blocks)
		{
			List<RenderedElement> result = new List<RenderedElement>(blocks.Count);
			foreach (LayoutBlock item in blocks)
			{
				result.Add(new RenderedElement(item));
			}
			return result;
		}

		/// <summary>The document item the block lays out (a HeaderFooter for header and footer blocks).</summary>
		public object GetData()
		{
			return block.Owner();
		}

		public List<RenderedElement> GetChildElements()
		{
			return Wrap(block.Children());
		}

		public RectangleF GetBounds()
		{
			return block.Bounds();
		}

		/// <summary>The text the block lays out (null when it lays out no text).</summary>
		public string GetText()
		{
			if (block.Owner() is TextRange)
			{
				return (block.Owner() as TextRange).Text;
			}
			if (block.Owner() is TextSegment)
			{
				return (block.Owner() as TextSegment).Text;
			}
			return null;
		}
	}
}
