/*
 * Fans WPF mouse events out to a list of IMouseEventsTarget objects, while being such a target
 * itself, so collections can nest inside one another. SetTargetElement stores the element and
 * passes it to every current item. AddTarget passes the stored element to items added later, so
 * targets can be added before or after the element is set. Each Route method walks the items in
 * list order and stops before the next item once the event is marked handled. Earlier-added
 * targets therefore take precedence.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Spire.Spreadsheet.Scroll
{
    internal class MouseEventTargetCollection:List<IMouseEventsTarget>,IMouseEventsTarget
    {
        /// <summary>
        /// If no element has been set yet, the new item gets one later when SetTargetElement runs
        /// over the whole list.
        /// </summary>
        public void AddTarget(IMouseEventsTarget item)
        {
            this.Add(item);
            if (targetElement != null)
            {
                item.SetTargetElement(targetElement);
            }
        }

        /// <summary>
        /// Holds the last element given to SetTargetElement, so AddTarget can hand it to items
        /// added afterwards; null until then.
        /// </summary>
        FrameworkElement targetElement;
        public void SetTargetElement(FrameworkElement containerElement)
        {
            targetElement = containerElement;

            // Nested collections in the list store the element too and pass it further down.
            foreach (IMouseEventsTarget item in this)
			{
                item.SetTargetElement(containerElement);
			}
        }

        public void RouteMouseMove(MouseEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                // Checked before each item, so an event already handled on arrival reaches no
                // item. With targets A, B, C and B setting Handled, C is skipped.
                if (e.Handled)
                {
                    break;
                }
                item.RouteMouseMove(e);
                
            }
        }

        public void RouteMouseDown(MouseButtonEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RouteMouseDown(e);
            }
        }

        public void RouteMouseEnter(MouseEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RouteMouseEnter(e);
            }
        }

        public void RouteMouseLeave(MouseEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RouteMouseLeave(e);
            }
        }

        public void RoutePreviewMouseDown(MouseButtonEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RoutePreviewMouseDown(e);
            }
        }

        public void RouteMouseUp(MouseButtonEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RouteMouseUp(e);
            }
        }

        public void RoutePreviewMouseUp(MouseButtonEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RoutePreviewMouseUp(e);
            }
        }

        public void RoutePreviewMouseMove(MouseEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RoutePreviewMouseMove(e);
            }
        }

        /// <summary>
        /// The same args object goes to every item in turn, so any change one item makes to it is
        /// seen by the next.
        /// </summary>
        public void RouteMouseWheel(MouseWheelEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RouteMouseWheel(e);
            }
        }

        public void RoutePreviewMouseWheel(MouseWheelEventArgs e)
        {
            foreach (IMouseEventsTarget item in this)
            {
                if (e.Handled)
                {
                    break;
                }
                item.RoutePreviewMouseWheel(e);
            }
        }
    }
}
