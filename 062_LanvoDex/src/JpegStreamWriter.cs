using System.IO;

internal class JpegStreamWriter : IJpegOutput
{
	private JpegImage _image;

	internal JpegStreamWriter(JpegImage image)
	{
		_image = image;
	}

	#region IJpegOutput interface implementation
	public Stream Stream
	{
		get
		{
			return null;
		}
	}

	Stream IJpegOutput.Stream
	{
		get
		{
			return this.Stream;
		}
	}

	public void WriteItem(ImageParameters imageParameters)
	{
		_image.Width = imageParameters.Width;                   // Width
		_image.Height = imageParameters.Height;                 // Height
		_image.BitsPerComponent = 8;                            // 8 bits per component
		_image.ComponentCount = (byte)imageParameters.Components;
		_image.ColorSpace = imageParameters.Colorspace;
	}

	public void Finish()
	{
		// Nothing to do here
	}

	public void WriteBytes(byte[] data)
	{
		// Add the data to the image as a new component
		ColorComponent component = new ColorComponent(data, _image.Width, _image.BitsPerComponent, _image.ComponentCount);
		_image.AddComponent(component);
	}

	public void Flush()
	{
		// Nothing to do here
	}
	#endregion
}
