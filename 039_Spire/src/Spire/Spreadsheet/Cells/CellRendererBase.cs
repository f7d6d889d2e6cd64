/*
 * Base renderer for spreadsheet cells whose cell info is of type S. Each explicit ICellRenderer
 * member casts args.CellInfo to S where needed and forwards to a protected or public virtual hook
 * that subclasses override. The default hooks either do nothing or make one simple call. While
 * rendering, invalidation requests from the cell info are suppressed, and while arranging content
 * the IsInArrange flag is raised.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Cells
{
    internal class CellRendererBase<S> : DisposableResource, ICellRenderer
        where S : IRenderCellInfo
    {
        protected virtual void RenderCell(DrawingContext drawingContext, RenderCellArgs args, S cellInfo)
        {
            ;
        }

        /// <summary>
        /// This is true only while ArrangeCellContent runs inside ICellRenderer.Arrange, so
        /// overrides can tell an arrange pass apart from other calls.
        /// </summary>
        bool isInArrange = false;
        public bool IsInArrange { get { return this.isInArrange; } }

        protected virtual void ArrangeCellElements(ArrangeCellArgs args, List<UIElement> spTempElementsInAnotherFrame, ScrollControlChildFrame cf, S cellInfo)
        {
            ;
        }



        protected virtual void ArrangeCellContent(ArrangeCellArgs args, S cellInfo)
        {
            ;
        }

        void ICellRenderer.RenderCell(DrawingContext drawingContext, RenderCellArgs args)
        {
            // The cast throws if args.CellInfo is not an S.
            S cellInfo1 = (S)args.CellInfo;
            var allow = cellInfo1 as IAllowInvalidateCell;
            // When the cell info supports it, invalidation is switched off for the draw and the
            // previous value is put back after RenderCell returns, so an outer setting of false
            // stays false.
            if (allow != null)
            {
                var allowOld = allow.AllowInvalidateCell;
                allow.AllowInvalidateCell = false;
                RenderCell(drawingContext, args, cellInfo1);
                allow.AllowInvalidateCell = allowOld;
                return;
            }
            RenderCell(drawingContext, args, cellInfo1);
        }

        void ICellRenderer.Arrange(ArrangeCellArgs args)
        {
            this.isInArrange = true;
            try
            {
                ArrangeCellContent(args, (S)args.CellInfo);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Clearing the flag here resets it whether ArrangeCellContent returns or throws.
                this.isInArrange = false;
            } 
        }

        void ICellRenderer.ArrangeAndCapture(ArrangeCellArgs args, List<UIElement> spTempElementsInAnotherFrame, ScrollControlChildFrame cf)
        {
            // The temporary element list and child frame are passed unchanged to the overridable
            // hook.
            ArrangeCellElements(args, spTempElementsInAnotherFrame, cf, (S)args.CellInfo);
        }

        void ICellRenderer.OnPrepareContainerVirtualized(VirtualizingCellsControl owner, RowColumnIndex index, CellUIElements elements)
        {
            // During virtualization the default UnloadCell just tells the elements which owner is
            // preparing them.
            UnloadCell(owner, index, elements);
        }

        protected virtual void UnloadCell(VirtualizingCellsControl owner, RowColumnIndex index, CellUIElements elements)
        {
            elements.NotifyOnPrepareContainerVirtualized(owner); 
        }

        /// <summary>
        /// This defaults to true. When it is false, OnLoaded leaves any mouse capture on the
        /// element in place.
        /// </summary>
        public bool AllowCancelMouseCapture { get; set; } = true;

        void ICellRenderer.OnLoaded(UIElement sender)
        {
            if (AllowCancelMouseCapture)
            {
                ReleaseElementCapture(sender);
            }
        }

        protected virtual void ReleaseElementCapture(UIElement sender)
        {
            sender.ReleaseMouseCapture();
        }

        void ICellRenderer.OnUnloaded(UIElement sender)
        {
            // Unlike OnLoaded, this runs on every unload with no setting to turn it off.
            CaptureElementMouse(sender);
        }

        protected virtual void CaptureElementMouse(UIElement sender)
        {
            sender.CaptureMouse();
        }

        bool ICellRenderer.UnloadUIElementsWhenScrolledOutOfView
        {
            get
            {
                // This reports the public setting, which defaults to true.
                return this.UnloadVisualsWhenScrolledOutOfView;
            }
        }

        bool unloadVisualsWhenScrolledOutOfView = true;
        public bool UnloadVisualsWhenScrolledOutOfView
        {
            get { return this.unloadVisualsWhenScrolledOutOfView; }
            set
            {
                this.unloadVisualsWhenScrolledOutOfView = value;
            }
        }

        public virtual void Unload(VirtualizingCellsControl owner, CellUIElements elements, RowColumnIndex index)
        {
            // By default only the owner's cell at index is refreshed, and elements is not used.
            owner.RefreshCell(index);
        }

        public virtual void CollapseElement(UIElement element)
        {
            // Arranging into an empty Rect gives the element zero size at the origin.
            element.Arrange(new Rect());
        }

        void ICellRenderer.ArrangeUIElement(UIElement element, Rect rect, bool isHitTest, bool isClip)
        {
            PlaceElementCore(element, rect, isHitTest, isClip);
        }

        /// <summary>
        /// By default this does nothing, so subclasses decide placement, hit testing and clipping.
        /// </summary>
        protected virtual void PlaceElementCore(UIElement element, Rect rect, bool isHitTest, bool isClip)
        {
        }
    }
}
