/*
 * Unknown is 0 and the default; known versions rise from 1 to 3.
 */
namespace LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType
{
    internal enum EotVersion
	{
		Unknown		= 0,
		Version10	= 1,
		Version21	= 2,
		Version22	= 3
	}
}
