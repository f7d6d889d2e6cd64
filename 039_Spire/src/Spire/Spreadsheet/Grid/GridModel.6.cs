using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Represents the non visual portion of the grid control.
	/// </summary>
	internal partial class GridModel : FormulaEngineBase, IGridVolatileCellStylesHost
	{
        internal void RaiseMoving(GridCutPasteEventArgs e)
        {
			OnMoving(e);
        }

        internal void RaiseInserting(GridCutPasteEventArgs e)
        {
            OnInserting(e);
        }

        internal void RaiseDeleting(GridCutPasteEventArgs e)
        {
            OnDeleting(e);
        }

        /// <summary>
        /// Notifies the views and the host, then raises the Cutting event.
        /// </summary>
        /// <param name="args"></param>
        internal virtual void OnCutting(GridCutPasteEventArgs args)
        {
            foreach (GridControlBase gridView in Views)
            {
                IGridModelEventsHost host = gridView as IGridModelEventsHost;
                if (host != null)
                    host.OnCutting(args);
            }
            if (EventsHost != null)
                EventsHost.OnCutting(args);
            if (Cutting != null)
                Cutting(this, args);
        }

        /// <summary>
        /// Notifies the views and the host, then raises the Copying event.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnCopying(GridCutPasteEventArgs args)
        {
            foreach (GridControlBase gridView in Views)
            {
                IGridModelEventsHost host = gridView as IGridModelEventsHost;
                if (host != null)
                    host.OnCopying(args);
            }
            if (EventsHost != null)
                EventsHost.OnCopying(args);
            if (Copying != null)
                Copying(this, args);
        }

		/// <summary>
		/// Notifies the views and the host, then raises the Pasting event.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnPasting(GridCutPasteEventArgs args)
		{
            foreach (GridControlBase gridView in Views)
            {
                IGridModelEventsHost host = gridView as IGridModelEventsHost;
                if (host != null)
                    host.OnPasting(args);
            }
            if (EventsHost != null)
                EventsHost.OnPasting(args);
            if (Pasting != null)
                Pasting(this, args);
		}

        /// <summary>
        /// Notifies the views, their current cell renderers and the host, then raises the Clearing event.
        /// </summary>
        /// <param name="args"></param>
		protected virtual void OnClearing(GridCutPasteEventArgs args)
		{
            foreach (GridControlBase gridView in Views)
            {
                IGridModelEventsHost host = gridView as IGridModelEventsHost;
                if (host != null)
                    host.OnClearing(args);
                ISpreadCellRenderer renderer = gridView.CurrentCell.Renderer;
                if (renderer != null)
                    gridView.CurrentCell.Renderer.OnClearing(args);
            }
			if (EventsHost != null)
				EventsHost.OnClearing(args);
			if (Clearing != null)
				Clearing(this, args);
		}

        /// <summary>
        /// Notifies the views, their current cell renderers and the host, then raises the Moving event.
        /// </summary>
        /// <param name="args"></param>
		internal virtual void OnMoving(GridCutPasteEventArgs args)
		{
            foreach (GridControlBase gridView in Views)
            {
                IGridModelEventsHost host = gridView as IGridModelEventsHost;
                if (host != null)
                    host.OnMoving(args);
                ISpreadCellRenderer renderer = gridView.CurrentCell.Renderer;
                if (renderer != null)
                    gridView.CurrentCell.Renderer.OnMoving(args);
            }
			if (EventsHost != null)
				EventsHost.OnMoving(args);
			if (Moving != null)
				Moving(this, args);
		}

        /// <summary>
        /// Notifies the views and the host, then raises the Inserting event.
        /// </summary>
        /// <param name="args"></param>
		protected virtual void OnInserting(GridCutPasteEventArgs args)
		{
            foreach (GridControlBase gridView in Views)
            {
                IGridModelEventsHost host = gridView as IGridModelEventsHost;
                if (host != null)
                    host.OnInserting(args);
            }
            if (EventsHost != null)
                EventsHost.OnInserting(args);
            if (Inserting != null)
                Inserting(this, args);
		}

        /// <summary>
        /// Notifies the views and the host, then raises the Deleting event.
        /// </summary>
        /// <param name="args"></param>
		internal virtual void OnDeleting(GridCutPasteEventArgs args)
		{
            foreach (GridControlBase gridView in Views)
            {
                IGridModelEventsHost host = gridView as IGridModelEventsHost;
                if (host != null)
                    host.OnDeleting(args);
            }
            if (EventsHost != null)
                EventsHost.OnDeleting(args);
            if (Deleting != null)
                Deleting(this, args);
		}

		#region Host referencing and Control Properties and Methods for APIs
		/// <summary>
		/// Contains a reference to the object that hosts the model and receives its events.
		/// </summary>
		[XmlIgnore]
		public IGridModelEventsHost EventsHost
		{
			get{return eventsHost;}
			set{eventsHost = value;}
		}


        /// <summary>
        /// Returns the standard values of the specified GridStyleInfo.
        /// </summary>
        /// <param name="info">The GridStyleInfo instance containing information about the style.</param>
        /// <returns>A System.Collections.IEnumerable object that contains the values.</returns>
        /// <remarks>
        /// A non-empty GridStyleInfo.ChoiceList has the highest precedence. 
        /// Otherwise the ItemsSource property is checked. 
        /// Finally, the TypeConverter will be used to get the list of standard values. 
        /// </remarks>
        public virtual IEnumerable GetChoices(GridStyleInfo info)
		{
			IEnumerable count = null;
            if (info.ChoiceList != null && info.ChoiceList.Count > 0)
            {
                count = info.ChoiceList;
            }
            else
            {
                count = info.ItemsSource as IEnumerable;
            }
            if (count != null)
            {
                return count;
            }
            PropertyDescriptor propertyDescriptor = this.GetPropertyDescriptor(info);
            TypeConverter typeConverter = this.GetTypeConverter(info);
            if (typeConverter == null || !typeConverter.CanConvertTo(typeof(string)) || !typeConverter.GetStandardValuesSupported())
            {
                return count;
            }
            Type type;
            if (propertyDescriptor != null)
            {
                type = propertyDescriptor.PropertyType;
            }
            else
            {
                type = info.CellValueType;
            }
            return this.GetStandardValues(typeConverter, type);
		}

        internal PropertyDescriptor GetPropertyDescriptor(GridStyleInfo gridStyleInfo)
		{
			return gridStyleInfo.PropertyDescriptor;
		}

        internal TypeConverter GetTypeConverter(GridStyleInfo gridStyleInfo)
        {
            PropertyDescriptor propertyDescriptor = this.GetPropertyDescriptor(gridStyleInfo);
            if (propertyDescriptor == null)
            {
                Type cellValueType = gridStyleInfo.CellValueType;
                if (cellValueType != null)
                {
                    return TypeDescriptor.GetConverter(cellValueType);
                }
                return null;
            }
            return propertyDescriptor.Converter;
        }

        /// <summary>
        ///  Returns a list of standard values from the specified type converter.
        /// </summary>
        /// <param name="converter">An instance of a System.ComponentModel.TypeConverter.</param>
        /// <param name="type">Type of GridStyleInfo.CellValueType</param>
        /// <returns>An instance of the GridPropertyStandardValuesList class, implementing the System.Collections.ICollection interface.</returns>
        public GridPropertyStandardValuesList GetStandardValues(TypeConverter converter, Type type)
		{
			if (converter == null)
			{
				return null;
			}
			if (!converter.GetStandardValuesSupported())
			{
				return null;
			}
			string text = converter.GetType().FullName + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5) + type.FullName;
			if (this.StandardValuesCache.Contains(text))
			{
				return this.StandardValuesCache[text] as GridPropertyStandardValuesList;
			}
			ICollection standardValues = converter.GetStandardValues();
			GridPropertyStandardValuesList gridPropertyStandardValuesList = new GridPropertyStandardValuesList(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5), type);
			gridPropertyStandardValuesList.AddRange(standardValues);
			this.StandardValuesCache[text] = gridPropertyStandardValuesList;
			return gridPropertyStandardValuesList;
		}


		/// <summary>
		/// Gets the collection of covered cells.
		/// </summary>
		internal GridCoveredCellInfoCollection CoveredRanges
		{
			get{return this.CoveredCells;}
		}

        #endregion

        bool CanGridRaiseEvents
        {
            get
            {
                bool rc = true;
                return rc;
            }
        }

        /// <summary>
        /// Resizes the specified cell Range to fit the cell contents.
        /// </summary>
        /// <param name="range">A cell Range.</param>
        /// <param name="options">A GridResizeToFitOptions value.</param>
        /// <returns>
        /// True if resizing was successful; otherwise false.
        /// </returns>
        public bool ResizeToFit(GridRangeInfo range, GridResizeToFitOptions options)
        {
            return ResizeColumnsToFit(range, options, false);
        }
    }
}
