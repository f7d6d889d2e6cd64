/*
 * Read-only pairing of an ImageFormat and a byte, set only through the constructors. The
 * parameterless constructor leaves both at their default values.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ImageFormatInfo : sprᝲ
{
	private ImageFormat format;
	private byte lockFlag;
	#region Constructors
	public ImageFormatInfo()
	{
	}
	public ImageFormatInfo(ImageFormat A_0)
	{
		this.format = A_0;
	}
	public ImageFormatInfo(ImageFormat A_0, byte A_1) : this(A_0)
	{
		this.lockFlag = A_1;
	}
	#endregion
	#region Property
	public ImageFormat 格式
	{
		get
		{
			return this.format;
		}
	}
	public byte 锁定
	{
		get
		{
			return this.lockFlag;
		}
	}
	#endregion
}
