using System;

namespace LanvoDex
{
	/// <summary>
	/// Contains information about progress changes.
	/// </summary>
	public class ProgressEventArgs
	{
		float m_reservedValue1;
		float[] m_reservedValues;
		float m_reservedValue2;
		float m_reservedValue3;
		int m_reservedCount;
		string m_reservedText;
		
		int m_total;
		int m_current;

		internal ProgressEventArgs(int current, int total)
		{
			if (total <= 0)
				throw new ArgumentOutOfRangeException("total", "Total must be greater than zero.");

			if (current < 0)
				throw new ArgumentOutOfRangeException("current", "Current must not be negative.");
				
			m_current = current;
			m_total = total;
		}
		
		private ProgressEventArgs()
		{
		}

		/// <summary>
		/// Gets the total number of items to process.
		/// </summary>
		public int Total
		{
			get
			{
				return m_total;
			}
		}

		/// <summary>
		/// Gets the number of current item that is being processed.
		/// </summary>
		public int Current
		{
			get
			{
				return m_current;
			}
		}

		/// <summary>
		/// Gets a float value between 0.0 and 1.0 that indicates progress.
		/// </summary>
		public float Progress
		{
			get
			{
				return (float)Current / (float)Total;
			}
		}
	}
}
