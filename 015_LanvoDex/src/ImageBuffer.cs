/*
 * Wraps a sprᜑ image together with a canvas that is created on first read. Drawing collects on
 * Canvas until Flush passes it to the image's ᜁ method and drops it. ApplyBackground flushes,
 * renders the background into a new image of the same size and swaps that image in.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class ImageBuffer : IDisposable
{
	public ImageBuffer(wm source)
		: this(new sprᜑ(source))
	{
		ownsImage = true;
	}

	public ImageBuffer(byte[] data)
		: this(new sprᜑ(data))
	{
		ownsImage = true;
	}

	/// <summary>
	/// An image passed in here is not marked as owned, so ReleaseImage leaves it undisposed.
	/// </summary>
	public ImageBuffer(sprᜑ source)
	{
		int messageId = 15;
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", messageId));
		}

		image = source;
	}

	public sprᣍ Canvas
	{
		get
		{
			if (canvas == null)
			{
				canvas = new sprᣍ();
			}

			return canvas;
		}
		set
		{
			canvas = value;
		}
	}

	public void Dispose()
	{
		ReleaseImage();
		GC.SuppressFinalize(this);
	}

	public void Flush()
	{
		int messageId = 9;
		// image is null only after ReleaseImage has disposed an owned image.
		if (image == null)
		{
			throw new ObjectDisposedException(PdfNamedAction.b("", messageId));
		}

		if (canvas == null)
		{
			return;
		}

		image.ᜁ(canvas);
		canvas = null;
	}

	public void ApplyBackground(aqc background)
	{
		int messageId = 0;
		if (aqc.ᜁ(background, null))
		{
			throw new ArgumentNullException(PdfNamedAction.b("", messageId));
		}

		// Pending canvas drawing is flushed first so that it is not lost.
		Flush();
		Rectangle bounds = new Rectangle(0, 0, image.ᜃ(), image.ᜍ());
		sprᜑ target = new sprᜑ(bounds.Width, bounds.Height);
		using (atv context = new atv(target))
		{
			context.ᜀ(background, 0f, 0f, bounds.Width, bounds.Height);
		}

		image.ᜀ(bounds, target, bounds);
		image.Dispose();
		image = target;
		// target was created here, so the new image counts as owned even if the previous one did
		// not.
		ownsImage = true;
	}

	public byte[] ToPngBytes()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			image.ᜀ(stream, FileFormat.Png);
			return NameComparer.ᜀ(stream);
		}
	}

	/// <summary>
	/// Does nothing for an image that is not owned, and that image stays usable afterwards.
	/// </summary>
	public void ReleaseImage()
	{
		if (image == null)
		{
			return;
		}

		if (!ownsImage)
		{
			return;
		}

		image.Dispose();
		image = null;
	}

	private sprᜑ image;
	private sprᣍ canvas;
	private bool ownsImage;
}
