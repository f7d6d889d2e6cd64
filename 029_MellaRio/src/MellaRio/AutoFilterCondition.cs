using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// Represents an auto filter condition
    /// </summary>
	public class AutoFilterCondition : XlsAutoFilterCondition
	{
		internal AutoFilterCondition(XlsAutoFiltersCollection autoFilters)
			: base(autoFilters)
		{}
	}
}
