/*
 * Lazily yields the AttributeItem entries from source.__n6f4b6612125fb3a0daecd279() whose iha()
 * equals key, compared ordinally and ignoring case. One object serves as both enumerable and
 * enumerator. An integer state records whether it is fresh, ready, scanning, paused after a match
 * or finished, and MoveNext resumes from that state. The source enumerator is opened on the first
 * MoveNext and disposed when the scan ends, when an exception escapes, or on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

internal abstract partial class SelectorSequence
{
    private sealed class MatchEnumerator : IEnumerable<AttributeItem>, IEnumerator<AttributeItem>
    {
        public AttributeItem current;
        public int state;
        public int ownerThreadId;
        public SelectorSequence source;
        /// <summary>
        /// sourceCopy and keyCopy hold the values that each enumerator handed out by GetEnumerator
        /// copies into source and key.
        /// </summary>
        public SelectorSequence sourceCopy;
        public string key;
        public string keyCopy;
        public AttributeItem currentItem;
        public IEnumerator<AttributeItem> sourceEnumerator;

        [DebuggerHidden]
        public MatchEnumerator(int initialState)
        {
            state = initialState;
            ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        [DebuggerHidden]
        IEnumerator<AttributeItem> IEnumerable<AttributeItem>.GetEnumerator()
        {
            MatchEnumerator enumerator;
            // The object is reused as its own enumerator only on the creating thread and only
            // while still in state -2. Otherwise, including on a second call, a separate
            // enumerator starting at state 0 is created.
            if (Thread.CurrentThread.ManagedThreadId == ownerThreadId && state == -2)
            {
                state = 0;
                enumerator = this;
            }
            else
            {
                enumerator = new MatchEnumerator(0);
            }
            enumerator.source = sourceCopy;
            enumerator.key = keyCopy;
            return enumerator;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<AttributeItem>)this).GetEnumerator();
        }

        bool IEnumerator.MoveNext()
        {
            bool handled = false;
            try
            {
                switch (state)
                {
                    case 0:
                        // State becomes -1 before the source enumerator is requested. If that call
                        // throws, Dispose finds no running state and releases nothing.
                        state = -1;
                        sourceEnumerator = source.__n6f4b6612125fb3a0daecd279().GetEnumerator();
                        state = 1;
                        break;
                    case 2:
                        state = 1;
                        break;
                    default:
                        handled = true;
                        return false;
                }
                while (sourceEnumerator.MoveNext())
                {
                    currentItem = sourceEnumerator.Current;
                    // For example, with key "href" and items whose iha() gives HREF, src and href,
                    // the first and third items are yielded.
                    if (currentItem.iha().Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        current = currentItem;
                        state = 2;
                        handled = true;
                        return true;
                    }
                }
                ReleaseSourceEnumerator();
                handled = true;
                return false;
            }
            finally
            {
                // This is reached only when an exception escaped the try block, so the source
                // enumerator is released before the exception propagates.
                if (!handled)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }

        AttributeItem IEnumerator<AttributeItem>.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        void IDisposable.Dispose()
        {
            switch (state)
            {
                case 1:
                case 2:
                    ReleaseSourceEnumerator();
                    break;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        private void ReleaseSourceEnumerator()
        {
            // Setting -1 first makes later MoveNext calls return false and makes a second Dispose
            // do nothing.
            state = -1;
            if (sourceEnumerator != null)
            {
                sourceEnumerator.Dispose();
            }
        }
    }
}
