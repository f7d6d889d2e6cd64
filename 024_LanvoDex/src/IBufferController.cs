using LanvoDex.General.Render.Decode.Jpeg.Classic.Internal;

/// <summary>
/// Sets the JPEG buffer mode and checks a three-level byte buffer array against it.
/// </summary>
internal interface IBufferController
{
	void SetMode(J_BUF_MODE mode);

	bool Validate(byte[][][] buffers);
}
