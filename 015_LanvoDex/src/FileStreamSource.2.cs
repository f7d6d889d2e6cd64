/*
 * Exposes a file on disk by its path as a ContentPart that can be opened, sized and checked for
 * existence.
 */
using System.IO;

internal class FileStreamSource : ContentPart
{
	private readonly string filePath;
	public FileStreamSource(string filePath)
	{
		this.filePath = filePath;
	}
	
	public string FilePath()
	{
		return filePath;
	}
	
	public override Stream Open()
	{
		return System.IO.File.OpenRead(FilePath());
	}
	
	/// <summary>
	/// A missing file or null path reports length 0 instead of throwing.
	/// </summary>
	public override int GetLength()
	{
		if (!Exists())
		{
			return 0;
		}
		System.IO.FileInfo fileInfo = new System.IO.FileInfo(FilePath());
		return (int) fileInfo.Length;
	}
	
	public override bool Exists()
	{
		if (FilePath() == null)
		{
			return false;
		}
		return System.IO.File.Exists(FilePath());
	}
}
