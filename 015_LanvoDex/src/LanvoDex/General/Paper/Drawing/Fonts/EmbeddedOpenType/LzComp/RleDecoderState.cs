/*
 * Initial is value 0, so a new state starts at Initial.
 */
namespace LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp
{
    internal enum RleDecoderState
	{
		Initial,
		Normal,
		SeenEscape,
		NeedBytes
	}
}
