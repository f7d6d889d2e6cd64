// Written from its callers: ShapeWriter.3 (the picture's pixel size the crop fractions are taken of),
// Interfaces.2 IImageSource.Size, ShapeProperties2.2 CropSize and WelriTec.3 IPictureData.ImageInfo. No folder holds it
// (LanvoDex's ImageSize is internal and has other members). Only the members the built callers use.
namespace WelriTec.Fields.Shape
{
	internal struct ImageSize
	{
		private readonly int width;

		private readonly int height;

		internal ImageSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// A picture has a size when both sides are above zero.
		/// </summary>
		internal bool IsValid
		{
			get { return this.width > 0 && this.height > 0; }
		}

		internal double WidthPixels
		{
			get { return this.width; }
		}

		internal double HeightPixels
		{
			get { return this.height; }
		}
	}
}
