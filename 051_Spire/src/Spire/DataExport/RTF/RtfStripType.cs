/*
 * Three strip choices for RTF export: none, per column or per row.
 */
namespace Spire.DataExport.RTF
{
	public enum RtfStripType
	{
		None,
		Col,
		Row
	}
}
