/*
 * Predefined XMP structure types: dimensions, font, colorant, thumbnail and job.
 */
namespace LanvoDex.Xmp
{
	public enum XmpStructureType
	{
		Dimensions,
		Font,
		Colorant,
		Thumbnail,
		Job
	}
}
