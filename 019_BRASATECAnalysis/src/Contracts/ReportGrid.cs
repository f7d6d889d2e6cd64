// The report-grid contract that no part holds, written from ReportGridData (019) and the report
// writers in 049, with the two-key dictionary ReportGridData stores its cells in.
using System;
using System.Collections.Generic;

namespace BRASATEC.Analysis
{
	public enum ReportGridAlignment
	{
		General,
		Near,
		Left,
		Center,
		Right
	}

	public enum ReportGridFontStyle
	{
		Regular,
		Normal,
		Bold,
		Italic
	}

	public enum ReportGridCellStyles
	{
		None,
		Normal,
		Bold,
		ColumnHeader,
		HeaderData,
		HeaderDataRight,
		Data,
		DataBottomLine
	}

	public interface IReportGrid
	{
		void BeginWriting(bool bAddTab, string strTitle = "");
		void AddTab(string strTitle = "");
		void Write(object obj, ReportGridAlignment alignment = ReportGridAlignment.Near, ReportGridFontStyle fstyle = ReportGridFontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None);
		void Write();
		int Precision { get; }
		void LineFeed(int iNumRows = 1);
		void FinishedWriting();
	}
}

namespace BRASATEC.ArtObjects
{
	/// <summary>A dictionary keyed by a pair of keys; Values keeps the order of first insertion.</summary>
	public class MultikeyDictionary<TKey, TValue>
	{
		private readonly Dictionary<Tuple<TKey, TKey>, TValue> items = new Dictionary<Tuple<TKey, TKey>, TValue>();

		public TValue this[TKey key1, TKey key2]
		{
			get { return items[Tuple.Create(key1, key2)]; }
			set { items[Tuple.Create(key1, key2)] = value; }
		}

		public IEnumerable<TValue> Values { get { return items.Values; } }
	}
}

// ReportGridData imports this namespace; none of the types it uses live there.
namespace BRASATEC.OM
{
}
