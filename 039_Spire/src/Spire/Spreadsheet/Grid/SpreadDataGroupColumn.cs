/*
 * Holds the settings for one grouping column as WPF dependency properties: the column name and an
 * optional value converter, both defaulting to null.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Data;

namespace Spire.Spreadsheet.Grid
{
    [Serializable()]		internal class SpreadDataGroupColumn : DependencyObject
    {

        /// <summary>
        /// constructor
        /// </summary>
        public  SpreadDataGroupColumn()
		{ 
		}
		
        public static readonly DependencyProperty ColumnNameProperty =
            DependencyProperty.Register("ColumnName", typeof(string), typeof(SpreadDataGroupColumn),
            new PropertyMetadata(null));

        public string ColumnName
        {

            get { return (string)GetValue(ColumnNameProperty); }
            set { SetValue(ColumnNameProperty, value); }
        }


        /// <summary>
        /// Quick inline assignment
        /// </summary>
        public void CopyFrom(SpreadDataGroupColumn source)
        {
            // Copies both registered properties from source, which must not be null, or this line
            // throws NullReferenceException.
            this.ColumnName = source.ColumnName;
            this.Converter = source.Converter;
        }



        /// <summary>
        /// Registered under the name "Converter"; it backs the Converter property below.
        /// </summary>
        public static readonly DependencyProperty ConjalleTroroperty =
            DependencyProperty.Register("Converter", typeof(IValueConverter), typeof(SpreadDataGroupColumn),
            new PropertyMetadata(null));
        /// <summary>
        /// XmlSerializer skips this property, so a converter is not written out or read back.
        /// </summary>
        [XmlIgnore]
        public IValueConverter Converter
        {
            get { return (IValueConverter)GetValue(ConjalleTroroperty); }
            set { SetValue(ConjalleTroroperty, value); }
        }

    }
}
