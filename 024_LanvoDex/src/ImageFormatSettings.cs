/*
 * Holds an image format and a one-byte quality, set only by the constructors and read through two
 * getters.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

	internal class ImageFormatSettings : LayerBase
	{
		private ImageFormat format;
		private byte quality;
		public ImageFormatSettings() {
		}
		
		/// <summary>
		/// Quality stays zero unless the two-argument overload is used.
		/// </summary>
		public ImageFormatSettings(ImageFormat A_0)
		{
		    this.format = A_0;
		}
		
		public ImageFormatSettings(ImageFormat A_0, byte A_1):this(A_0)
		{
		    this.quality = A_1;
		}
		
		public ImageFormat Format()
		{
			return this.format;
		}
		
		public byte Quality()
		{
			return this.quality;
		}
	}
