/*
 * Wraps a stream and its stored URL, plus an optional content type and GUID, as a SerializerBase
 * entry. The overrides ignore their url argument and always work from the stored URL.
 */
using System;
using System.IO;
using Spire.CompoundFile.Doc;

internal class EmbeddedFileEntry : SerializerBase
{
	private readonly String _contentType;
	private readonly Guid _guid;
	private readonly Stream _stream;
	private readonly String _url;

	/// <summary>
	/// Leaves _contentType null and _guid as Guid.Empty.
	/// </summary>
	internal EmbeddedFileEntry(Stream stream, String url)
	{
		_stream = stream;
		_url = url;
	}

	internal EmbeddedFileEntry(Stream stream, String url, String contentType, Guid guid)
	{
		_stream = stream;
		_url = url;
		_contentType = contentType;
		_guid = guid;
	}

	internal override string GetContentType(string url)
	{
		return _url;
	}

	internal override string Decode(string url)
	{
		return NameResolver.ResolveName(_url);
	}

	/// <summary>
	/// The stored URL is compared with four fixed strings to choose the copy routine.
	/// </summary>
	internal override void GetContent(Stream streamToCopyTo, string url)
	{
		if (_url == ClipboardData.b("", 11)
			|| _url == ClipboardData.b("", 11)
			|| _url == ClipboardData.b("", 11)
			|| _url == ClipboardData.b("", 11))
			StreamCopier.Copy(_stream, streamToCopyTo);
		else
		{
			// The stream is rewound to position 0 only on this path, before it is copied.
			_stream.Position = 0;
			TextHelper.CopyOneToOne( _stream, streamToCopyTo);
		}
	}

	internal string GetLabel2()
	{
		return _contentType;
	}

	internal Guid GetFileId()
	{
		return _guid;
	}

	internal Stream GetStream()
	{
		return _stream;
	}

	internal string GetFileNameValue()
	{
		return _url;
	}
}
