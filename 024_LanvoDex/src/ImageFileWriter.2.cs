using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Base;

/// <summary>
/// Manages a resource such as an image file. 
/// The image data is stored in a specified folder 
/// and a path is returned to the resource. 
/// </summary>
internal class ImageFileWriter
{
	private readonly string folderPath;
	private readonly string directoryName;
	private int fileCounter = 1;

	/// <summary>
	/// Initializes a new instance of the ImageFileWriter class.
	/// </summary>
	/// <param name="resourceFolderPath">
	/// Where to store resource files.
	/// </param>
	public ImageFileWriter(string resourceFolderPath)
	{
		this.folderPath = resourceFolderPath;
		this.directoryName = CssFormatter.adxm(resourceFolderPath);
	}

	private string CreateFileName(ResourceFormat resourceType)
	{
		return string.Concat("_", (this.fileCounter++).ToString());
	}

	/// <summary>
	/// Saves the specified resource data to a new file and returns the
	/// URL path where the resource file can be accessed. 
	/// </summary>
	/// <param name="resource">The resource.</param>
	/// <param name="resourceType">Indicates the type of the resource.</param>
	/// <param name="url">The URL path of the saved file.</param>
	public void SaveImage(byte[] resource, ResourceFormat resourceType, out string url)
	{
		string name = CreateFileName(resourceType);
		switch (resourceType)
		{
			case ResourceFormat.Svg:
				name += ".svg"; break;
			case ResourceFormat.Image:
				BitWriter2 img = new BitWriter2(resource);
				switch (img.algf())
				{
					case FileFormat.Tiff:
						name += ".tif"; break;
					case FileFormat.Jpeg:
						name += ".jpg"; break;
					case FileFormat.Bmp:
						name += ".bmp"; break;
					case FileFormat.Gif:
						name += ".gif"; break;
					case FileFormat.Png:
						name += ".png"; break;
				}
				break;
		}
		using (FileStream fs = new FileStream(Path.Combine(this.folderPath, name), FileMode.Create))
		{
			fs.Write(resource, 0, resource.Length);
		}
		url = this.directoryName + "/" + name;
	}

	#region Enums

	/// <summary>
	/// The format that the resource data is stored in.
	/// </summary>
	public enum ResourceFormat
	{
		/// <summary>Image files such as jpeg.</summary>
		Image,
		/// <summary>W3.org SVG XML.</summary>
		Svg,
	}

	#endregion
}
