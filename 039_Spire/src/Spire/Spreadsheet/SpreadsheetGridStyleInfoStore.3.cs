/*
 * Grid style store for spreadsheet cells, with its own StaticData paired with
 * SpreadsheetGridStyleInfo. Unlike the other stores here, that registry is created with false, and
 * no properties are registered in the static constructor.
 */
using Spire.Spreadsheet.Grid;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet
{
	[Tag("sd")]
	internal class SpreadsheetGridStyleInfoStore : GridStyleInfoStore
	{
		private static StaticData staticData;

		public SpreadsheetGridStyleInfoStore()
		{
			// When the registry has no entries, a SpreadsheetGridStyleInfo is built and thrown
			// away; the call is there only for what that constructor does.
			if (SpreadsheetGridStyleInfoStore.staticData.IsEmpty)
			{
				new SpreadsheetGridStyleInfo();
			}
		}

		/// <summary>
		/// Lets other internal code read the same registry that StaticDataStore returns.
		/// </summary>
		internal static StaticData StaticData
		{
			get
			{
				return SpreadsheetGridStyleInfoStore.staticData;
			}
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return SpreadsheetGridStyleInfoStore.staticData;
			}
		}

		public override object Clone()
		{
			StyleInfoStoreBase styleInfoStore = new SpreadsheetGridStyleInfoStore();
			base.CopyPropertiesInto(styleInfoStore);
			return styleInfoStore;
		}

		static SpreadsheetGridStyleInfoStore()
		{
			staticData = new StaticData(typeof(SpreadsheetGridStyleInfoStore), typeof(SpreadsheetGridStyleInfo), false);
		}
	}
}
