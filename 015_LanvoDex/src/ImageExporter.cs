/*
 * Wraps one image and tracks whether it owns it. The byte and brush constructors create their own
 * wrapper and own it, while the wrapper constructor leaves ownership with the caller. Effects
 * gather in a Metadata object created on first access, and ApplyMetadata applies them once.
 * DrawImage calls ApplyMetadata before flattening the image onto a solid color, and ToPngBytes
 * writes the current image as PNG.
 */
#region Using directives

using System;
using System.Drawing;
using System.IO;

using LanvoDex.General.Paper.Base;

#endregion

/// <summary>
/// Holds an image, applies pending effects to it and exports it.
/// </summary>
internal class ImageExporter : IDisposable
{
	#region Fields

	private ImageWrapper image;
	/// <summary>
	/// Null means no effects are pending; reading the Metadata property creates one.
	/// </summary>
	private ImageEffect metadata;
	private bool ownsImage;

	#endregion

	#region Constructors

	public ImageExporter(TextureBrush2 brush) : this(new ImageWrapper(brush))
	{
        this.ownsImage = true;
	}

    public ImageExporter(byte[] image) : this(new ImageWrapper(image))
    {
        this.ownsImage = true;
    }

	/// <exception cref="ArgumentNullException"><paramref name="image"/> equals <see langword="null"/>.</exception>
	public ImageExporter(ImageWrapper image)
	{
		if (image == null) 
        {
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}

		this.image = image;
	}
	#endregion

	#region Properties

	public ImageEffect Metadata
	{
		get
		{
			if(this.metadata == null)
			{
				this.metadata = new ImageEffect();
			}

			return this.metadata;
		}
		set
		{
            this.metadata = value;
		}
	}
	#endregion

	#region Methods

	#region Public

	public void Dispose()
	{
		this.ReleaseImage();
		GC.SuppressFinalize(this);
	}

	/// <exception cref="ObjectDisposedException">The image is already released.</exception>
	public void ApplyMetadata()
	{
		if (this.image == null)
		{
			throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}

		if (this.metadata != null)
		{
			this.image.ApplyTransform(this.metadata);
			// Cleared so that a second call does not apply the same effects again.
			this.metadata = null;
		}
	}

	public void DrawImage(ColorValue color)
	{
		if (color == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}

		this.ApplyMetadata();

		// A new image of the same size is filled with the color, and the current image is then
		// drawn over it. The new image is created here, so the exporter owns it from now on.
		Rectangle bounds = new Rectangle(0, 0, this.image.Width, this.image.Height);
		ImageWrapper target = new ImageWrapper(bounds.Width, bounds.Height);

		using (GraphicsScope graphics = new GraphicsScope(target))
		{
			graphics.FillRectangle(color, 0f, 0f, bounds.Width, bounds.Height);
		}

		this.image.DrawInto(bounds, target, bounds);
		this.image.Dispose();
		this.image = target;
        this.ownsImage = true;
	}

	public byte[] ToPngBytes()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			this.image.Save(stream, FileFormat.Png);
			return CommonHelpers.ReadStreamToBytes(stream);
		}
	}

	public void ReleaseImage()
	{
		// Only owned images are disposed, so an image passed in by the caller is left for the
		// caller to release.
		if (this.image != null && this.ownsImage)
		{
			this.image.Dispose();
			this.image = null;
		}
	}
	#endregion

	#endregion
}
