/*
 * Keeps, for each scroll frame, a queue of weak references to cell elements hidden for reuse, so a
 * frame can take an element back instead of building a new one. Recycle files an element under its
 * visual parent frame and collapses it, DequeueRecycled hands one back for that frame, and
 * RemoveAllCells detaches the live ones and empties every queue.
 */
using System;
using System.Collections.Generic;
using Spire.Spreadsheet.Scroll;
using System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Cells
{
    internal class VirtualizingCellUIElementBin<T>:Dictionary<ScrollControlChildFrame, Queue<WeakReference>>
        where T : UIElement
    {
        /// <summary>
        /// Reading a frame with no entry creates and stores an empty queue, so callers can enqueue
        /// straight away.
        /// </summary>
        public new Queue<WeakReference> this[ScrollControlChildFrame index]
        {
            get
            {
                if (this.ContainsKey(index))
                    return base[index];
                Queue<WeakReference> queue = base[index] = new Queue<WeakReference>();
                return queue;
            }
        }

        public T DequeueRecycled(ScrollControlChildFrame type)
        {
            if (!this.ContainsKey(type))
                return default(T);
            Queue<WeakReference> queue = base[type];
            if (queue.Count == 0)
                return default(T);
            // A single entry is taken per call: if its element was collected, null comes back and
            // any later entries wait for the next call.
            T result = queue.Dequeue().Target as T;
            if (result != null)
            {
                return result;
            }
            return default(T);
        }

        public void Recycle(T element)
        {
            // The element's visual parent must be a ScrollControlChildFrame, since the dictionary
            // rejects a null key.
            ScrollControlChildFrame parentFrame = VisualTreeHelper.GetParent(element) as ScrollControlChildFrame;
            this[parentFrame].Enqueue(new WeakReference(element));
            // The element stays in its frame's children, only hidden, which is why RemoveAllCells
            // must detach it.
            element.Visibility = Visibility.Collapsed;
        }

        public void RemoveAllCells()
        {
            foreach (var kvp in this)
            {
                var childColl = kvp.Value;
                foreach (var weakReference in childColl)
                {
                    UIElement ui = weakReference.Target as UIElement;
                    if (ui != null)
                    {
                        // Elements are dequeued below once removed from the frame.
                        kvp.Key.Children.Remove(ui);
                    }
                }
                childColl.Clear();
            }
        }
    }
}
