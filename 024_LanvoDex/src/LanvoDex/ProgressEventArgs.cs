/*
 * Holds a completed count and a positive total, and derives the completed fraction from them.
 */
using System;

namespace LanvoDex
{
	public class ProgressEventArgs
	{		
		private int _total;
		private int _current;
		
		internal ProgressEventArgs(int current, int total)
		{
		    // Total must be at least 1, so Progress never divides by zero here.
		    if (total <= 0) throw new ArgumentOutOfRangeException("total", "Expected non-negative number.");
		    if (current < 0) throw new ArgumentOutOfRangeException("current", "Expected non-negative number.");
		    _current = current;
		    _total = total;
		}
		
		private ProgressEventArgs()
		{
		}

        public int Total { get { return _total; } }

        public int Current { get { return _current; } }

        /// <summary>
        /// For example, 3 of 4 gives 0.75; current is not capped by total.
        /// </summary>
        public float Progress { get { return ((float)Current / (float)Total); } }
	}
}
