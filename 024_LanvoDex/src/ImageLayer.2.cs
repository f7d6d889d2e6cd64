/*
 * Holds an image format and an opacity byte for a render layer. Both are set only by the
 * constructors and are read-only afterwards, and opacity defaults to zero.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ImageLayer : LayerBase
	{
		private ImageFormat format;

		private byte opacity;

		public ImageLayer()
		{
		}

		public ImageLayer(ImageFormat A_0)
		{
			format = A_0;
		}

		public ImageLayer(ImageFormat A_0, byte A_1)
			: this(A_0)
		{
			opacity = A_1;
		}

		public ImageFormat Format
		{
			get
			{
				return format;
			}
		}

		public byte Opacity
		{
			get
			{
				return opacity;
			}
		}
	}
