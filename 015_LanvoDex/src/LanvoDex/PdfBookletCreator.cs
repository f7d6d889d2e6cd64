/*
 * Lays the pages of a loaded PDF two to an output page, side by side, in the order used to print a
 * booklet. The public CreateBooklet methods check their arguments, load the source file, hand it
 * to BuildBooklet, then save and close the result. BuildBooklet adds one output page per pair of
 * source pages, asks GetIndices which source page goes in the left and right half, and draws each
 * one as a template into a half-width slot. The fullest overload can also run caller callbacks
 * before and after each page is drawn.
 */
using System;
using System.Drawing;

using LanvoDex.Graphics;
using LanvoDex.Widget;

namespace LanvoDex 
{

	/// <summary>
	/// Creates the books from PdfDocument objects.
	/// </summary>
	public sealed class PdfBookletCreator 
	{
		#region Constructors
        /// <summary>
        /// The class is used only through static members; this constructor throws, so no instance
        /// can be made even by reflection.
        /// </summary>
        private PdfBookletCreator()
        {
            throw new NotSupportedException();
        }
		#endregion
        #region Methods
		/// <summary>
		/// Creates a one side only booklet.
		/// </summary>
		/// <param name="from">Initial document path.</param>
		/// <param name="into">Creating document path.</param>
		/// <param name="pageSize">Page Size.</param>
		public static void CreateBooklet(string from, string into, SizeF pageSize)
		{
			// Defaults to one-sided ordering, where sheets are never swapped.
			CreateBooklet(from, into, pageSize, false);
		}

		/// <summary>
		/// Creates a two side booklet if the value of twoSide is true.
		/// </summary>
		/// <param name="from">Initial document.</param>
		/// <param name="into">Creating document path.</param>
		/// <param name="pageSize">Page Size.</param>
		/// <param name="twoSide">Defines whether the booklet will be two sided.</param>
		public static void CreateBooklet(string from, string into, SizeF pageSize, bool twoSide)
		{
			if (from == null)
				throw new ArgumentNullException("from");
			if (from == string.Empty)
				throw new ArgumentOutOfRangeException("from");
			if (into == null)
				throw new ArgumentNullException("into");
			if (into == string.Empty)
				throw new ArgumentOutOfRangeException("into");
			if (pageSize == SizeF.Empty)
				throw new ArgumentOutOfRangeException("into");

			// The loaded source is passed to BuildBooklet, and only the new document is saved and
			// closed.
			PdfLoadedDocument doc = new PdfLoadedDocument(from);
			PdfNewDocument newDoc = BuildBooklet( doc, pageSize, twoSide );
			newDoc.Save(into);
			newDoc.Close();
		}
		
