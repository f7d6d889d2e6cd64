/*
 * Form data exchange formats: XML is 0, FDF 1, XFDF 2.
 */
namespace LanvoDex.Widget
{
	public enum DataFormat
	{
		Xml,
		Fdf,
		XFdf
	}
}
