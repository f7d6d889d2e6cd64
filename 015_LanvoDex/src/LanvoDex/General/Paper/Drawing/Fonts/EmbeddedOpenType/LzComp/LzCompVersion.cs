/*
 * Version0 is 0, so a zeroed value reads as Version0.
 */
namespace LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp
{
    internal enum LzCompVersion
	{
		Version0    	= 0x00,

		Version1 		= 0x01
	}
}
