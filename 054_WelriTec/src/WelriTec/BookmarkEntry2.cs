// Written from its callers (FontResolver.DrawListNumber/.BuildTocFromField, DocumentPaginator, the layouters and writers): the page link entry, the paragraph/table layout state and the layout data of a layouter's owner.
using System.Drawing;

/// <summary>
/// A bookmark hyperlink or TOC entry found while a page is drawn: the bookmark it points to (the target), where the
/// link stands (source bounds and page) and where the bookmark stands (target bounds, page and text).
/// </summary>
internal partial class BookmarkEntry2
{
	private RectangleF sourceBounds;
	private int sourcePage;
	private RectangleF targetBounds;
	private int targetPage;
	private string targetText;
	private bool isTocLink;
	private string text;
	private int level;

	internal BookmarkEntry2()
	{
	}

	internal string GetTarget()
	{
		return bookmarkName;
	}

	internal void SetTarget(string value)
	{
		bookmarkName = value;
	}

	internal void SetSourceBounds(RectangleF value)
	{
		sourceBounds = value;
	}

	internal void SetSourcePage(int value)
	{
		sourcePage = value;
	}

	internal void SetTargetBounds(RectangleF value)
	{
		targetBounds = value;
	}

	internal void SetTargetPage(int value)
	{
		targetPage = value;
	}

	internal void SetTargetText(string value)
	{
		targetText = value;
	}

	internal void SetIsTocLink(bool value)
	{
		isTocLink = value;
	}

	internal void SetText(string value)
	{
		text = value;
	}

	internal int GetLevel()
	{
		return level;
	}

	internal void SetLevel(int value)
	{
		level = value;
	}
}

namespace WelriTec.Documents
{
	/// <summary>
	/// Layout state of a paragraph the layouters keep on it between passes.
	/// </summary>
	public partial class Paragraph
	{
		/// <summary>
		/// Whether LastTabPosition has been worked out from the tab stops (the layouters compute it once per paragraph).
		/// </summary>
		internal bool HasCalculatedTabPosition { get; set; }

		/// <summary>
		/// Position of the last real tab stop of the paragraph.
		/// </summary>
		internal float LastTabPosition { get; set; }

		/// <summary>
		/// Set when the last tab stop lies at or beyond the client width of the page, so items after it stand out of the area.
		/// </summary>
		internal bool IsItemsOutOfArea { get; set; }

		/// <summary>
		/// The list label text the layout made for the paragraph; the text writers write it before the paragraph text.
		/// </summary>
		internal string ListText { get; set; }

		/// <summary>
		/// The items of the paragraph as the layouters walk them.
		/// </summary>
		internal WelriTec.Interface.IDocumentObjectCollection WidgetCollection
		{
			get { return ChildObjects; }
		}

		/// <summary>
		/// Set once a framed paragraph has been laid out a second time, so it is not laid out again (as DocPicture.HasRelayout).
		/// </summary>
		internal bool HasRelayout { get; set; }
	}
}

namespace WelriTec
{
	public abstract partial class DocumentContainer
	{
		/// <summary>
		/// Whether the node has children (the builders and writers drop an empty last paragraph, clear a filled cell).
		/// </summary>
		internal bool HasChildElements
		{
			get { return ChildObjects.Count > 0; }
		}
	}

	/// <summary>
	/// Layout state of a table the layouters keep on it between passes.
	/// </summary>
	public partial class Table
	{
		/// <summary>
		/// Bounds of the laid-out table (of a floating table: its absolute area).
		/// </summary>
		internal System.Drawing.RectangleF TableBounds { get; set; }

		/// <summary>
		/// Whether the cell widths of the table have been worked out.
		/// </summary>
		internal bool IsHasCaculatedCellWidth { get; set; }

		/// <summary>
		/// Whether the table has been split over pages or columns.
		/// </summary>
		internal bool IsSplitted { get; set; }

		/// <summary>
		/// Whether the first row of the table did not fit and was split (the table layouter lays the table out again then).
		/// </summary>
		internal bool IsSplitFirstRow { get; set; }

		/// <summary>
		/// The page the table was last laid out on (a following table on the same page is placed under it).
		/// </summary>
		internal PageLayoutCalculator LastLayoutPage { get; set; }

		/// <summary>
		/// The frame settings of a table in a frame: those of the first paragraph of its first cell, as the layouters read
		/// them (ColumnBalancer.LayoutFrameElements, BodyLayouter.7, DocumentLayouter2.9).
		/// </summary>
		internal WelriTec.Formatting.ParagraphFormat FrameFormat
		{
			get { return Rows[0].Cells[0].Paragraphs[0].Format; }
		}

		internal short FrameX
		{
			get { return FrameFormat.FrameX; }
		}

		internal short FrameY
		{
			get { return FrameFormat.FrameY; }
		}
	}
}

internal abstract partial class LayoutBase
{
	/// <summary>
	/// The layout data of the item this layouter lays out, under the name the picture layouter and the column balancer
	/// (.4.3, .19) read it by (ejc(RectangleF) is the layout-area setter).
	/// </summary>
	internal LayoutContainer2 ejc()
	{
		return jfa();
	}
}

internal partial class LayoutContainer2
{
	/// <summary>
	/// The paddings of the layout data, as the picture layouter reads them (PictureLayouter.LayoutPicture/.Positions Primary(); the twin
	/// FloatingPictureLayout.12 reads GetPaddings() there).
	/// </summary>
	internal BorderSpacing Primary()
	{
		return Paddings;
	}
}

internal partial class ParagraphLayoutInfo
{
	// Method-style names the column balancer, the floating checker and the page renderer read these values under
	// (FontResolver.DrawListNumber pcw() is the list number alignment, as the twin DocumentPainter.7 reads info.NumberAlignment).
	internal bool IsKeepLinesTogether()
	{
		return KeepLines;
	}

	internal float GetFirstLineIndent()
	{
		return FirstLineIndent;
	}

	internal WelriTec.Documents.ListNumberAlignment pcw()
	{
		return NumberAlignment;
	}
}
