using System.Windows;
using System.Windows.Controls;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Contains ListBox derived class that automatically selects items
    /// when they are receive focus. This is required to build an accessible UI that
    /// also follows the Microsoft UI guidelines.
    /// </summary>
    internal class FocusableListBox : ListBox
    {
        //items of this type are their own container, all others get wrapped
        //in a FocusableListBoxItem.
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is FocusableListBoxItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new FocusableListBoxItem();
        }
    }

    internal class FocusableListBoxItem : ListBoxItem
    {
        public FocusableListBoxItem()
        {
            // Each container subscribes itself, so every item the list generates selects itself on
            // focus.
            GotFocus += new RoutedEventHandler(FocusableListBoxItem_GotFocus);
        }

        void FocusableListBoxItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // SelectedItem and ScrollIntoView work with data items, not containers, so the
            // container is mapped back to its item. GotFocus bubbles, so focusing a control inside
            // the item also selects it.
            object item = ParentListBox.ItemContainerGenerator.ItemFromContainer(this);
            ParentListBox.SelectedItem = item;
            ParentListBox.ScrollIntoView(item);
        }


        ListBox ParentListBox
        {
            get
            {
                // This is null when the container is not hosted by a ListBox.
                return (ItemsControl.ItemsControlFromItemContainer(this) as ListBox);
            }
        }
    }
}
