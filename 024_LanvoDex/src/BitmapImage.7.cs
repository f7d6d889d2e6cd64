using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class BitmapImage : spr13691, spr11388 {
	/// <summary>
	/// Initializes a new instance of the <see cref="BitmapImage"/> class.
	/// </summary>
	public BitmapImage(ImageElement image) {
		if (image == null)
			throw new ArgumentNullException("color space");
		this.source = image;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BitmapImage"/> class.
	/// </summary>
	/// <param name="image">The stream holding the image.</param>
	public BitmapImage(Stream image) {
		if (image == null)
			throw new ArgumentNullException("image");

		Bitmap bmp = LoadBitmap(image);
		byte[] data;
		using (MemoryStream ms = new MemoryStream())
		{
			bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
			data = ms.ToArray();
		}
		
		ImageElement pbo = new ImageElement(new PointF(0f,0f), 
						new SizeF(bmp.Width, bmp.Height),data);
		this.source = pbo;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BitmapImage"/> class.
	/// </summary>
	/// <param name="image">The bitmap that defines the image.</param>
	public BitmapImage(Bitmap image): this(image, null, false)	{ }

	/// <summary>
	/// Initializes a new instance of the <see cref="BitmapImage"/> class.
	/// </summary>
	/// <param name="image">The bitmap that defines the image.</param>
	/// <param name="colorSpace">The color space if it must not be determined by the given image.</param>
	/// <param name="first">If set to <c>true</c> the image is encoded as PNG.</param>
	public BitmapImage(Bitmap image, IColorSpace colorSpace, bool first) : base(image, colorSpace, first)
	{
		byte[] data;
		if (first || (image.Flags & (int)ImageFlags.HasAlpha) > 0)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				data = ms.ToArray();
			}
		}
		else
		{
			using (MemoryStream ms = new MemoryStream())
			{
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
				data = ms.ToArray();
			}
		}
		ImageElement pbo = new ImageElement(new PointF(0f,0f), 
						new SizeF(__n2c624232cdd221771294dfbb(), __n7902699be42c8a8e46fbbb45()),data);
		source = pbo;
	}

	/// <summary>
	/// Creates a bitmap from the given stream.
	/// </summary>
	public static Bitmap LoadBitmap(Stream stream)
	{
		return new Bitmap(stream);
	}

	/// <summary>
	/// Gets the image element used to draw the image.
	/// </summary>
	public override object GetImageSource() {
		return this.source;
	}
	object source;
}
