/*
 * Holds a file's path, title and content stream, and resolves named entries from a NameRegistry
 * built on the same path. Content starts as an empty MemoryStream, Save writes it to disk, and
 * ResolveEntry turns an entry's suffix into a path or decoded string.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class EmbeddedFile2
{
	private readonly String filePath;

	private readonly NameRegistry store;

	private Stream content;

	private String title;

	public EmbeddedFile2(String filePath, String title)
	{
		int key = 3;
		CommonUtils.ThrowIfNullOrEmpty(filePath, PdfNamedAction.DecryptString("", key));
		this.filePath = filePath;
		Title = title;
		content = new MemoryStream();
		store = new NameRegistry(filePath);
	}

	public String FilePath
	{
		get
		{
			return filePath;
		}
	}

	public String Extension
	{
		get
		{
			// For "a/b.txt" this yields "txt"; a path with no extension yields an empty string.
			return Path.GetExtension(filePath).TrimStart(new char[1] { '.' });
		}
	}

	public String Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public Stream Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	public NameRegistry Store
	{
		get
		{
			return store;
		}
	}

	public void Save(String path)
	{
		Stream stream = File.Create(path);
		try
		{
			content.Position = 0L;
			CommonUtils.CopyStream(content, stream);
			content.Position = 0L;
		}
		finally
		{
			stream.Close();
			// The content stream is closed even after a successful copy, so Content needs
			// replacing before it is read again.
			content.Close();
		}
	}

	public String ResolveEntry(String key)
	{
		int stringKey = 14;
		if (!CommonUtils.IsNotNullOrEmpty(key))
		{
			return "";
		}
		NameEntry entry = store.GetByKey(key);
		if (entry == null)
		{
			return "";
		}
		// A disabled entry's suffix is returned unchanged when it already starts with a scheme,
		// and is otherwise combined with filePath.
		if (!entry.IsEnabled)
		{
			if (UriHelper.StartsWithScheme(entry.Suffix))
			{
				return entry.Suffix;
			}
			return ResolveEntry(entry);
		}
		String text = entry.Suffix;
		if (!text.StartsWith(PdfNamedAction.DecryptString("xsG{?", stringKey)))
		{
			return text;
		}
		// Replace removes every occurrence of the prefix, not just the leading one, before
		// decoding.
		text = text.Replace(PdfNamedAction.DecryptString("xsG{?", stringKey), "");
		text = UriHelper.Decode(text);
		return text;
	}

	public String ResolveEntry(NameEntry entry)
	{
		int key = 5;
		if (entry.IsEnabled)
		{
			// Only disabled entries are accepted; the string overload calls this only after
			// finding IsEnabled false.
			throw new InvalidOperationException(PdfNamedAction.DecryptString("\b␂␍⑷⤳⤘⌭❫➺㔺㨖㩣㕠㙆㤽䨦㵸◘␡★⓮㔬RⱶⰰWⲪⳡ≿ⰰ◓␂⤦㱪", key));
		}
		return DataExporterBase.CombinePaths(filePath, entry.Suffix);
	}

	public MemoryStream GetContentCopy()
	{
		return CommonUtils.ToMemoryStream(content);
	}
}
