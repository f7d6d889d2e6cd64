/*
 * Filter state: an Excel-style mode flag, a nullable select-all flag with a third null state, and
 * maps of filtered and unfiltered records.
 */
using System.Collections.Generic;

namespace Spire.Spreadsheet.Grid
{
	internal interface IExcelLikeFilterExt
	{
		bool IsExcelLikeFilter { get; set; }

		bool? IsSelectAllFiltered { get; set; }

		Dictionary<object, object> FilteredRecords { get; set; }

		Dictionary<object, object> UnFilteredRecords { get; set; }
	}
}
