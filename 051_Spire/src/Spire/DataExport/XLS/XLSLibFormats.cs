/*
 * Holds XLS format data: a format index paired with a format string, and a list of FormatEntry
 * items searched by format index or by sheet and number.
 */
using System;
using System.Collections;
using Spire.DataExport.Common;

namespace Spire.DataExport.XLS
{
	internal class TextFormat2
	{
		public TextFormat2()
		{
		}
		
		private ushort formatIndex = 0;

		public ushort FormatIndex
		{
			get { return this.formatIndex; }
			set { this.formatIndex = value; }
		}
		
		/// <summary>
		/// The default string comes from a resource lookup and is interned.
		/// </summary>
		private string formatString = string.Intern(ResourceStringLookup.GetString("",176738715));

		public string FormatString
		{
			get { return this.formatString; }
			set { this.formatString = value; }
		}

		/// <summary>
		/// Compares only the format strings, case-sensitively and culture-aware; FormatIndex is
		/// ignored, and a null argument gives false.
		/// </summary>
		public bool IsEqual(TextFormat2 TextFormat)
		{
			if(TextFormat == null) return false;
			return (String.Compare(FormatString, TextFormat.FormatString) == 0);
		}
	}

	internal class FormatRecordList : IEnumerable
	{
		private ArrayList items = new ArrayList();

		public FormatRecordList()
		{
		}
		
		public IEnumerator GetEnumerator()
		{
			return (items.GetEnumerator());
		}
		
		public FormatEntry this[int Index]
		{
			get { return (this.items[Index] as FormatEntry); }
			set { this.items[Index] = value; }
		}

		public int Add(FormatEntry Item)
		{
			return (items.Add(Item));
		}

		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Returns the position of the first entry whose extended format has this FormatIndex, or
		/// -1.
		/// </summary>
		public int IndexByXF(ushort XF)
		{
			for (int index = 0; index < Count; index++)
			{
				ExtendedFormat format = this[index].XFormat;
				if (format.FormatIndex == XF)
					return index;
			}
			return -1;
		}

		/// <summary>
		/// Scans for the first entry matching both Number and SheetIndex and returns its
		/// FormatIndex, or 15 when none matches.
		/// </summary>
		public ushort XFIndexByNumber(int SheetIndex, int Number)
		{
			for (int index = 0; index < Count; index++)
			{
				if (this[index].Number != Number)
					continue;
				if (this[index].SheetIndex == SheetIndex)
					return this[index].XFormat.FormatIndex;
			}
			return 15;
		}
	}
}
