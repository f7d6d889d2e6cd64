// Written from its callers: 004 PrintHelper.PrintWord reads Document.PageCount (the page count it returns) and
// Document.PrintDocument (a System.Drawing.Printing.PrintDocument it gives a printer name, a document name and a copy count
// and prints); 037 PreviewManager reads PageCount too. The pages are the ones the built paginator lays out
// (DocumentPaginator.Initialize, as the page-image exporter uses it), measured on bitmap pages as the paginator's own
// layout-only runs do (DocumentPaginator.LayoutDocumentPages/PrepareLayout: imageType = ImageType.Bitmap). The print
// document follows the viewer's print document (061 DocumentViewer.cs PrintDocument/OnBeginPrint/OnQueryPageSettings/
// OnPrintPage/OnEndPrint): made on first read, the from/to pages of its printer settings, one document page per sheet,
// landscape for a page wider than tall, disposed after each job; each page is drawn by DocumentPaginator.RenderPage (one
// laid-out page on a given Graphics, in points).
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Document
	{
		private PrintDocument printDocument;

		private DocumentPaginator printPaginator;

		private List<PageLayoutCalculator> printPages;

		private int printPageIndex;

		private int printToPage;

		/// <summary>
		/// Lays the document out and returns its number of pages (0 for a document without sections).
		/// </summary>
		public int PageCount
		{
			get
			{
				using (DocumentPaginator paginator = new DocumentPaginator())
				{
					paginator.SetImageType(ImageType.Bitmap);
					List<PageLayoutCalculator> pages = paginator.Initialize(this);
					if (pages == null)
					{
						return 0;
					}
					int count = pages.Count;
					paginator.ResetState();
					return count;
				}
			}
		}

		/// <summary>
		/// The print document that prints the laid-out pages of the document.
		/// </summary>
		public PrintDocument PrintDocument
		{
			get
			{
				if (printDocument == null)
				{
					printDocument = new PrintDocument();
					printDocument.BeginPrint += new PrintEventHandler(OnBeginPrint);
					printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(OnQueryPageSettings);
					printDocument.EndPrint += new PrintEventHandler(OnEndPrint);
					printDocument.PrintPage += new PrintPageEventHandler(OnPrintPage);
				}
				return printDocument;
			}
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			printPaginator = new DocumentPaginator();
			printPaginator.SetImageType(ImageType.Bitmap);
			printPages = printPaginator.Initialize(this);
			int count = printPages == null ? 0 : printPages.Count;
			int fromPage = printDocument.PrinterSettings.FromPage;
			printToPage = printDocument.PrinterSettings.ToPage;
			printPageIndex = fromPage > 0 ? fromPage - 1 : 0;
			if (printToPage <= 0 || printToPage > count)
			{
				printToPage = count;
			}
		}

		private void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			if (printPageIndex < printToPage)
			{
				SizeF size = printPages[printPageIndex].GetPageSetup().PageSize;
				System.Drawing.Printing.PaperSize paperSize = e.PageSettings.PaperSize;
				e.PageSettings.Landscape = size.Width > size.Height && paperSize.Width < paperSize.Height;
			}
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			if (printPageIndex >= printToPage)
			{
				return;
			}
			e.Graphics.PageUnit = GraphicsUnit.Point;
			printPaginator.RenderPage(printPages[printPageIndex], e.Graphics, printPageIndex + 1);
			printPageIndex++;
			e.HasMorePages = printPageIndex < printToPage;
		}

		private void OnEndPrint(object sender, PrintEventArgs e)
		{
			if (printPaginator != null)
			{
				if (printPages != null)
				{
					printPaginator.ResetState();
				}
				printPaginator.Dispose();
				printPaginator = null;
				printPages = null;
			}
			if (printDocument != null)
			{
				printDocument.Dispose();
				printDocument = null;
			}
		}
	}
}
