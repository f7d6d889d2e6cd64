/*
 * Holds an in-memory copy of a stream's bytes along with a label, file name, folder path and
 * title.
 */
using System;
using System.IO;

internal partial class StreamHolder : IDisposable
{
	protected Stream ContentStream;

	protected string BackingLabel;

	protected string BackingFileName;

	protected string BackingFolderPath;

	protected string BackingTitle;

	internal string FileName()
	{
		return BackingFileName;
	}

	internal void FileName(string value)
	{
		BackingFileName = value;
	}

	internal string FolderPath()
	{
		return BackingFolderPath;
	}

	internal void FolderPath(string value)
	{
		BackingFolderPath = value;
	}

	internal Stream BaseStream()
	{
		return ContentStream;
	}

	internal string Title()
	{
		return BackingTitle;
	}

	internal void Title(string value)
	{
		BackingTitle = value;
	}

	internal string Label()
	{
		return BackingLabel;
	}

	internal void Label(string value)
	{
		BackingLabel = value;
	}

	public StreamHolder(Stream stream)
	{
		// A null stream yields an empty MemoryStream.
		if (stream == null)
		{
			ContentStream = new MemoryStream();
			return;
		}
		byte[] array = new byte[stream.Length];
		// The source is rewound and read whole, so its position changes and later writes to it
		// don't reach this copy.
		stream.Position = 0L;
		stream.Read(array, 0, (int)stream.Length);
		ContentStream = new MemoryStream(array);
	}

	public void Dispose()
	{
		// Only the stream and label are cleared; the file name, folder and title stay.
		if (ContentStream != null)
		{
			ContentStream.Dispose();
			ContentStream = null;
		}
		BackingLabel = null;
	}

	internal StreamHolder Clone()
	{
		// Only the bytes and label are copied. After Dispose, ContentStream is null, so the clone
		// gets an empty stream.
		StreamHolder holder = new StreamHolder(ContentStream);
		holder.Label(BackingLabel);
		return holder;
	}
}
