/*
 * JPEG buffer control: StartPass takes a buffer mode; ProcessData takes a three-level byte array
 * and returns a bool.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic.Internal;

internal interface IJpegBufferController
{
	void StartPass(J_BUF_MODE mode);

	bool ProcessData(byte[][][] buffer);
}
