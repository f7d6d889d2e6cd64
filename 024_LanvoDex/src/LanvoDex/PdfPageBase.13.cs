/*
 * Provides the page-level BeginSave event and two comparers for strings whose fields are separated
 * by '|'. Handlers are added and removed with a compare-and-swap retry loop on the shared
 * beginSaveHandler field, so concurrent subscriptions do not overwrite each other.
 * ComparePagesByIndex orders by the integer before the first '|', and CompareByWeight orders by
 * the number after it.
 */
using System;
using System.Threading;

namespace LanvoDex
{
    /// <summary>
    ///  Represents a page in a PDF file.
    /// </summary>
    public abstract partial class PdfPageBase : IPageNumberHost
    {
        public event EventHandler BeginSave
        {
            add
            {
                // Each pass builds a new delegate from the value last read; if another thread
                // replaced beginSaveHandler in between, CompareExchange returns that newer value
                // and the loop retries with it.
                EventHandler current = beginSaveHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref beginSaveHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = beginSaveHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref beginSaveHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Compares numerically, not as text: "3|0.5" sorts before "10|0.2" (3 &lt; 10), though
        /// "10" would come first in an ordinal string comparison.
        /// </summary>
        private static int ComparePagesByIndex(string first, string second)
        {
            // A first field that is not an integer makes Convert.ToInt32 throw.
            int firstIndex = Convert.ToInt32(first.Split(new char[] { '|' })[0]);
            int secondIndex = Convert.ToInt32(second.Split(new char[] { '|' })[0]);
            if (firstIndex == secondIndex)
            {
                return 0;
            }
            if (firstIndex < secondIndex)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// For "3|0.5" and "10|0.2" this returns 1, because 0.5 &gt; 0.2; the page index is
        /// ignored.
        /// </summary>
        private static int CompareByWeight(string first, string second)
        {
            // Needs at least one '|' or indexing [1] throws; the field is parsed with the current
            // culture.
            float firstWeight = Convert.ToSingle(first.Split(new char[] { '|' })[1]);
            float secondWeight = Convert.ToSingle(second.Split(new char[] { '|' })[1]);
            if (firstWeight == secondWeight)
            {
                return 0;
            }
            if (firstWeight < secondWeight)
            {
                return -1;
            }
            return 1;
        }
    }
}
