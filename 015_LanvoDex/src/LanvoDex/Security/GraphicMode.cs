/*
 * Selects which signature parts are drawn: details, image, name, or pairs.
 */
namespace LanvoDex.Security
{
	public enum GraphicMode
	{
		SignDetail,
		SignImageOnly,
		SignNameOnly,
		SignNameAndSignDetail,
		SignImageAndSignDetail
	}
}
