/*
 * Describes an input as a lowercased name and extension, a stream source and a length. Every
 * constructor chains to the four-argument one, which defaults the name to null and the length to
 * 0.
 */
using System;

internal class SourceFile
{
	private string name;

	private string extension;

	private StreamSource source;

	private long length;

	public SourceFile(StreamSource A_0)
		: this((string)null, (string)null, A_0, 0L)
	{
	}

	/// <summary>
	/// The single string here is the extension, not the name.
	/// </summary>
	public SourceFile(string A_0, StreamSource A_1)
		: this((string)null, A_0, A_1, 0L)
	{
	}

	public SourceFile(string A_0, StreamSource A_1, long A_2)
		: this((string)null, A_0, A_1, A_2)
	{
	}

	/// <summary>
	/// The extension loses its leading dot, and the length stays 0 rather than the file's size.
	/// </summary>
	public SourceFile(System.IO.FileInfo A_0)
		: this(A_0.Name, A_0.Extension.TrimStart('.'), new FileSource(A_0.FullName), 0L)
	{
	}

	public SourceFile(string A_0, string A_1, StreamSource A_2)
		: this(A_0, A_1, A_2, 0L)
	{
	}

	public SourceFile(string A_0, string A_1, StreamSource A_2, long A_3)
	{
		length = A_3;
		// A null name stays null; ToLower uses the current culture.
		name = ((A_0 != null) ? A_0.ToLower() : A_0);
		extension = ((A_1 != null) ? A_1.ToLower() : null);
		source = A_2;
	}

	public string FileName()
	{
		return name;
	}

	public string Extension()
	{
		return extension;
	}

	public StreamSource Source()
	{
		return source;
	}

	public long Length()
	{
		return length;
	}
}
