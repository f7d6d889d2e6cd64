/*
 * Opens the stored path for reading on each ᜀ call, while ᜁ returns a new provider with the same
 * path.
 */
using System.IO;

internal class FileStreamProvider : afo
{
	private string filePath;

	private FileStreamProvider()
	{
	}

	public FileStreamProvider(string path)
	{
		filePath = path;
	}

	public string FilePath
	{
		get
		{
			return filePath;
		}
		set
		{
			filePath = value;
		}
	}

	public override Stream ᜀ()
	{
		return File.OpenRead(filePath);
	}

	public override object ᜁ()
	{
		return new FileStreamProvider(filePath);
	}
}
