/*
 * Wraps a caller-supplied stream as a content part known by a file name, with an optional title
 * and Guid. Writing copies the whole stream to the output, except when the file name matches one
 * of the checked names, where PropertyApplier.pjt takes over. The path arguments are ignored, so
 * results depend only on the stored name.
 */
using System;
using System.IO;

internal class StreamDocumentPart : ContentPartBase
{
	private readonly string title;

	private readonly Guid identifier;

	private readonly Stream contentStream;

	private readonly string fileName;

	/// <summary>
	/// With this constructor, title stays null and identifier stays Guid.Empty.
	/// </summary>
	internal StreamDocumentPart(Stream stream, string name)
	{
		contentStream = stream;
		fileName = name;
	}

	internal StreamDocumentPart(Stream stream, string name, string partTitle, Guid partIdentifier)
	{
		contentStream = stream;
		fileName = name;
		title = partTitle;
		identifier = partIdentifier;
	}

	internal override string __n5feceb66ffc86f38d952786c(string path)
	{
		return fileName;
	}

	/// <summary>
	/// The key comes from the stored file name through KeyResolver, not from the path.
	/// </summary>
	internal override string ResolveEncodedPath(string path)
	{
		return KeyResolver.ResolveKey(fileName);
	}

	internal override void __n5feceb66ffc86f38d952786c(Stream output, string path)
	{
		bool isPropertyPart = fileName == WelriTec.BookmarkStart.b("", 2)
			|| fileName == WelriTec.BookmarkStart.b("", 2)
			|| fileName == WelriTec.BookmarkStart.b("", 2)
			|| fileName == WelriTec.BookmarkStart.b("", 2);
		if (isPropertyPart)
		{
			// This branch skips the rewind, so pjt gets the stream at its current position.
			PropertyApplier.pjt(contentStream, output);
			return;
		}
		// Rewinding lets repeated writes emit the full content, and it requires a seekable stream.
		contentStream.Position = 0L;
		SupportUtils.CopyStream(contentStream, output);
	}

	internal string Title
	{
		get
		{
			return title;
		}
	}

	internal Guid Identifier
	{
		get
		{
			return identifier;
		}
	}

	internal Stream ContentStream
	{
		get
		{
			return contentStream;
		}
	}

	internal string FileName
	{
		get
		{
			return fileName;
		}
	}
}
