/*
 * Lets outside code subscribe to and raise the grid model's selection, cell-navigation and
 * clipboard events, and lazily creates the clipboard and text-exchange helpers. Each Add/Remove
 * pair updates a delegate field with a lock-free compare-exchange loop, so subscriptions from
 * several threads are not lost. Raising a selection event goes to three kinds of listener in a
 * fixed order: every view in Views that implements IGridModelEventsHost, then EventsHost, then the
 * delegates registered here. CanGridRaiseEvents gates the selection events, and a selection change
 * request may have its range rewritten against CoveredRanges before it is raised.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;

namespace Spire.Spreadsheet.Grid
{
  /// <summary>
  /// Represents the data model that is shared by the grid controls hosting it.
  /// </summary>
    internal partial class GridModel : FormulaEngineBase, IGridVolatileCellStylesHost
    {
        #region SelectionChanged Event

        /// <summary>
        /// Adds a handler that is called when the selection has changed.
        /// </summary>
        public void AddSelectionChanged(GridSelectionChangedEventHandler value)
        {
            // Delegate.Combine never changes an existing delegate; it builds a new one.
            // CompareExchange stores that delegate only if the field still holds previous, and
            // otherwise returns the newer value so the loop combines onto it. Example: threads A
            // and B both read null; A stores its handler first; B's exchange then returns A's
            // handler, which is not previous (null), so B retries and stores A's and B's handlers
            // together. Combining onto a null previous simply yields value.
            GridSelectionChangedEventHandler current = this.selectionChangedHandler;
            GridSelectionChangedEventHandler previous;
            do
            {
                previous = current;
                GridSelectionChangedEventHandler combined = (GridSelectionChangedEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref this.selectionChangedHandler, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Removes a handler that is called when the selection has changed.
        /// </summary>
        public void RemoveSelectionChanged(GridSelectionChangedEventHandler value)
        {
            // Delegate.Remove drops the last occurrence of value from the invocation list. If
            // value is not registered, it returns previous unchanged, the exchange writes back the
            // same reference and the loop ends after one pass. Removing the only handler leaves
            // the field null, which the raise methods treat as having no subscribers.
            GridSelectionChangedEventHandler current = this.selectionChangedHandler;
            GridSelectionChangedEventHandler previous;
            do
            {
                previous = current;
                GridSelectionChangedEventHandler remaining = (GridSelectionChangedEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.selectionChangedHandler, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// When CanGridRaiseEvents is false, no listener of any kind is notified, not even the
        /// public handlers. Otherwise the order is views, then EventsHost, then the delegates from
        /// AddSelectionChanged. All of them receive the same args instance.
        /// </summary>
        internal virtual void OnSelectionChanged(GridSelectionChangedEventArgs args)
        {
            IGridModelEventsHost eh;

            if (!CanGridRaiseEvents)
                return;

            // Views that do not implement IGridModelEventsHost are skipped without error, so a
            // view only takes part in model events by implementing that interface.
            foreach (GridControlBase view in this.Views)
            {
                eh = view as IGridModelEventsHost;
                if (eh != null)
                    eh.a(args);
            }

            if (this.EventsHost != null)
                this.EventsHost.a(args);

            // Handlers added through AddSelectionChanged run last, after every view and the
            // EventsHost have been called.
            if (this.selectionChangedHandler != null)
                this.selectionChangedHandler(this, args);
        }
        #endregion

        #region SelectionChanging Event

        /// <summary>
        /// Before the change is announced, a cell range may be replaced. This happens only when
        /// args.Range passes the GridRangeInfo.b check against null, IsCells is true and at least
        /// one covered range exists. Row, column and table ranges, and every range when
        /// CoveredRanges is empty, reach the listeners unchanged.
        /// </summary>
        internal void HandleSelectionChanging(GridSelectionChangingEventArgs args)
        {
            if (GridRangeInfo.b(args.Range, null) && args.Range.IsCells)
            {
                if (CoveredRanges.Count != 0)
                {
                    // CoveredRanges.b() is called before Ranges is read, and args.Range is then
                    // overwritten with the result of e. So listeners see the rewritten range,
                    // never the one the caller passed in.
                    this.CoveredRanges.b();
                    args.Range = this.CoveredRanges.Ranges.e(args.Range);
                }
            }
            // If any listener throws, the change is marked cancelled, the exception is traced, and
            // it still propagates to the caller.
            try
            {
                RaiseSelectionChanging(args);
            }
            catch (Exception ex)
            {
                // Cancel is set on the shared args before rethrowing, so code that holds the same
                // args object and inspects it afterwards treats the selection change as refused.
                args.Cancel = true;
                FileTraceHelper.WriteExceptionTrace(ex);
                // A bare throw rethrows the original exception with its stack trace intact, rather
                // than starting a new trace here.
                throw;
            }
        }

        /// <summary>
        /// Uses the same gate and listener order as OnSelectionChanged. Because one args instance
        /// passes through all listeners, a later listener sees any Range or Cancel value set by an
        /// earlier one.
        /// </summary>
        protected virtual void RaiseSelectionChanging(GridSelectionChangingEventArgs args)
        {
            IGridModelEventsHost eh;

            if (!CanGridRaiseEvents)
                return;

            foreach (GridControlBase view in this.Views)
            {
                eh = view as IGridModelEventsHost;
                if (eh != null)
                    eh.a(args);
            }

            if (this.EventsHost != null)
                this.EventsHost.a(args);

            // Handlers from AddSelectionChanging run last, so they can inspect or override what
            // the views and EventsHost decided.
            if (this.selectionChangingHandler != null)
                this.selectionChangingHandler(this, args);
        }

        /// <summary>
        /// Adds a handler that is called when the selection is about to change.
        /// </summary>
        public void AddSelectionChanging(GridSelectionChangingEventHandler value)
        {
            // Same compare-exchange loop as AddSelectionChanged, applied to
            // selectionChangingHandler.
            GridSelectionChangingEventHandler current = this.selectionChangingHandler;
            GridSelectionChangingEventHandler previous;
            do
            {
                previous = current;
                GridSelectionChangingEventHandler combined = (GridSelectionChangingEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref this.selectionChangingHandler, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Removes a handler that is called when the selection is about to change.
        /// </summary>
        public void RemoveSelectionChanging(GridSelectionChangingEventHandler value)
        {
            GridSelectionChangingEventHandler current = this.selectionChangingHandler;
            GridSelectionChangingEventHandler previous;
            do
            {
                previous = current;
                GridSelectionChangingEventHandler remaining = (GridSelectionChangingEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.selectionChangingHandler, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }
        #endregion

        #region CellRequestNavigate Event

        /// <summary>
        /// Adds a handler that is called when a cell requests navigation.
        /// </summary>
        public void AddCellRequestNavigate(CellRequestNavigateEventHandler value)
        {
            // Same compare-exchange loop, here on cellNavigateHandler.
            CellRequestNavigateEventHandler current = cellNavigateHandler;
            CellRequestNavigateEventHandler previous;
            do
            {
                previous = current;
                CellRequestNavigateEventHandler combined = (CellRequestNavigateEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref cellNavigateHandler, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Removes a handler that is called when a cell requests navigation.
        /// </summary>
        public void RemoveCellRequestNavigate(CellRequestNavigateEventHandler value)
        {
            CellRequestNavigateEventHandler current = cellNavigateHandler;
            CellRequestNavigateEventHandler previous;
            do
            {
                previous = current;
                CellRequestNavigateEventHandler remaining = (CellRequestNavigateEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref cellNavigateHandler, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Unlike the selection events, this one does not check CanGridRaiseEvents and does not
        /// notify views or EventsHost; only delegates registered through AddCellRequestNavigate are
        /// called.
        /// </summary>
        internal virtual void OnCellRequestNavigate(CellRequestNavigateEventArgs args)
        {
            if (cellNavigateHandler != null)
                cellNavigateHandler(this, args);
        }

        /// <summary>
        /// Routes through the virtual OnCellRequestNavigate, so a subclass override runs in place
        /// of the plain handler call.
        /// </summary>
        internal void HandleCellRequestNavigate(CellRequestNavigateEventArgs e)
        {
            OnCellRequestNavigate(e);
        }
        #endregion

        #region Clipboard Properties
        /// <summary>
        /// Gets a dictionary for user-defined data, creating it on first access.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDictionary UserData
        {
            // Backed by the namedItems field, which stays null until the first read; after that
            // the same ListDictionary is returned on every later read. ListDictionary looks up
            // keys by a linear scan, which suits a small number of entries.
            get
            {
                if (null == this.namedItems)
                {
                    this.namedItems = new System.Collections.Specialized.ListDictionary();
                }
                return this.namedItems;
            }
        }

        /// <summary>
        /// Each Add/Remove pair in this region repeats the compare-exchange loop from
        /// AddSelectionChanged. Each one reads and updates the delegate field named in its own
        /// CompareExchange call; this pair works on Cutting.
        /// </summary>
        public void AddCutting(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = this.Cutting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler combined = (GridCutPasteEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref this.Cutting, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveCutting(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = this.Cutting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler remaining = (GridCutPasteEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.Cutting, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddCut(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Copying;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler combined = (GridCutPasteEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref Copying, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveCut(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Copying;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler remaining = (GridCutPasteEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref Copying, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddPasting(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Pasting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler combined = (GridCutPasteEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref Pasting, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemovePasting(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Pasting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler remaining = (GridCutPasteEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref Pasting, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddPasted(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = this.Clearing;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler combined = (GridCutPasteEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref this.Clearing, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemovePasted(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = this.Clearing;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler remaining = (GridCutPasteEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.Clearing, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddCopying(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Moving;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler combined = (GridCutPasteEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref Moving, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveCopying(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Moving;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler remaining = (GridCutPasteEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref Moving, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddCopied(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Inserting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler combined = (GridCutPasteEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref Inserting, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveCopied(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Inserting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler remaining = (GridCutPasteEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref Inserting, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddClearing(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Deleting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler combined = (GridCutPasteEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref Deleting, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveClearing(GridCutPasteEventHandler value)
        {
            GridCutPasteEventHandler current = Deleting;
            GridCutPasteEventHandler previous;
            do
            {
                previous = current;
                GridCutPasteEventHandler remaining = (GridCutPasteEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref Deleting, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        #endregion

        #region Worker properties and methods

        /// <summary>
        /// XmlIgnore keeps this property out of XML serialization. The getter makes sure
        /// cutPasteModel exists and then returns the copyPaste field, which holds whatever the
        /// setter last assigned and is null until then.
        /// </summary>
        [XmlIgnore]
        public IGridCopyPaste GridCopyPaste
        {
            get
            {
                if (null == cutPasteModel)
                    cutPasteModel = new GridModelCutPaste(this);

                return copyPaste;
            }
            set
            {
                copyPaste = value;
            }
        }

        /// <summary>
        /// Created on first read and bound to this model, and returned as that same instance
        /// afterwards. The property is virtual, so a subclass can supply a different exchange
        /// object.
        /// </summary>
        internal virtual GridModelTextDataExchange TextDataExchange
        {
            get
            {
                if (null == textDataExchange)
                    textDataExchange = new GridModelTextDataExchange(this);

                return textDataExchange;
            }
        }

        /// <summary>
        /// Created on first read and bound to this model. The GridCopyPaste getter also fills the
        /// same cutPasteModel field, so whichever is read first creates the single instance both
        /// share.
        /// </summary>
        public GridModelCutPaste CutPaste
        {
            get
            {
                if (null == cutPasteModel)
                    cutPasteModel = new GridModelCutPaste(this);

                return cutPasteModel;
            }
        }
        #endregion

        #region Raise Clipboard Events
        /// <summary>
        /// Internal entry point for the clipboard code. It hands e unchanged to OnCutting, so any
        /// override of that method decides what listeners see.
        /// </summary>
        internal void RaiseCutting(GridCutPasteEventArgs e)
        {
            OnCutting(e);
        }

        /// <summary>
        /// Forwards e to OnCopying without inspecting or changing it.
        /// </summary>
        internal void RaiseCut(GridCutPasteEventArgs e)
        {
            OnCopying(e);
        }

        /// <summary>
        /// Forwards e to OnPasting without inspecting or changing it.
        /// </summary>
        internal void RaiseCopying(GridCutPasteEventArgs e)
        {
            OnPasting(e);
        }

        /// <summary>
        /// Forwards e to OnClearing without inspecting or changing it.
        /// </summary>
        internal void RaiseClearing(GridCutPasteEventArgs e)
        {
            OnClearing(e);
        }
        #endregion
    }
}
