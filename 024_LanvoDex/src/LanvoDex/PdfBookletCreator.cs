/*
 * Builds a booklet PDF by placing two source pages side by side on each output sheet, pairing the
 * i-th page from the front of the source with the i-th page counted back from the end. The public
 * CreateBooklet overloads check their arguments, load the source file, call BuildBookletDocument,
 * then save and close the result. BuildBookletPages and BuildBookletPagesWithMargins both ask
 * GetPageIndexs which two source indices belong on sheet i. In two-sided output the halves can
 * also be exchanged, on single sheets or on every sheet.
 */
using System;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using System.Drawing;

namespace LanvoDex
{
    /// <summary>
    /// Provides method to create booklets.
    /// </summary>
    public sealed class PdfBookletCreator
    {
        //Disable constructor.
        private PdfBookletCreator()
        {
            // Throwing here means the class cannot be instantiated at all, even through
            // reflection, so it is reached only through its static members.
            throw new NotSupportedException();
        }

        #region PublicMembers

        //Public methods.

        /// <summary>
        /// Creates a booklet by newly created PDF document named by <see cref="PdfNewDocument"/> class from the
        /// document.
        /// </summary>
        /// <param name="from">The exiting file path to PDF document used to create booklet.</param>
        /// <param name="into">The file path to PDF document to save the new booklet document.</param>
        /// <param name="pageSize">Page size of each page in booklet.</param>
        /// <exception cref="ArgumentNullException"><paramref name="from"/> or <paramref name="into"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="from"/> or <paramref name="into"/> is empty sting.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="pageSize"/> is empty.</exception>
        public static void CreateBooklet(string from, string into, SizeF pageSize)
        {
            // Single-sided layout, so no halves are exchanged.
            CreateBooklet(from, into, pageSize, false);
        }
        /// <summary>
        /// Creates a booklet by newly created PDF document named by <see cref="PdfNewDocument"/> class from the
        /// document.
        /// </summary>
        /// <param name="from">The exiting file path to PDF document used to create booklet.</param>
        /// <param name="into">The file path to PDF document to save the new booklet document.</param>
        /// <param name="pageSize">Page size of each page in booklet.</param>
        /// <param name="twoSide">True - Double-side printing, false - Single-side printing.</param>
        /// <exception cref="ArgumentNullException"><paramref name="from"/> or <paramref name="into"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="from"/> or <paramref name="into"/> is empty sting.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="pageSize"/> is empty.</exception>
        public static void CreateBooklet(string from, string into, SizeF pageSize, bool twoSide)
        {
            if(from == null)
                throw new ArgumentNullException("from");

            if(from == string.Empty)
                throw new ArgumentOutOfRangeException("from");

            if(into == null)
                throw new ArgumentNullException("into");

            if(into == string.Empty)
                throw new ArgumentOutOfRangeException("into");

            // SizeF.Empty is 0 by 0, so only that exact size is rejected; a size with just one
            // zero side passes.
            if(pageSize == SizeF.Empty)
                throw new ArgumentOutOfRangeException("pageSize");

            // The loaded source goes straight to the builder; only the new booklet is saved and
            // closed here.
            LoadedPdfDocument document = new LoadedPdfDocument(from);
            PdfNewDocument booklet = BuildBookletDocument(document, pageSize, twoSide);
            booklet.Save(into);
            booklet.Close();
        }
        #endregion //PublicMembers

        #region InternalMembers

        internal static PdfNewDocument CreateBookletDocument(LoadedPdfDocument document, SizeF pageSize)
        {
            return BuildBookletDocument(document, pageSize, false);
        }

        internal static PdfNewDocument BuildBookletDocument(LoadedPdfDocument document, SizeF pageSize,
                                                     bool twoSide)
        {
            // A null sender and null callbacks mean no events are raised while drawing.
            return BuildBookletPages(document, pageSize, twoSide, null, null, null);
        }

