/*
 * Pairs a path, checked by SupportUtils.ValidateNotEmpty, with an in-memory buffer, and writes
 * that buffer's whole content to a file on request.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Security;


internal class BookmarkRecord
{
	private readonly string path;
	private readonly MemoryStream buffer;

	public BookmarkRecord(string path) : this(path, new MemoryStream())
	{
	}

	/// <summary>
	/// The stream is stored by reference, so the caller and this record share it.
	/// </summary>
	public BookmarkRecord(string path, MemoryStream buffer)
	{
		SupportUtils.ValidateNotEmpty(path, WelriTec.BookmarkStart.b("", 16));
		this.path = path;
		this.buffer = buffer;
	}

	public void Save(string fileName)
	{
		using (Stream output = File.Create(fileName))
		{
			// Rewinds first so the copy covers the whole buffer, whatever earlier reads left the
			// position at.
			buffer.Position = 0L;
			SupportUtils.CopyStream(buffer, output);
			// Rewound again so later readers of Buffer start at the beginning.
			buffer.Position = 0L;
		}
	}

	public string Path
	{
		get { return path; }
	}

	public string Extension
	{
		// For a path such as "img/a.png" this gives ".png".
		get { return System.IO.Path.GetExtension(path); }
	}

	public MemoryStream Buffer
	{
		get { return buffer; }
	}
}
