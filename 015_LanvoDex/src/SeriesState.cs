/*
 * Holds a series' visibility flag and index, plus a detail object that is created on first read
 * and then reused.
 */
using System;

internal class SeriesState
	{
		private ChartDocument2 detail;

		private bool visible;

		private int index;

		internal bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}

		internal int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		internal ChartDocument2 Detail
		{
			get
			{
				// Creating the object on first read means Detail never returns null.
				if (this.detail == null)
				{
					this.detail = new ChartDocument2();
				}
				return this.detail;
			}
		}
	}
