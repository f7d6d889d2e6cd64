/*
 * Holds a stream with its content type, and optionally a name and Guid, as an sprↂ part. The
 * string overrides ignore their path argument: ᜁ returns the content type unchanged, and ᜀ passes
 * it through ll.ᜀ. The stream overrides hand data and output to one of two routines, chosen by
 * content type.
 */
using System;
using System.IO;
using WelriTec.Collections;

internal class StreamPart : sprↂ
{
	private readonly string name;

	private readonly Guid id;

	private readonly Stream data;

	private readonly string contentType;

	/// <summary>
	/// This constructor leaves name null and id as Guid.Empty.
	/// </summary>
	internal StreamPart(Stream data, string contentType)
	{
		this.data = data;
		this.contentType = contentType;
	}

	internal StreamPart(Stream data, string contentType, string name, Guid id)
	{
		this.data = data;
		this.contentType = contentType;
		this.name = name;
		this.id = id;
	}

	internal override string ᜁ(string path)
	{
		return contentType;
	}

	internal override string ᜀ(string path)
	{
		return ll.ᜀ(contentType);
	}

	internal override void ᜀ(Stream output, string path)
	{
		int num = 7;
		// Four content types fetched through the same helper call select sprᶪ.ᜀ, which gets the
		// stream at its current position. Any other type is rewound to position 0 before
		// RunTextHelper.ᜀ receives it.
		bool flag = contentType == ColumnCollection.b("", num) || contentType == ColumnCollection.b("", num) || contentType == ColumnCollection.b("", num) || contentType == ColumnCollection.b("", num);
		if (flag)
		{
			sprᶪ.ᜀ(data, output);
			return;
		}
		data.Position = 0L;
		RunTextHelper.ᜀ(data, output);
	}

	internal string Name
	{
		get
		{
			return name;
		}
	}

	internal Guid Id
	{
		get
		{
			return id;
		}
	}

	internal Stream Data
	{
		get
		{
			return data;
		}
	}

	internal string ContentType
	{
		get
		{
			return contentType;
		}
	}
}
