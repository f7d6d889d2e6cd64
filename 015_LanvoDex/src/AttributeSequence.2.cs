/*
 * Lazily yields those attributes of one element whose GetBaseUri value equals name under ordinal
 * case-insensitive comparison. It does this with a hand-built state machine that serves as both
 * the enumerable and the enumerator. GetEnumerator copies elementParameter and nameParameter into
 * element and name. MoveNext opens the element's attribute enumerator on its first call and
 * resumes the same scan on later calls, and Dispose releases that inner enumerator. The state
 * field drives it: 0 not started, 1 scanning, 2 paused after a match, -1 finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

internal abstract partial class AttributeSequence
{
	private sealed partial class AttributeIterator : IEnumerable<DomAttribute>, IEnumerator<DomAttribute>
	{
		[DebuggerHidden]
		IEnumerator<DomAttribute> IEnumerable<DomAttribute>.GetEnumerator()
		{
			AttributeIterator iterator;
			// The object hands itself out only to the thread that built it and only while state is
			// -2; every other call gets a fresh instance, so two loops over one sequence never
			// share a scan position.
			if (Thread.CurrentThread.ManagedThreadId == initialThreadId && state == -2)
			{
				state = 0;
				iterator = this;
			}
			else
			{
				iterator = new AttributeIterator(0);
			}
			iterator.element = elementParameter;
			iterator.name = nameParameter;
			return iterator;
		}

		[DebuggerHidden]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<DomAttribute>)this).GetEnumerator();
		}

		bool IEnumerator.MoveNext()
		{
			bool completed = false;
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					// State is -1 while the inner enumerator is fetched, so if GetAttributes
					// throws, the Dispose in the finally block finds no open scan to release.
					attributeEnumerator = element.GetAttributes().GetEnumerator();
					state = 1;
					break;
				case 2:
					state = 1;
					break;
				default:
					completed = true;
					return false;
				}
				while (attributeEnumerator.MoveNext())
				{
					candidate = attributeEnumerator.Current;
					if (candidate.GetBaseUri().Equals(name, StringComparison.OrdinalIgnoreCase))
					{
						current = candidate;
						// State 2 marks a paused match; the next MoveNext sets state 1 and
						// continues the same inner enumerator from the following attribute.
						state = 2;
						completed = true;
						return true;
					}
				}
				DisposeEnumerator();
				completed = true;
				return false;
			}
			finally
			{
				// completed stays false only when an exception escapes the try block, and then
				// Dispose releases the inner enumerator before the exception propagates.
				if (!completed)
				{
					((IDisposable)this).Dispose();
				}
			}
		}

		DomAttribute IEnumerator<DomAttribute>.Current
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
				try
				{
				}
				finally
				{
					DisposeEnumerator();
				}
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

		[DebuggerHidden]
		public AttributeIterator(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		private void DisposeEnumerator()
		{
			state = -1;
			if (attributeEnumerator != null)
			{
				attributeEnumerator.Dispose();
			}
		}
	}
}
