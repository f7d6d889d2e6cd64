// Written from its callers: a Word bookmark as an outline level of the PDF written (PdfExportState.RegisterBookmark/CompleteBookmark, the converters' ConvertBookmarkToPdfBookmark/AddLinkNodes, the TOC link fillers), and the argument the document's bookmark-layout event hands it in.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WelriTec.Documents.Rendering
{
	public class BookmarkLevel
	{
		private List<BookmarkLevel> childObjects = new List<BookmarkLevel>();

		private Color color = Color.SaddleBrown;

		private BookmarkTextStyle style = BookmarkTextStyle.Bold;

		// One below the root title the converters write at level 0.
		private int level = 1;

		/// <summary>
		/// The bookmark name the TOC and hyperlink fields point at.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The text the bookmark encloses.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// The outline depth of the PDF bookmark.
		/// </summary>
		public int Level
		{
			get { return level; }
			set { level = value; }
		}

		/// <summary>
		/// Text style of the PDF bookmark; Bold (the default) gives way to ToPdfParameterList.WordBookmarksTextStyle.
		/// </summary>
		public BookmarkTextStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		/// <summary>
		/// Colour of the PDF bookmark; SaddleBrown (the default) gives way to ToPdfParameterList.WordBookmarksColor.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Whether the bookmark start has been matched by its end.
		/// </summary>
		public bool IsPair { get; set; }

		/// <summary>
		/// The 1-based page the bookmark is on; 0 when it was not laid out.
		/// </summary>
		public int TargetPageNumber { get; set; }

		/// <summary>
		/// The bounds of the bookmark on its page.
		/// </summary>
		public RectangleF TargetBounds { get; set; }

		/// <summary>
		/// The bookmarks nested in this one.
		/// </summary>
		public List<BookmarkLevel> ChildObjects
		{
			get { return childObjects; }
		}

		/// <summary>
		/// The level this one is nested in; the current level returns to it when the bookmark is completed.
		/// </summary>
		internal BookmarkLevel Owner { get; set; }

		/// <summary>
		/// Set when the bookmark end has been drawn.
		/// </summary>
		internal bool IsDrawComplete { get; set; }
	}

	public class BookmarkLevelEventArgs : EventArgs
	{
		/// <summary>
		/// The outline level just made; a handler may change its Level, Style and Color.
		/// </summary>
		public BookmarkLevel BookmarkLevel { get; set; }

		/// <summary>
		/// The bookmark start the level is made for.
		/// </summary>
		public WelriTec.BookmarkStart BookmarkStart { get; set; }
	}
}
