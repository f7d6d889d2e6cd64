/*
 * Describes one sort key for the grid: the column to sort by, its direction and an optional
 * comparer, each stored as a WPF dependency property.
 * SpreadDataSortColumnComparer.CompareWithDirection reads SortDirection from an instance to decide
 * whether to flip a comparison result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Collections;
using System.Xml.Serialization;


namespace Spire.Spreadsheet.Grid
{
    [Serializable()]		internal class SpreadDataSortColumn : DependencyObject
    {

        public SpreadDataSortColumn()
        {
        }  

        /// <summary>
        /// Quick inline assignment
        /// </summary>
        public void CopyFrom(SpreadDataSortColumn source)
        {
            // Copies name and direction only; CustomComparer keeps whatever value this instance
            // already has. A null source throws NullReferenceException.
            this.ColumnName = source.ColumnName;
            this.SortDirection = source.SortDirection;
        }


        public static readonly DependencyProperty ColumnNameProperty =
             DependencyProperty.Register("ColumnName", typeof(string), typeof(SpreadDataSortColumn),
             new PropertyMetadata(null));
        public string ColumnName
        {
            get { return (string)GetValue(ColumnNameProperty); }
            set { SetValue(ColumnNameProperty, value); }
        }


        /// <summary>
        /// Defaults to Ascending, so a new instance sorts ascending until set.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register("SortDirection", typeof(ListSortDirection), typeof(SpreadDataSortColumn),
            new PropertyMetadata(ListSortDirection.Ascending));

        public ListSortDirection SortDirection
        {
            get { return (ListSortDirection)GetValue(SortDirectionProperty); }
            set { SetValue(SortDirectionProperty, value); }
        }


        public static readonly DependencyProperty CustomComparerProperty =
            DependencyProperty.Register("CustomComparer", typeof(IComparer<object>), typeof(SpreadDataSortColumn),
            new PropertyMetadata(null));
        /// <summary>
        /// Excluded from XmlSerializer output, so only name and direction survive a round trip
        /// through XML.
        /// </summary>
        [XmlIgnore]
        public IComparer<object> CustomComparer
        {
            get { return (IComparer<object>)GetValue(CustomComparerProperty); }
            set { SetValue(CustomComparerProperty, value); }
        }

    }
}
