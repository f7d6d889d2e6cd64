/// <summary>
/// Supplies streams by opening the stored file path read-only on each OpenStream call. Clone
/// returns a new source with the same path.
/// </summary>
class FileStreamSource : StreamSourceBase
{
	string filePath;
	private FileStreamSource()
	{
	}
	public FileStreamSource(System.String path)
	{
		filePath=path;
	}
	public System.String FilePath()
	{
		return filePath;
	}
	public void SetFilePath(System.String path)
	{
		filePath=path;
	}
	public override System.IO.Stream OpenStream()
	{
		return System.IO.File.OpenRead(filePath);
	}
	public override object Clone()
	{
		return new FileStreamSource(filePath);
	}
}
