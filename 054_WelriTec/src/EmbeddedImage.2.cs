/*
 * Holds an image stream with its file name and, optionally, a description and Guid, and writes
 * that stream to a target stream. The write path is chosen by comparing the file name with strings
 * from BookmarkStart.b.
 */
using System;
using System.IO;
using WelriTec;

internal class EmbeddedImage : Document3
{
	private readonly string description;

	private readonly Guid identifier;

	private readonly Stream stream;

	private readonly string fileName;

	/// <summary>
	/// With this constructor, description stays null and identifier stays Guid.Empty.
	/// </summary>
	internal EmbeddedImage(Stream A_0, string A_1)
	{
		stream = A_0;
		fileName = A_1;
	}

	internal EmbeddedImage(Stream A_0, string A_1, string A_2, Guid A_3)
	{
		stream = A_0;
		fileName = A_1;
		description = A_2;
		identifier = A_3;
	}

	internal override string __n5feceb66ffc86f38d952786c(string A_0)
	{
		return fileName;
	}

	internal override string GetNormalizedLocation(string A_0)
	{
		return PathNormalizer.qne(fileName);
	}

	internal override void __n5feceb66ffc86f38d952786c(Stream A_0, string A_1)
	{
		// When the file name matches any of these strings, the stream is handed to
		// ImageWriter2.pit without being rewound.
		bool flag = fileName == BookmarkStart.b("", 17)
			|| fileName == BookmarkStart.b("", 17)
			|| fileName == BookmarkStart.b("", 17)
			|| fileName == BookmarkStart.b("", 17);
		if (flag)
		{
			ImageWriter2.pit(stream, A_0);
			return;
		}
		// Rewinding first means the stream is passed on from its start, even if it was read
		// earlier.
		stream.Position = 0L;
		StringHelper.nnn(stream, A_0);
	}

	internal string Description
	{
		get
		{
			return description;
		}
	}

	internal Guid Identifier
	{
		get
		{
			return identifier;
		}
	}

	internal Stream ImageStream
	{
		get
		{
			return stream;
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
