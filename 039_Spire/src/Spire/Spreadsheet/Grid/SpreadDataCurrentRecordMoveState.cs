/*
 * Holds an index and a visible column as one mutable pair; internal setters let only this assembly
 * change them.
 */
using System;
namespace Spire.Spreadsheet.Grid
{
	internal  class SpreadDataCurrentRecordMoveState
	{
		private int index;
		private SpreadDataVisibleColumn column;
		//Methods

		public SpreadDataCurrentRecordMoveState()
		{
			// Index starts at -1 until assigned, while Column stays null.
			this.Index = -1;
		}

		//Properties

		public int Index
		{
			get
			{
				return this.index;
			}
			internal set
			{
				this.index = value;
			}
		}

		public SpreadDataVisibleColumn Column
		{
			get
			{
				return this.column;
			}
			internal set
			{
				this.column = value;
			}
		}
	}
}
