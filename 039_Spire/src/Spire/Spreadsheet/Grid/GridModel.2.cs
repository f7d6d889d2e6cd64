/*
 * Raises the grid model's cell-query, commit and context-menu notifications, and applies
 * conditional formats to the styles that cell queries produce. Each raise method notifies every
 * view that implements IGridModelEventsHost, then EventsHost, then the subscribed handlers, so
 * later listeners see any changes earlier ones made to the shared event args. After a cell query,
 * the cell's text is parsed into an int, double, bool or string, and an evaluator chosen for that
 * type decides whether the format matches. On a match, the format's style is laid over the cell
 * style. The context menu is created on first use and rebuilt from the queried style on each
 * update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using Spire.Windows;
using Spire.Windows.Serialization;
using Spire.Windows.Styles;
using Size = Spire.Windows.Structures.Size;

namespace Spire.Spreadsheet.Grid
{
	#region GridModel
	internal partial class GridModel:FormulaEngineBase,IGridVolatileCellStylesHost
	{
        /// <summary>
        /// Subscribers are kept in the queryBaseStyles field through Delegate.Combine, and removing
        /// a handler that was never added leaves the list unchanged.
        /// </summary>
        public event GridQueryBaseStylesEventHandler QueryBaseStyles
        {
            add
            {
                this.queryBaseStyles = (GridQueryBaseStylesEventHandler)Delegate.Combine(this.queryBaseStyles, value);
            }
            remove
            {
                this.queryBaseStyles = (GridQueryBaseStylesEventHandler)Delegate.Remove(this.queryBaseStyles, value);
            }
        }

		/// <summary>
		/// Views are notified before EventsHost and external handlers, so the grid's own hosts act
		/// first on the shared args.
		/// </summary>
		protected virtual void RaiseCellCommitted (GridCommitCellInfoEventArgs e)
		{
            #region IGridModelEventsHost

            foreach (GridControlBase view in this.Views)
            {
                IGridModelEventsHost host = view as IGridModelEventsHost;
                if (host != null)
                    host.OnCommitted(e);
            }
            if (EventsHost != null)
                EventsHost.OnCommitted(e);
            if (cellCommitted != null)
            {
                cellCommitted(this, e);
            }
            #endregion
		}

		public void ApplyContextMenuInfo (GridQueryContextMenuInfoEventArgs e)
		{
			UpdateContextMenu(e);
		}

		/// <summary>
		/// The menu is closed and emptied first because WPF does not allow Items and ItemsSource to
		/// be used together, and setting ItemsSource while Items still holds entries throws.
		/// </summary>
		internal virtual void UpdateContextMenu (GridQueryContextMenuInfoEventArgs e)
		{
			this.GridContextMenu.IsOpen = false;

			if (GridContextMenu.ItemsSource != null)
				GridContextMenu.ItemsSource = null;
			else
				GridContextMenu.Items.Clear();

			// The item template is replaced only when the style's template has a DataTemplateKey;
			// otherwise the previous template stays.
			if (e.Style.ContextMenuTemplate != null && e.Style.ContextMenuTemplate.DataTemplateKey != null)
				GridContextMenu.ItemTemplate = e.Style.ContextMenuTemplate;

			// Handlers run before the items are assigned, so they can cancel the menu or change
			// e.Style to alter what is shown.
			if (queryContextMenuInfo != null)
				queryContextMenuInfo(this, e);

			if (!e.Cancel && EnableContextMenu)
			{
                // ContextMenuItemSource takes precedence over ContextMenuItems.
                if (e.Style.ContextMenuItemSource != null)
                    GridContextMenu.ItemsSource = e.Style.ContextMenuItemSource;
                else
                    GridContextMenu.ItemsSource = e.Style.ContextMenuItems;

				// The menu opens only when it has something to show, so an empty style leaves it
				// closed.
				if (GridContextMenu.ItemsSource != null || GridContextMenu.Items.Count > 0)
					GridContextMenu.IsOpen = true;
			}
		}

		/// <summary>
		/// Override to supply a customised menu; GridContextMenu calls this once and caches the
		/// result.
		/// </summary>
		protected virtual ContextMenu CreateContextMenu ()
		{
			return new ContextMenu();
		}

		internal ContextMenu GridContextMenu
		{
			get
			{
				if(this.contextMenu == null)
					this.contextMenu = CreateContextMenu();
				return this.contextMenu;
			}
		}

		internal virtual void RaiseQueryCellInfo (GridQueryCellInfoEventArgs e)
		{
			#region IGridModelEventsHost

				foreach (GridControlBase view in this.Views)
				{
					IGridModelEventsHost host = view as IGridModelEventsHost;
					if (host != null)
						host.OnQueryCellInfo(e);
				}
				if (EventsHost != null)
					EventsHost.OnQueryCellInfo(e);
				if (queryCellInfo != null)
				{
					queryCellInfo(this, e);
				}

			#endregion

			// Conditional formats are applied after all handlers, so the formats see the values
			// and styles the handlers filled in, and the style is resolved again afterwards.
			if (e.Style.HasConditionalFormat)
			{
				this.ApplyConditionalFormats(e.Style);
				e.ResolveStyle(true);
			}
		}

        private void ApplyConditionalFormats(GridStyleInfo style)
        {
            // When no format applies, any values saved in defaultStyleStore by an earlier match
            // are put back over the style.
            if (!style.HasConditionalFormat)
            {
                if (!style.ConditionalFormat.defaultStyleStore.IsEmpty())
                    style.SetForeground(style.ConditionalFormat.defaultStyleStore, Spire.Windows.Styles.StyleModifyType.Override);
                return;
            }

            string cellvalueString;
            // The compared text comes from the evaluated formula, the formatted text of an image
            // cell, or the raw cell value, in that order of precedence.
            if (style.ApplyConditionalFormatBasdOn == ApplyConditionalBasdOn.FormulaValue)
            {
                GridConditionalFormat foundCFormat = style.ConditionalFormat;
                cellvalueString = style.GetFormulaValueText(foundCFormat.FormulaText, foundCFormat.FormulaTag);
            }
            else if (style.CellType == "ImageCell")
            {
                cellvalueString = style.FormattedText;
                if (style.HasFormat)
                {
                    // An image cell showing a formatted zero, or nothing, is compared as the
                    // literal "ImageCell". For example, with Format "0.00" a text of "0.00"
                    // becomes "ImageCell".
                    int zero = 0;
                    string formattedZero = zero.ToString(style.Format);
                    if (cellvalueString == formattedZero || cellvalueString == string.Empty)
                        cellvalueString = "ImageCell";
                }
            }
            else
            {
                cellvalueString = style.CellValue != null ? style.CellValue.ToString() : string.Empty;
            }

            object cellValue;
            int intValue;
            double doubleValue;
            bool boolValue;
            // Int is tried before double, so "5" becomes the int 5, "5.5" becomes a double, "True"
            // becomes a bool, and anything else stays a string. Parsing uses the current culture.
            if (int.TryParse(cellvalueString, out intValue))
                cellValue = intValue;
            else if (double.TryParse(cellvalueString, out doubleValue))
                cellValue = doubleValue;
            else if (bool.TryParse(cellvalueString, out boolValue))
                cellValue = boolValue;
            else
                cellValue = cellvalueString.ToString();

            GridConditionalFormat conditionalFormat = style.ConditionalFormat;
            try
            {
                // If any condition's value is blank, a number or bool is compared as text instead,
                // so the evaluator is built for strings.
                if (cellValue.GetType() != typeof(string))
                {
                    foreach (GridCondition condition in conditionalFormat.Conditions)
                    {
                        if (condition.Value != null && string.IsNullOrWhiteSpace(condition.Value.ToString()))
                        {
                            cellValue = cellValue.ToString();
                            break;
                        }
                    }
                }
                else if ((string)cellValue == string.Empty)
                {
                    // An empty cell becomes the int 0 whenever some condition is neither Equals
                    // nor NotEquals. For example, an empty cell under GreaterThan 3 is evaluated
                    // as 0 > 3.
                    foreach (GridCondition condition in conditionalFormat.Conditions)
                    {
                        if (condition.ConditionType != GridConditionType.Equals && condition.ConditionType != GridConditionType.NotEquals)
                        {
                            cellValue = 0;
                            break;
                        }
                    }
                }

                // The evaluator is picked by the value's runtime type. The result goes into the
                // conditionMatched field, not a local, and any exception during evaluation counts
                // as no match.
                Delegate evaluator = conditionalFormat.GetConditionEvaluator(style, cellValue.GetType());
                if (evaluator == null)
                    conditionMatched = false;
                else
                    conditionMatched = (bool)evaluator.DynamicInvoke(new object[] { cellValue });
            }
            catch (Exception)
            {
                conditionMatched = false;
            }

            if (!conditionMatched)
                return;

            // Only while the store is empty are the current values of the properties that the
            // format's style sets saved, so a later non-match can restore them. Once filled, later
            // matches do not overwrite the saved values.
            if (style.ConditionalFormat.defaultStyleStore.IsEmpty())
            {
                this.CopyStyles(style.ConditionalFormat.defaultStyleStore, style.Store, style.ConditionalFormat.Style.Store);
            }

            style.SetForeground(style.ConditionalFormat.Style, Spire.Windows.Styles.StyleModifyType.Override);
		}
		 
        /// <summary>
        /// For each property the template store contains, the value it currently has in the cell's
        /// store is copied into the default store. An empty template copies nothing.
        /// </summary>
        private void CopyStyles(GridStyleInfoStore defaultStyleStore, GridStyleInfoStore currentStyleInfoStore, GridStyleInfoStore templateCellStyleInfoStore)
        {
            if (templateCellStyleInfoStore.IsEmpty())
                return;

            foreach (StyleInfoProperty info in templateCellStyleInfoStore.ToList())
            {
                if (templateCellStyleInfoStore.Contains(info))
                {
                    object val = currentStyleInfoStore.GetValue(info);
                    defaultStyleStore.SetValue(info, val);
                }
            }
        }

        #region GridModel
        /// <summary>
        /// Handlers raised by UpdateContextMenu; they may cancel the menu or change its style
        /// before it opens.
        /// </summary>
        public event GridQueryContextMenuInfoEventHandler QueryContextMenuInfo
        {
            add
            {
                this.queryContextMenuInfo = (GridQueryContextMenuInfoEventHandler)Delegate.Combine(this.queryContextMenuInfo, value);
            }
            remove
            {
                this.queryContextMenuInfo = (GridQueryContextMenuInfoEventHandler)Delegate.Remove(this.queryContextMenuInfo, value);
            }
        }
        #endregion

        #region GridModel
        /// <summary>
        /// Handlers raised by RaiseQueryCellInfo after all views and EventsHost.
        /// </summary>
        public event GridQueryCellInfoEventHandler QueryCellInfo
        {
            add
            {
                this.queryCellInfo = (GridQueryCellInfoEventHandler)Delegate.Combine(this.queryCellInfo, value);
            }
            remove
            {
                this.queryCellInfo = (GridQueryCellInfoEventHandler)Delegate.Remove(this.queryCellInfo, value);
            }
        }

        /// <summary>
        /// Handlers raised last by RaiseCellCommitted.
        /// </summary>
        public event GridCommitCellInfoEventHandler Commited
        {
            add
            {
                this.cellCommitted = (GridCommitCellInfoEventHandler)Delegate.Combine(this.cellCommitted, value);
            }
            remove
            {
                this.cellCommitted = (GridCommitCellInfoEventHandler)Delegate.Remove(this.cellCommitted, value);
            }
        }

        /// <summary>
        /// Subscribers are stored in commitCellInfoHandler, a separate list from that of the
        /// Commited event.
        /// </summary>
        public event GridCommitCellInfoEventHandler Commiting
        {
            add
            {
                this.commitCellInfoHandler = (GridCommitCellInfoEventHandler)Delegate.Combine(this.commitCellInfoHandler, value);
            }
            remove
            {
                this.commitCellInfoHandler = (GridCommitCellInfoEventHandler)Delegate.Remove(this.commitCellInfoHandler, value);
            }
        }

        #endregion
    }
	#endregion
}
