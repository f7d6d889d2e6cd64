/*
 * Declares a grid style type with its own type converter, passing resolver and store unchanged to
 * GridStyleInfo.
 */
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	[TypeConverter(typeof(GridBaseStyleInfoConverter))]
	internal class GridBaseStyleInfo : GridStyleInfo
	{
		public GridBaseStyleInfo(StyleResolverBase resolver, GridStyleInfoStore store) : base(resolver, store)
		{
		}
	}
}
