/*
 * A list box item that holds a nullable checked state, a display text, an underlying value and a
 * type. It raises PropertyChanged when any of the first three changes, so bindings can follow
 * them. Each of those setters returns early when the new value equals the stored one, so assigning
 * the same value again raises no event. ItemType is stored without any change notification.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
    [DesignTimeVisible(false)]
    class SpreadDataFilterCheckedListBoxItem : ListBoxItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Items start out checked, and null is allowed as a third state besides true and false.
        /// </summary>
        private Nullable<Boolean> _isChecked = true;
        private String _text = String.Empty;
        private object _actualValue;

        static SpreadDataFilterCheckedListBoxItem()
        {
            // Makes WPF look up a default style keyed by this type instead of reusing the
            // ListBoxItem style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpreadDataFilterCheckedListBoxItem), new FrameworkPropertyMetadata(typeof(SpreadDataFilterCheckedListBoxItem)));
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        public Nullable<Boolean> IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                {
                    return;
                }
                _isChecked = value;
                RaisePropertyChangedEvent(new PropertyChangedEventArgs("IsChecked"));
            }
        }

        public String Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChangedEvent(new PropertyChangedEventArgs("Text"));
                }
            }
        }

        public Object ActualValue
        {
            get { return _actualValue; }
            set
            {
                // This compares object references, so two separately boxed but equal values still
                // count as a change and raise the event.
                if (_actualValue != value)
                {
                    _actualValue = value;
                    RaisePropertyChangedEvent(new PropertyChangedEventArgs("ActualValue"));
                }
            }
        }

        private Type _itemType;
        public Type ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        #endregion

        #region Utility Methods

        private void RaisePropertyChangedEvent(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        #endregion

    }
}
