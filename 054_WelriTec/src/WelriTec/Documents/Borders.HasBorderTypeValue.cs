// Written from its callers (the RTF writer RtfExporter.CellFormat and the cell layouters FontResolver.DrawCellBorders,
// spr_.7, spr_.7.2: a row with table exceptions draws its own borders when they show a line or name a style): whether a
// border style is set on one of the outer borders itself (none and cleared included), not inherited.
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	public partial class Borders
	{
		/// <summary>
		/// True when one of the outer borders has its own border style value.
		/// </summary>
		internal bool HasBorderTypeValue
		{
			get
			{
				foreach (Border border in Outer)
				{
					if (border.HasKey(Border.BorderTypeKey))
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
