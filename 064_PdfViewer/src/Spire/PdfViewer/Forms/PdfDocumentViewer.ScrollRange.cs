/*
 * Drives the control's native Win32 scroll bars. ApplyScrollRange and parent_SizeChanged set range
 * and page size through SetScrollInfo, with bar 1 as vertical and bar 0 as horizontal. They also
 * record the scroll offsets that the rest of the viewer reads. parent_SizeChanged derives the
 * vertical range from the last page's bounds scaled by zoomScale. The static constructor builds
 * the default file name once per type.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Spire.PdfViewer.Win32Utilities;
using LanvoDex;
using System.Drawing.Imaging;
using Spire.PdfViewer.Drawing;
using LanvoDex.Annotations;

namespace Spire.PdfViewer.Forms
{
    /// <summary>
    /// This control can be used to view PDF documents.
    /// </summary>
    public partial class PdfDocumentViewer : ScrollableControl, IPdfDocumentViewer
    {
        private delegate void ScrollCallback(int index, float value);
        private delegate void UiUpdateDelegate();

        internal delegate void ObjectCallback(object state);

        internal void ApplyScrollRange(ScrollBarType type, int nMin, int nMax)
        {
            switch (type)
            {
                case ScrollBarType.Vertical:
                    // Only the range and page-size fields are applied; the current position is
                    // left untouched. The vertical offset is the range minus one screen, so a 2000
                    // maximum with a 600-pixel-high client gives 1400.
                    Fmask fmask = Fmask.SIF_RANGE | Fmask.SIF_PAGE;
                    ScrollInfo si = new ScrollInfo();
                    si.structSize = (uint)Marshal.SizeOf(si);
                    si.mask = fmask;
                    si.minimum = 0;
                    si.maximum = nMax;
                    si.pageSize = (uint)ClientSize.Height;
                    this.verticalScrollOffset = nMax - ClientSize.Height;
                    NativeScrollMethods.SetScrollInfo(this.Handle, 1, ref si, true);
                    Invalidate();
                    break;
                case ScrollBarType.Horizontal:
                    ScrollInfo si1 = new ScrollInfo();
                    si1.structSize = (uint)Marshal.SizeOf(si1);
                    si1.mask = Fmask.SIF_RANGE | Fmask.SIF_PAGE;
                    si1.minimum = 0;
                    si1.maximum = nMax;
                    si1.pageSize = (uint)ClientSize.Width;
                    NativeScrollMethods.SetScrollInfo(this.Handle, 0, ref si1, true);
                    // Unlike the vertical case, the stored horizontal offset is the full maximum,
                    // not the maximum minus the client width.
                    horizontalOffset = nMax;
                    Invalidate();
                    break;
            }
        }

        internal void ApplyScrollPosition(ScrollBarType type, int page)
        {
            ScrollInfo si = new ScrollInfo();
            si.structSize = (uint)Marshal.SizeOf(si);
            si.mask = Fmask.SIF_PAGE;
            switch (type)
            {
                case ScrollBarType.Vertical:
                    NativeScrollMethods.SetScrollInfo(this.Handle, 1, ref si, true);
                    break;
                case ScrollBarType.Horizontal:
                    si.pageSize = (uint)page;
                    NativeScrollMethods.SetScrollInfo(this.Handle, 0, ref si, true);
                    break;
            }
            NativeScrollMethods.GetScrollInfo(this.Handle, 0, ref si);
        }

        protected void parent_SizeChanged(object sender, System.EventArgs e)
        {
            if (!IsDocumentLoaded)
            {
                return;
            }
            // The count comes from PageCache while the view is switching and from the current page
            // view otherwise. Either way, the last page (count minus one) supplies the bounds.
            int pageCount = PageCache.Pages.Count;
            if (!IsSwitchingView)
            {
                pageCount = currentPageView.Pages.Count;
            }
            Rectangle lastPageBounds = PageCache.Pages[pageCount - 1].GetBounds();
            // Bottom 1000 at zoom 1.5 with spacing 10 gives 1510.
            int scrollMaxPos = (int)(lastPageBounds.Bottom * zoomScale + pageSpacing);
            // When the document flag is cleared, both bars collapse to a zero range and no
            // position is restored.
            if (!documentLoaded)
            {
                ApplyScrollRange(ScrollBarType.Vertical, 0, 0);
                ApplyScrollRange(ScrollBarType.Horizontal, 0, 0);
                return;
            }
            if (IsSwitchingView)
            {
                ApplyScrollRange(ScrollBarType.Vertical, 0, scrollMaxPos);
            }
            else
            {
                Rectangle rect = currentPageView.Pages[pageCount - 1].GetBounds();
                // The range is the zoomed bottom of the last page less one client height. Bottom
                // 1000 at zoom 1.5 in a 600-pixel client gives 900. With a last page 800 high, the
                // maximum becomes 1700 and the page size 800.
                int range = (int)(rect.Bottom * zoomScale) - ClientRectangle.Height;
                ScrollInfo si = new ScrollInfo();
                si.structSize = (uint)Marshal.SizeOf(si);
                si.mask = Fmask.SIF_RANGE | Fmask.SIF_PAGE;
                si.pageSize = (uint)PageCache.Pages[pageCount - 1].GetHeight();
                si.minimum = 0;
                si.maximum = range + PageCache.Pages[pageCount - 1].GetHeight();
                NativeScrollMethods.SetScrollInfo(this.Handle, 1, ref si, true);
                verticalScrollOffset = range;
            }
            // The position is reapplied only after the new range is in place, and then both bars
            // are refreshed.
            SetScrollBarValue(ScrollBarType.Vertical, offsetX);
            UpdateScrollBars2();
        }

        private static bool CanUpdateLayout()
        {
            return false;
        }

        static PdfDocumentViewer()
        {
            majorVersion = 10;
            minorVersion = 3;
            // The major and minor version numbers are interleaved with three decrypted fragments
            // and concatenated into defaultFileName.
            object[] result = {PdfViewerToolbar.DecryptString("*\x0010\0\0\0<", 18), majorVersion, PdfViewerToolbar.DecryptString("̐@\0\0\0", 18), minorVersion, PdfViewerToolbar.DecryptString("*\x0010\0\0\0", 18)
            };
            defaultFileName = String.Concat(result);
        }
    }
}
