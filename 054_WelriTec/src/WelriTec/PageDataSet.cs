// The rendered-page front the WPF Word viewer 057 calls (DocDocumentViewer.StartPageRendering/PagesSaveToImage/PreloadPage,
// Page, VirtualizingPagePanel), written over the page pipeline the library holds under other names: Document.PrescanDocument
// is the page-image export with the hidden-text option (DocumentImageExporter.ExportWithHiddenFlag, which lays the document
// out and renders its pages: DocumentPaginator.RenderPagesToImages); each rendered page reaches Document.PageRendered as a
// PageDescriptor, which RegisterPageGenerated hands on as a
// PageDataSet (twins of the descriptor: DocumentLayouter.2.3 ItemEventArgs, PageLayouter.2 RenderJob). The link areas are the
// page's url/path bounds (FontResolver.GetFloatingBounds) and the bookmark links its BookmarkEntry2 list;
// BookmarkTarget's names stand in the same statements as 056's BookmarkHyperlink (VirtualizingPagePanel.AddBookmark).
// PageList (the laid-out pages FindChar walks) gives its count only: the walk of a page's elements is not written.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// Called for each page the document renders (Document.RegisterPageGenerated).
	/// </summary>
	public delegate void PageGeneratedHandler(object sender, PageDataSet e);

	public partial class Document
	{
		/// <summary>
		/// Lays the document out and renders its pages; each page raises the handlers given to RegisterPageGenerated.
		/// </summary>
		public void PrescanDocument(ImageType type, bool hiddenText)
		{
			new DocumentImageExporter().ExportWithHiddenFlag(this, type, hiddenText);
		}

		/// <summary>
		/// Adds a handler called for each page PrescanDocument renders.
		/// </summary>
		public void RegisterPageGenerated(PageGeneratedHandler handler)
		{
			PageRendered += delegate (object sender, PageDescriptor descriptor)
			{
				handler(sender, new PageDataSet(descriptor));
			};
		}
	}

	/// <summary>
	/// One rendered page: its index, the page count and sizes, its image, its link areas and bookmark links, the laid-out pages.
	/// </summary>
	public class PageDataSet : EventArgs
	{
		private readonly PageDescriptor descriptor;

		internal PageDataSet(PageDescriptor descriptor)
		{
			this.descriptor = descriptor;
		}

		/// <summary>The 0-based index of the rendered page.</summary>
		public int GetLoadedPageNumber()
		{
			return descriptor.GetPageIndex();
		}

		public int GetPageCount()
		{
			return descriptor.GetPageCount();
		}

		/// <summary>The sizes of all pages, in points.</summary>
		public System.Windows.Size[] GetSizeCollection()
		{
			SizeF[] sizes = descriptor.GetPageSizes();
			System.Windows.Size[] result = new System.Windows.Size[sizes.Length];
			for (int i = 0; i < sizes.Length; i++)
			{
				result[i] = new System.Windows.Size(sizes[i].Width, sizes[i].Height);
			}
			return result;
		}

		/// <summary>The page's image as a WPF bitmap (null when the page was not rendered to an image).</summary>
		public BitmapSource GetThumbnails()
		{
			Image image = descriptor.GetImage();
			if (image == null)
			{
				return null;
			}
			MemoryStream stream = new MemoryStream();
			image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			stream.Position = 0;
			return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
		}

		/// <summary>
		/// The page as a WPF drawing: the library renders pages to GDI+ images only (no descriptor rendering carries a WPF
		/// drawing), so there is none and the viewer draws the image.
		/// </summary>
		public DrawingImage GetDXImage()
		{
			return null;
		}

		/// <summary>The link areas of the page: url or path, and its bounds in points.</summary>
		public List<Dictionary<string, System.Windows.Rect>> GetHyperLinks()
		{
			List<Dictionary<string, System.Windows.Rect>> result = new List<Dictionary<string, System.Windows.Rect>>();
			List<Dictionary<string, RectangleF>> links = descriptor.GetFloatingBounds();
			if (links == null)
			{
				return result;
			}
			foreach (Dictionary<string, RectangleF> group in links)
			{
				Dictionary<string, System.Windows.Rect> converted = new Dictionary<string, System.Windows.Rect>();
				foreach (KeyValuePair<string, RectangleF> link in group)
				{
					converted[link.Key] = new System.Windows.Rect(link.Value.X, link.Value.Y, link.Value.Width, link.Value.Height);
				}
				result.Add(converted);
			}
			return result;
		}

		/// <summary>The bookmark links of the page, by bookmark name.</summary>
		public List<Dictionary<string, BookmarkTarget>> GetBookmarkHyperlinks()
		{
			List<Dictionary<string, BookmarkTarget>> result = new List<Dictionary<string, BookmarkTarget>>();
			List<Dictionary<string, BookmarkEntry2>> entries = descriptor.GetBookmarkEntries();
			if (entries == null)
			{
				return result;
			}
			foreach (Dictionary<string, BookmarkEntry2> group in entries)
			{
				Dictionary<string, BookmarkTarget> converted = new Dictionary<string, BookmarkTarget>();
				foreach (KeyValuePair<string, BookmarkEntry2> entry in group)
				{
					converted[entry.Key] = new BookmarkTarget(entry.Value);
				}
				result.Add(converted);
			}
			return result;
		}

		/// <summary>The laid-out pages of the document.</summary>
		public PageList GetLoadedPages()
		{
			return new PageList(descriptor.GetPages());
		}
	}

	/// <summary>
	/// A bookmark link on a rendered page: where it stands (page, bounds in points) and where its bookmark stands.
	/// </summary>
	public class BookmarkTarget
	{
		private readonly BookmarkEntry2 entry;

		internal BookmarkTarget(BookmarkEntry2 entry)
		{
			this.entry = entry;
		}

		/// <summary>The 1-based page the link stands on.</summary>
		public int ToPageNumber()
		{
			return entry.GetSourcePage();
		}

		/// <summary>The bounds of the link on its page.</summary>
		public RectangleF ToRect()
		{
			return entry.GetSourceBounds();
		}

		/// <summary>The 1-based page of the bookmark.</summary>
		public int ToTargetPageNumber()
		{
			return entry.GetTargetPage();
		}

		/// <summary>The bounds of the bookmark on its page (empty when it was not found).</summary>
		public RectangleF ToStrLocation()
		{
			return entry.GetTargetBounds();
		}
	}

	/// <summary>
	/// The laid-out pages of a rendered document.
	/// </summary>
	public partial class PageList
	{
		private readonly List<PageLayoutCalculator> pages;

		public PageList()
		{
			pages = new List<PageLayoutCalculator>();
		}

		internal PageList(List<PageLayoutCalculator> pages)
		{
			this.pages = pages ?? new List<PageLayoutCalculator>();
		}

		public int Count
		{
			get { return pages.Count; }
		}
	}
}

internal partial class PageDescriptor
{
	internal int GetPageIndex()
	{
		return pageIndex;
	}

	internal SizeF[] GetPageSizes()
	{
		return pageSizes;
	}

	internal Image GetImage()
	{
		return image;
	}

	internal List<Dictionary<string, BookmarkEntry2>> GetBookmarkEntries()
	{
		return bookmarkEntries;
	}

	internal List<Dictionary<string, RectangleF>> GetFloatingBounds()
	{
		return floatingBounds;
	}

	internal int GetPageCount()
	{
		return pageCount;
	}

	internal List<PageLayoutCalculator> GetPages()
	{
		return pages;
	}
}

internal partial class BookmarkEntry2
{
	internal RectangleF GetSourceBounds()
	{
		return sourceBounds;
	}

	internal int GetSourcePage()
	{
		return sourcePage;
	}

	internal RectangleF GetTargetBounds()
	{
		return targetBounds;
	}

	internal int GetTargetPage()
	{
		return targetPage;
	}
}
