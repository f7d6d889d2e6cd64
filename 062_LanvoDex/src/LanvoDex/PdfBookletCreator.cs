/*
 * Imposes the pages of a loaded PDF two per sheet onto a new document, each sheet holding a pair
 * of source pages side by side in its left and right halves. CreateBooklet works from file paths:
 * it loads the source, calls BuildBooklet, saves the result and closes it. The BuildBooklet
 * overloads funnel into BuildBookletWithHandlers, which can raise callbacks around each drawn
 * page, while BuildBookletWithMargins takes a portrait size and margins instead. Both builders ask
 * getPageNumbers which source indices go on each sheet and skip any half it marks with -1.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Widget;

namespace LanvoDex
{    
    public sealed class PdfBookletCreator
    {
        /// <summary>
        /// The class has only static members, so the private constructor throws if it is ever
        /// reached, for example through reflection.
        /// </summary>
        private PdfBookletCreator()
        {
            throw new NotSupportedException(PdfNamedAction.DecryptString("\u1c03\u298a\u6e50\ueb8f\uce51\uc312\u157a\u2716\ub31c\ub14c\uc972\u71ff\udffd\uf829\u7369\ucb11\ucfaf\u2140\ubc34\uc025\udb28\u1d61\u29c6\u65ac\ueaaf\uce25\uc368\u1538\u2679\ub36c", 0));
        }

        internal static PdfNewDocument BuildBooklet(PdfLoadedDocument document, SizeF landscapePageSize)
        {
            return BuildBooklet(document, landscapePageSize, false);
        }

        /// <summary>
        /// Both paths must be non-null and non-empty and pageSize must not be SizeF.Empty;
        /// otherwise it throws before any file is opened.
        /// </summary>
        public static void CreateBooklet( string from, string into, SizeF pageSize, bool twoSide )
        {
            if ( from == null )
                throw new ArgumentNullException( nameof( from ) );

            if ( from == string.Empty )
                throw new ArgumentOutOfRangeException( nameof( from ), nameof( from ) );

            if ( into == null )
                throw new ArgumentNullException( nameof( into ) );

            if ( into == string.Empty )
                throw new ArgumentOutOfRangeException( nameof( into ), nameof( into ) );

            if ( pageSize == SizeF.Empty )
                throw new ArgumentOutOfRangeException( nameof( pageSize ), nameof( pageSize ) );

            PdfLoadedDocument pdf = new PdfLoadedDocument( from );

            PdfNewDocument pdoc = BuildBooklet( pdf, pageSize, twoSide );

            // The new document is saved to the target path and then closed; the loaded source
            // document is not closed here.
            pdoc.Save( into );

            pdoc.Close();
        }

        public static void CreateBooklet(string from, string into, SizeF pageSize)
        {
            CreateBooklet(from, into, pageSize, false);
        }
        internal static PdfNewDocument BuildBooklet( PdfLoadedDocument document, SizeF landscapePageSize, bool twoSide )
        {
            return BuildBookletWithHandlers(document, landscapePageSize, twoSide, null, null, null);
        }

        /// <summary>
        /// Each drawn source page is wrapped in a beforePageDraw and afterPageDraw call, with
        /// ownerDocument as the sender and arguments carrying the source page, its index, the
        /// target sheet page and the sheet number; either handler may be null.
        /// </summary>
        internal static PdfNewDocument BuildBookletWithHandlers(PdfLoadedDocument document, SizeF landscapePageSize, bool twoSide, PdfDocument ownerDocument, DrawPageInBookletEventHandler beforePageDraw, DrawPageInBookletEventHandler afterPageDraw)
        {
            if ( document == null )
                throw new ArgumentNullException( nameof( document ) );

            if ( landscapePageSize == SizeF.Empty )
                throw new ArgumentOutOfRangeException( nameof( landscapePageSize ), nameof( landscapePageSize ) );

            PdfNewPage page = null;

            // Each source page is scaled into half the sheet width at full height, so the left
            // half starts at the origin and the right half starts at that half width.
            SizeF halfPageSize = new SizeF( landscapePageSize.Width / 2f, landscapePageSize.Height );

            PointF firstHalfPosition = PointF.Empty;
            PointF secondHalfPosition = new PointF( halfPageSize.Width, 0f );

            PdfNewDocument newDocument = new PdfNewDocument();
            newDocument.PageSettings.Size = landscapePageSize;
            newDocument.PageSettings.Margins.All = 0f;

            int pCount = document.Pages.Count;
            PdfPageCollection pages = document.Pages;

            // Two source pages fit on each sheet, so an odd count rounds up: 5 pages give 5/2 + 1
            // = 3 sheets.
            int sheetCount = pCount / 2 + pCount % 2;
            bool evenPagesCount = false;

            // For two-sided output with an even sheet count, the halves are swapped. With 4 pages,
            // sheet 0 gets p = [0,3] and draws 3 on the left and 0 on the right.
            if ( twoSide )
                evenPagesCount = ( sheetCount % 2 == 0 );

            for ( int sheetNumber = 0; sheetNumber < sheetCount; sheetNumber++ )
            {
                page = newDocument.Pages.Add( landscapePageSize, newDocument.PageSettings.Margins ) as PdfNewPage;

                int[] p = getPageNumbers( sheetNumber, pCount, twoSide );

                int pageNumber = p[evenPagesCount ? 1 : 0];

                // A -1 from getPageNumbers marks a blank half, and nothing is drawn there.
                if ( pageNumber >= 0 )
                {
                    PdfPageBase page1 = pages[pageNumber];

                    if ( beforePageDraw != null )
                        beforePageDraw(ownerDocument, new DrawPageInBookletEventArgs(page1, pageNumber, page, sheetNumber));

                    PdfTemplate template = page1.CreateTemplate();

                    page.Canvas.DrawTemplate( template, firstHalfPosition, halfPageSize );

                    if (afterPageDraw != null)
                        afterPageDraw(ownerDocument, new DrawPageInBookletEventArgs(page1, pageNumber, page, sheetNumber));
                }

                pageNumber = p[evenPagesCount ? 0 : 1];

                if ( pageNumber >= 0 )
                {
                    PdfPageBase page2 = pages[pageNumber];

                    if ( beforePageDraw != null )
                        beforePageDraw(ownerDocument, new DrawPageInBookletEventArgs(page2, pageNumber, page, sheetNumber));

                    PdfTemplate template = page2.CreateTemplate();

                    page.Canvas.DrawTemplate( template, secondHalfPosition, halfPageSize );

                    if (afterPageDraw != null)
                        afterPageDraw(ownerDocument, new DrawPageInBookletEventArgs(page2, pageNumber, page, sheetNumber));
                }
            }

            return newDocument;
        }

        internal static PdfNewDocument BuildBookletWithMargins(PdfLoadedDocument document, SizeF portraitPageSize, bool twoSide, PdfMargins margins)
        {
            if ( document == null )
                throw new ArgumentNullException( nameof( document ) );

            if ( portraitPageSize == SizeF.Empty )
                throw new ArgumentOutOfRangeException( nameof( portraitPageSize ), nameof( portraitPageSize ) );

            PdfNewPage page = null;

            // The width and height are swapped, so each half is half the portrait height wide and
            // the portrait width tall, which lays two halves across a landscape-oriented sheet.
            SizeF halfPageSize = new SizeF( portraitPageSize.Height / 2f, portraitPageSize.Width );

            PointF firstHalfPosition = PointF.Empty;
            PointF secondHalfPosition = new PointF( halfPageSize.Width, 0f );

            PdfNewDocument newDocument = new PdfNewDocument();
            newDocument.PageSettings.Margins = margins;

            int pCount = document.Pages.Count;
            PdfPageCollection pages = document.Pages;

            int sheetCount = pCount / 2 + pCount % 2;
            bool evenPagesCount = false;

            if ( twoSide )
                evenPagesCount = ( sheetCount % 2 == 0 );

            for ( int sheetNumber = 0; sheetNumber < sheetCount; sheetNumber++ )
            {
                // Pages are added with the document's current page settings, and the portrait size
                // is set only after the first Add.
                page = newDocument.Pages.Add() as PdfNewPage;
                newDocument.PageSettings.Size = portraitPageSize;

                int[] p = getPageNumbers( sheetNumber, pCount, twoSide );

                int pageNumber = p[evenPagesCount ? 1 : 0];

                if ( pageNumber >= 0 )
                {
                    PdfPageBase page1 = pages[pageNumber];

                    PdfTemplate template = page1.CreateTemplate();

                    page.Canvas.DrawTemplate( template, firstHalfPosition, halfPageSize );
                }

                pageNumber = p[evenPagesCount ? 0 : 1];

                if ( pageNumber >= 0 )
                {
                    PdfPageBase page1 = pages[pageNumber];

                    PdfTemplate template = page1.CreateTemplate();

                    page.Canvas.DrawTemplate( template, secondHalfPosition, halfPageSize );
                }
            }

            return newDocument;
        }

        /// <summary>
        /// Returns the two zero-based source indices for one sheet, pairing page currentSheetNumber
        /// with a page counted from the end. For 4 pages the subtracted term is 1, giving 3 -
        /// sheet: (0,3), (1,2). For 5 pages the term is 0, giving 5 - sheet: sheet 0 yields 5,
        /// which equals the count and becomes -1, so the pairs are (0,-1), (1,4), (2,3).
        /// </summary>
        private static int[] getPageNumbers(int currentSheetNumber, int totalPagesCount, bool twoSide)
        {
            int[] result = new int[2];
            int secondResult = totalPagesCount - currentSheetNumber - ( ( totalPagesCount + 1 ) % 2 );

            if ( secondResult == totalPagesCount )
                secondResult = -1;

            // For two-sided output, odd sheets put the front-counted page in slot 1. With 4 pages,
            // sheet 1 returns [2,1] instead of [1,2].
            if ( twoSide && ( currentSheetNumber % 2 > 0 ) )
            {
                result[1] = currentSheetNumber;
                result[0] = secondResult;
            }
            else
            {
                result[0] = currentSheetNumber;
                result[1] = secondResult;
            }

            return result;
        }
    }
}