        /// <summary>
        /// Shorthand for a one-sided build with no callbacks.
        /// </summary>
        internal static PdfNewDocument BuildBooklet(PdfLoadedDocument original, SizeF size)
        {
            return BuildBooklet(original, size, false);
        }
        internal static PdfNewDocument BuildBooklet(PdfLoadedDocument original, SizeF size, bool twoSide)
        {
            return BuildBooklet(original, size, twoSide, null, null, null);
        }
        /// <summary>
        /// The source document is passed unchanged to both callbacks as their sender; either
        /// callback may be null.
        /// </summary>
        internal static PdfNewDocument BuildBooklet(PdfLoadedDocument original, SizeF size, bool twoSide,
            PdfDocument source, DrawPageInBookletEventHandler drawPageObjectsEventHandler, DrawPageInBookletEventHandler drawTemplateEventHandler)
        {
            if (original == null)
                throw new ArgumentNullException("original");
            if (size == SizeF.Empty)
                throw new ArgumentOutOfRangeException("size");

            // Each source page gets half the output width and the full height; p0 is the left slot
            // and p1 starts at the midpoint.
            SizeF s = new SizeF(size.Width / 2, size.Height);
            PointF p0 = PointF.Empty;
            PointF p1 = new PointF(s.Width, 0);
            PdfNewDocument doc = new PdfNewDocument();
            doc.PageSettings.Size = size;
            // With zero margins the two slots fill the whole output page.
            doc.PageSettings.Margins.All = 0;
            int count = original.Pages.Count;

            PdfPageCollection pages = original.Pages;
            // One output page holds two source pages, so this rounds up: 5 pages give 2 + 1 = 3
            // sheets, and 0 pages give an empty document.
            int sheets = count / 2 + count % 2;
            bool revert = false;
            if (twoSide)
            {
                // For two-sided output with an even sheet count, each pair is swapped left to
                // right; 4 pages give 2 sheets, so sheet 0 draws page 3 on the left and page 0 on
                // the right.
                revert = (sheets % 2 == 0);
            }

            int index = 0;
            int[] ind;
            PdfNewPage page = null;
            PdfPageBase page_s = null;

            for (int i = 0; i < sheets; i++)
            {
                page = doc.Pages.Add(size, doc.PageSettings.Margins) as PdfNewPage;
                ind = PdfBookletCreator.GetIndices(i, count, twoSide);

                index = revert ? ind[1] : ind[0];
                // A negative index means that half stays blank.
                if (index >= 0)
                {
                    page_s = pages[index];
                    if (drawPageObjectsEventHandler != null)
                    {
                        // Runs before the template is drawn, with the source page, its index, the
                        // new page and the sheet number.
                        drawPageObjectsEventHandler(source, new DrawPageInBookletEventArgs(page_s, index, page, i));
                    }
                    PdfTemplate template = page_s.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p0, s);
                    // Runs after the template is on the canvas, so anything it draws lands on top.
                    if (drawTemplateEventHandler != null)
                    {
                        drawTemplateEventHandler(source, new DrawPageInBookletEventArgs(page_s, index, page, i));
                    }
                }

                // Fills the other half with the other member of the pair, again honouring the
                // swap.
                index = revert ? ind[0] : ind[1];
                if (index >= 0)
                {
                    page_s = pages[index];
                    if (drawPageObjectsEventHandler != null)
                    {
                        drawPageObjectsEventHandler(source, new DrawPageInBookletEventArgs(page_s, index, page, i));
                    }
                    PdfTemplate template = page_s.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p1, s);
                    if (drawTemplateEventHandler != null)
                    {
                        drawTemplateEventHandler(source, new DrawPageInBookletEventArgs(page_s, index, page, i));
                    }
                }
            }
            return doc;
        }
        /// <summary>
        /// Variant without callbacks that takes its margins from the caller instead of setting them
        /// to zero.
        /// </summary>
        internal static PdfNewDocument BuildBooklet(PdfLoadedDocument original, SizeF size, bool twoSide, PdfMargins margins)
        {
            if (original == null)
                throw new ArgumentNullException("original");
            if (size == SizeF.Empty)
                throw new ArgumentOutOfRangeException("size");

            // Here the slot width is half of size.Height and the slot height is size.Width.
            SizeF s = new SizeF(size.Height / 2, size.Width);
            PointF p0 = PointF.Empty;
            PointF p1 = new PointF(s.Width, 0);
            PdfNewDocument doc = new PdfNewDocument();
            doc.PageSettings.Margins = margins;
            int count = original.Pages.Count;

            PdfPageCollection pages = original.Pages;
            int sheets = count / 2 + count % 2;
            bool revert = false;
            if (twoSide)
            {
                revert = (sheets % 2 == 0);
            }
            
            int index = 0;
            int[] ind;
            PdfPageBase page_s;
            PdfNewPage page;
            PdfTemplate template;
            for (int i = 0; i < sheets; i++)
            {
                // Pages are added with the document's current page settings rather than an
                // explicit size.
                page = doc.Pages.Add() as PdfNewPage;
                doc.PageSettings.Size = size;
                ind = PdfBookletCreator.GetIndices(i, count, twoSide);

                index = revert ? ind[1] : ind[0];
                if (index >= 0)
                {
                    page_s = pages[index];
                    template = page_s.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p0, s);
                }

                index = revert ? ind[0] : ind[1];
                if (index >= 0)
                {
                    page_s = pages[index];
                    template = page_s.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p1, s);
                }
            }
            return doc;
        }
		/// <summary>
		/// Gets the pair of pages which will be displayed at the n-th sheet of paper.
		/// </summary>
		/// <param name="n">Zero based index of sheet.</param>
		/// <param name="pageCount">Number of pages in the book.</param>
		/// <param name="twoSide">Defines whether the booklet will be two sided.</param>
		/// <returns>The returned value is an integer[2] object. If a value of the integer[2] object is negative, it means there is no page to be displayed at the corresponding side.</returns>
		private static int[] GetIndices(int n, int pageCount, bool twoSide)
		{
			int even = n;
			// For an even page count this pairs page n with page count minus n minus one, for
			// example count 4 and n 0 give 3; for an odd count it is count minus n, so count 5 and
			// n 0 give 5.
			int odd = pageCount - even - (pageCount + 1) % 2;
			int[] array = new int[2];

			// An index past the last page has no page to pair with, so it is marked -1; with 5
			// pages, sheet 0 draws page 0 beside a blank half.
			if (odd >= pageCount)
			{
				odd = -1;
			}

			// In two-sided mode every odd sheet puts its pair in the other order: with 4 pages,
			// sheet 1 yields [2,1] instead of [1,2].
			if (twoSide && even % 2 > 0)
			{
				array[0] = odd;
				array[1] = even;
			} 
			else
			{
				array[0] = even;
				array[1] = odd;
			}

			return array;
		}
		#endregion

    }
}
