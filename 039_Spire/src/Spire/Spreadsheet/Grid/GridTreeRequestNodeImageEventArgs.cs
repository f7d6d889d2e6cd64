/*
 * Routed event data that carries a tree item and lets a handler supply a BitmapImage for it
 * through the settable NodeImage, which stays null unless a handler sets it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Spire.Spreadsheet.Grid
{
    internal class GridTreeRequestNodeImageEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Passes the routed event and source on to RoutedEventArgs.
        /// </summary>
        public GridTreeRequestNodeImageEventArgs(object item, RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
            this.Item = item;
        }

        object m_item;
        public object Item
        {
            get { return m_item; }
            set { m_item = value; }
        }

        System.Windows.Media.Imaging.BitmapImage m_nodeImage;
        public System.Windows.Media.Imaging.BitmapImage NodeImage
        {
            get { return m_nodeImage; }
            set { m_nodeImage = value; }
        }
    }

}
