/*
 * Wraps a file path and a content buffer. The constructor validates the path, stores its absolute
 * form and then subscribes to the buffer's change event, so each change reloads the file's bytes
 * into the buffer. The buffer is exposed both directly and through IProvider2.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class FileDocument : IProvider2
{
	private string path = string.Empty;

	private PdfAnimatedContent buffer = new PdfAnimatedContent();

	public PdfAnimatedContent GetBuffer()
	{
		return buffer;
	}

	public void SetBuffer(PdfAnimatedContent value)
	{
		buffer = value;
	}

	public string GetPath()
	{
		return path;
	}

	/// <summary>
	/// Rejects null and empty input, then stores the path as resolved by Path.GetFullPath against
	/// the current directory.
	/// </summary>
	public void SetPath(string value)
	{
		int num = 3;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		if (value.Length == 0)
		{
			throw new ArithmeticException(PdfNamedAction.b("", num));
		}
		path = Path.GetFullPath(value);
	}

	public FileDocument(string filePath)
	{
		int num = 17;
		if (filePath == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		PathHelper.ResolveFilePath(filePath);
		SetPath(filePath);
		// Subscribing only after SetPath means LoadFile always has a stored path to open.
		buffer.AddChanging(new ChangeHandler(OnBufferChanged));
	}

	private void OnBufferChanged(object sender, PayloadEventArgs e)
	{
		LoadFile();
	}

	protected void LoadFile()
	{
		// The file is opened read-only and read whole. The buffer is reset before the bytes are
		// written.
		using (FileStream fileStream = new FileStream(GetPath(), FileMode.Open, FileAccess.Read))
		{
			byte[] array = PdfAnimatedContent.ReadAllBytes(fileStream);
			buffer.ResetContent();
			buffer.GetContentBuffer().Write(array, 0, array.Length);
			array = null;
		}
	}

	IEnabledState IProvider2.Content()
	{
		return buffer;
	}
}
