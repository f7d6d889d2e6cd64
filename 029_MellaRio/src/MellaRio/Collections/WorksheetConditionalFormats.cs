using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Collections
{
	/// <summary>
	/// Represents a collection of <see cref="ConditionalFormatWrapper">ConditionalFormatWrapper</see> objects.
	/// </summary>
	public class WorksheetConditionalFormats : XlsWorksheetConditionalFormats
	{
		#region Constructors

		internal
			WorksheetConditionalFormats(ExcelObjectFactory parent, object owner)
			: base(parent, owner)
		{ }

		#endregion
	}
}