        internal static PdfNewDocument BuildBookletPages(LoadedPdfDocument document, SizeF pageSize, 
                                                     bool twoSide, PdfDocument doc,
                                                     DrawPageInBookletEventHandler beforeDraw,
                                                     DrawPageInBookletEventHandler afterDraw)
        {
            if(document == null)
                throw new ArgumentNullException("document");

            if(pageSize == SizeF.Empty)
                throw new ArgumentOutOfRangeException("pageSize");

            PdfNewPage page = null;
            // Each sheet keeps the full pageSize and is split into a left and a right half, and
            // each source page is stretched into one half. For an 842 by 595 sheet each half is
            // 421 by 595, and the right half starts at x = 421.
            SizeF size = new SizeF(pageSize.Width / 2, pageSize.Height);
            PointF p1 = PointF.Empty;
            PointF p2 = new PointF(size.Width, 0);

            PdfNewDocument newDoc = new PdfNewDocument();
            newDoc.PageSettings.Size = pageSize;
            // Zero margins let the two halves cover the whole sheet.
            newDoc.PageSettings.Margins.All = 0;

            int pagesCount = document.Pages.Count;
            PdfPageCollection pages = document.Pages;

            // Sheet count is the page count halved and rounded up: 5 pages give 2 + 1 = 3 sheets
            // and 4 pages give 2. With zero pages the loop never runs and an empty document is
            // returned.
            int doubleCount = pagesCount / 2 + pagesCount % 2;
            bool isSwapped = false;
            // With two-sided output and an even sheet count, every sheet has its left and right
            // sources exchanged, on top of the per-sheet order from GetPageIndexs.
            if(twoSide)
                isSwapped = (doubleCount % 2 == 0);

            for(int i = 0; i < doubleCount; i++)
            {
                page = newDoc.Pages.Add(pageSize, newDoc.PageSettings.Margins) as PdfNewPage;

                int[] indexs = GetPageIndexs(i, pagesCount, twoSide);
                int pageIndex;

                // isSwapped can only be true when twoSide is, so the left half takes indexs[1]
                // exactly when sheets are swapped. With 4 pages two-sided, sheet 0 gets [0, 3] and
                // draws page 3 on the left and page 0 on the right.
                pageIndex = (twoSide && isSwapped) ? indexs[1] : indexs[0];
                // A negative index marks a blank half, which stays empty and raises no events.
                if(pageIndex >= 0)
                {
                    PdfPageBase von = pages[pageIndex];
                    // Each callback gets doc as sender, plus the source page, its index, the
                    // target sheet and the sheet number, once before and once after each half is
                    // drawn.
                    if(beforeDraw != null)
                        beforeDraw(doc, new DrawPageInBookletEventArgs(von, pageIndex,
                            page, i));
                    // The source page is captured as a template and drawn scaled to the half-sheet
                    // size.
                    PdfTemplate template = von.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p1, size);
                    if(afterDraw != null)
                        afterDraw(doc, new DrawPageInBookletEventArgs(von, pageIndex,
                            page, i));
                }

                // The right half takes the other entry of the pair.
                pageIndex = isSwapped ? indexs[0] : indexs[1];
                if(pageIndex >= 0)
                {
                    PdfPageBase von = pages[pageIndex];
                    if(beforeDraw != null)
                        beforeDraw(doc, new DrawPageInBookletEventArgs(von, pageIndex,
                            page, i));
                    PdfTemplate template = von.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p2, size);
                    if(afterDraw != null)
                        afterDraw(doc, new DrawPageInBookletEventArgs(von, pageIndex,
                            page, i));
                }
            }
            // The returned document is not saved here; CreateBooklet saves and closes it.
            return newDoc;
        }

        internal static PdfNewDocument BuildBookletPagesWithMargins(LoadedPdfDocument document, SizeF pageSize,
                                                     bool twoSide,
                                                     PdfMargins margins)
        {
            if(document == null)
                throw new ArgumentNullException("document");

            if(pageSize == SizeF.Empty)
                throw new ArgumentOutOfRangeException("pageSize");

            PdfNewPage page = null;
            // Here each half is pageSize.Height / 2 wide and pageSize.Width tall, with the right
            // half starting at that width. For 842 by 595 each half is 297.5 by 842.
            SizeF size = new SizeF(pageSize.Height / 2, pageSize.Width);
            PointF p1 = PointF.Empty;
            PointF p2 = new PointF(size.Width, 0);

            PdfNewDocument newDoc = new PdfNewDocument();
            // The supplied margins become the page settings used by each Pages.Add call below.
            newDoc.PageSettings.Margins = margins;

            int pagesCount = document.Pages.Count;
            PdfPageCollection pages = document.Pages;

            int doubleCount = pagesCount / 2 + pagesCount % 2;
            bool isSwapped = false;
            if(twoSide)
                isSwapped = (doubleCount % 2 == 0);

            for(int i = 0; i < doubleCount; i++)
            {
                // Pages are added with the document's current settings, not with an explicit size
                // as in BuildBookletPages.
                page = newDoc.Pages.Add() as PdfNewPage;
                newDoc.PageSettings.Size = pageSize;

                int[] indexs = GetPageIndexs(i, pagesCount, twoSide);

                int pageIndex;
                // Same left and right choice as BuildBookletPages, but no drawing callbacks are
                // raised.
                pageIndex = (twoSide && isSwapped) ? indexs[1] : indexs[0];
                if(pageIndex >= 0)
                {
                    PdfPageBase pageBase = pages[pageIndex];
                    PdfTemplate template = pageBase.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p1, size);
                }

                pageIndex = isSwapped ? indexs[0] : indexs[1];
                if(pageIndex >= 0)
                {
                    PdfPageBase pageBase = pages[pageIndex];
                    PdfTemplate template = pageBase.CreateTemplate();
                    page.Canvas.DrawTemplate(template, p2, size);
                }
            }
            return newDoc;
        }

        #endregion InternalMembers

        /// <summary>
        /// Returns the two zero-based source indices for one sheet as [left, right], before any
        /// swap of all sheets; -1 marks a blank half.
        /// </summary>
        private static int[] GetPageIndexs(int pageIndex, int pagesCount,
                                           bool twoSide)
        {
            int[] result = new int[2];
            // The partner index counts back from the end. With 4 pages the subtraction is 1, so
            // sheet 0 pairs 0 with 3 and sheet 1 pairs 1 with 2. With 5 pages it is 0, so sheets
            // 0, 1 and 2 get 5, 4 and 3.
            int p1 = pagesCount - pageIndex - (pagesCount + 1) % 2;
            // Only an odd page count on sheet 0 reaches pagesCount, one past the last page, so 5
            // pages give [0, -1] for sheet 0.
            if(p1 == pagesCount)
                p1 = -1;

            // In two-sided mode, odd-numbered sheets put the page from the back first, so 4 pages
            // two-sided give [2, 1] for sheet 1.
            if(twoSide && pageIndex % 2 > 0)
            {
                result[1] = pageIndex;
                result[0] = p1;
            }
            else
            {
                result[0] = pageIndex;
                result[1] = p1;
            }
            return result;
        }
    }
}
