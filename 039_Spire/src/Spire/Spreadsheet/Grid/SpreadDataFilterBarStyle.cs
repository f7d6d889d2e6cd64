/*
 * Holds the settings for one filter-bar cell as WPF dependency properties, so each can be bound or
 * styled: an editor kind that defaults to a text box, value and display member paths, an item
 * source and an editable flag that defaults to false. Each CLR property only forwards to GetValue
 * or SetValue.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Collections;

namespace Spire.Spreadsheet.Grid
{
    class SpreadDataFilterBarStyle : DependencyObject
    {
        #region 常量

        /// <summary>
        /// Each registration's metadata gives the value read back when nothing is set, so changing
        /// a default here changes every instance that never assigns that property.
        /// </summary>
        public static readonly DependencyProperty CellTypeProperty =
        DependencyProperty.Register("CellType", typeof(CellType), typeof(SpreadDataFilterBarStyle), new UIPropertyMetadata(CellType.TextBox));

        public static readonly DependencyProperty ValueMemberProperty =
        DependencyProperty.Register("ValueMember", typeof(string), typeof(SpreadDataFilterBarStyle), new UIPropertyMetadata(null));

        public static readonly DependencyProperty DisplayMemberProperty =
        DependencyProperty.Register("DisplayMember", typeof(string), typeof(SpreadDataFilterBarStyle), new UIPropertyMetadata(null));

        /// <summary>
        /// Registered as object rather than IEnumerable, so SetValue accepts any value and the
        /// wrapper below filters it on read.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource", typeof(object), typeof(SpreadDataFilterBarStyle), new PropertyMetadata(null));

        public static readonly DependencyProperty IsEditableProperty =
        DependencyProperty.Register("IsEditable", typeof(bool), typeof(SpreadDataFilterBarStyle), new UIPropertyMetadata(false));

        #endregion 常量

        public CellType CellType
        {
            get
            {
                return (CellType)GetValue(CellTypeProperty);
            }
            set
            {
                SetValue(CellTypeProperty, value);
            }
        }

        public string ValueMember
        {
            get
            {
                return (string)GetValue(ValueMemberProperty);
            }
            set
            {
                SetValue(ValueMemberProperty, value);
            }
        }

        public string DisplayMember
        {
            get
            {
                return (string)GetValue(DisplayMemberProperty);
            }
            set
            {
                SetValue(DisplayMemberProperty, value);
            }
        }
        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing or reading the item source, so after
        /// deserializing it stays null until it is set in code.
        /// </summary>
        [XmlIgnore]
        public IEnumerable ItemsSource
        {
            get
            {
                // The as operator turns a stored value that is not enumerable into null instead of
                // throwing; for example, an int set through SetValue reads back as null here.
                return GetValue(ItemsSourceProperty) as IEnumerable;
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public bool IsEditable
        {
            get
            {
                // This unboxing cast works on an unset property because the registered default is
                // false, not null.
                return (bool)GetValue(IsEditableProperty);
            }
            set
            {
                SetValue(IsEditableProperty, value);
            }
        }
    }
}
