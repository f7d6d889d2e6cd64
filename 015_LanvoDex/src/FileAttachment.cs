/// <summary>
/// Holds one attached file: its bytes, a name taken from the path, the full path, a description,
/// and a PdfStream that carries them as PDF content. The constructor registers a changing handler
/// on that stream. When the stream signals a change, LoadFromFile fills the stream with the file
/// bytes. Those bytes come from the in-memory data, or are read from the full path when none were
/// given. The stream is exposed to callers only through IProvider2.Content.
/// </summary>
internal class FileAttachment : IProvider2
{
	private byte[] data;
	private string fileName = string.Empty;
	private string fullPath = string.Empty;
	private string description = string.Empty;
	private DocumentMetadata metadata = new DocumentMetadata();
	private PdfStream stream = new PdfStream();
	public FileAttachment(string fileName)
	{
		if (fileName == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ꨠ갢쨤쨦质\ue62a晬爮惰坲昴蜶榸榺緼绾\ue62c\ue62e腰䘲\ue634\ue636\ue638駺꨼갾쨀쨂贄\ue646晈爊惌坎昐蜒榔榖線绚\ue650\ue652腖䘘\ue65a\ue65c\ue65e駠ꨢ갤쨦쨨贪\ue66c普爰惲坴昶蜸榺榼綾缀\ue66e\ue670腲䘴\ue676\ue678\ue67a駼꨾가쨂贆\ue682晊爌惎", 10));
		}
		RegisterHandlers();
		SetFilePath(fileName);
		SetFullPath(fileName);
	}
	/// <summary>
	/// Chaining to this(fileName) means the file name is checked and set before the data argument
	/// is checked.
	/// </summary>
	public FileAttachment(string fileName, byte[] data) : this(fileName)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ꨠ갢쨤쨦质\ue62a晬爮惰坲昴蜶榸榺緼绾\ue62c\ue62e腰䘲\ue634\ue636\ue638駺꨼갾쨀쨂贄\ue646晈爊惌坎昐蜒榔榖線绚\ue650\ue652腖䘘\ue65a\ue65c\ue65e駠ꨢ갤쨦쨨贪\ue66c普爰惲坴昶蜸榺榼綾缀\ue66e\ue670腲䘴\ue676\ue678\ue67a駼꨾가쨂贆\ue682晊爌惎", 0));
		}
		SetData(data);
	}
	public FileAttachment(string fileName, System.IO.Stream input) : this(fileName)
	{
		if (input == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ꨠ갢쨤쨦质\ue62a晬爮惰坲昴蜶榸榺緼绾\ue62c\ue62e腰䘲\ue634\ue636\ue638駺꨼갾쨀쨂贄\ue646晈爊惌坎昐蜒榔榖線绚\ue650\ue652腖䘘\ue65a\ue65c\ue65e駠ꨢ갤쨦쨨贪\ue66c普爰惲坴昶蜸榺榼綾缀\ue66e\ue670腲䘴\ue676\ue678\ue67a駼꨾가쨂贆\ue682晊爌惎", 17));
		}
		// The stream length is cast to int for the copy loop, so the input must report a Length.
		int remaining = (int)input.Length;
		int offset = 0;
		int read = 0;
		data = new byte[input.Length];
		while (remaining > 0)
		{
			read = input.Read(data, offset, remaining);
			// If the input ends early, the loop stops and the rest of the array stays zero.
			if (read <= 0)
			{
				break;
			}
			offset += read;
			remaining -= read;
		}
	}

	public string GetFileName()
	{
		return fileName;
	}

	public void SetFilePath(string value)
	{
		// Compares against the raw argument, not the extracted name, so a path whose last part
		// equals fileName is still re-split.
		if (fileName != value)
		{
			fileName = ExtractFileName(value);
		}
	}

	internal string GetFullPath()
	{
		return fullPath;
	}

	internal void SetFullPath(string value)
	{
		if (fullPath != value)
		{
			fullPath = value;
		}
	}

	public byte[] GetData()
	{
		return data;
	}

	public void SetData(byte[] value)
	{
		data = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		if (description != value)
		{
			description = value;
			// The description reaches the stream dictionary only when it actually changes.
			stream.SetEscapedName(LanvoDex.Actions.PdfNamedAction.b("ꨠ갢쨤쨦质\ue62a晬爮惰坲昴蜶榸榺緼绾\ue62c\ue62e腰䘲\ue634\ue636\ue638駺꨼갾쨀쨂贄\ue646晈爊惌坎昐蜒榔榖線绚\ue650\ue652腖䘘\ue65a\ue65c\ue65e駠ꨢ갤쨦쨨贪\ue66c普爰惲坴昶蜸榺榼綾缀\ue66e\ue670腲䘴\ue676\ue678\ue67a駼꨾가쨂贆\ue682晊爌惎", 19), description, true);
		}
	}

	internal DocumentMetadata GetSizeInfo()
	{
		return metadata;
	}

	protected void RegisterHandlers()
	{
		stream.PutEntry(LanvoDex.Actions.PdfNamedAction.b("ꨠ갢쨤쨦质\ue62a晬爮惰坲昴蜶榸榺緼绾\ue62c\ue62e腰䘲\ue634\ue636\ue638駺꨼갾쨀쨂贄\ue646晈爊惌坎昐蜒榔榖線绚\ue650\ue652腖䘘\ue65a\ue65c\ue65e駠ꨢ갤쨦쨨贪\ue66c普爰惲坴昶蜸榺榼綾缀\ue66e\ue670腲䘴\ue676\ue678\ue67a駼꨾가쨂贆\ue682晊爌惎", 5), new PdfName(LanvoDex.Actions.PdfNamedAction.b("ꨠ갢쨤쨦质\ue62a晬爮惰坲昴蜶榸榺緼绾\ue62c\ue62e腰䘲\ue634\ue636\ue638駺꨼갾쨀쨂贄\ue646晈爊惌坎昐蜒榔榖線绚\ue650\ue652腖䘘\ue65a\ue65c\ue65e駠ꨢ갤쨦쨨贪\ue66c普爰惲坴昶蜸榺榼綾缀\ue66e\ue670腲䘴\ue676\ue678\ue67a駼꨾가쨂贆\ue682晊爌惎", 5)));
		// Passes the same metadata instance kept in the field, the one that LoadFromFile updates
		// later.
		stream.PutEntryOrRemove(LanvoDex.Actions.PdfNamedAction.b("ꨠ갢쨤쨦质\ue62a晬爮惰坲昴蜶榸榺緼绾\ue62c\ue62e腰䘲\ue634\ue636\ue638駺꨼갾쨀쨂贄\ue646晈爊惌坎昐蜒榔榖線绚\ue650\ue652腖䘘\ue65a\ue65c\ue65e駠ꨢ갤쨦쨨贪\ue66c普爰惲坴昶蜸榺榼綾缀\ue66e\ue670腲䘴\ue676\ue678\ue67a駼꨾가쨂贆\ue682晊爌惎", 5), metadata);
		stream.AddChanging(new ChangeHandler(OnStreamChanging));
	}

	protected void LoadFromFile()
	{
		// Data given to a constructor takes priority. The file at fullPath is read only when no
		// bytes are held, and the read bytes are then kept for later loads.
		if (data == null)
		{
			using (System.IO.FileStream fileStream = new System.IO.FileStream(fullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				data = PdfStream.ReadStreamBytes(fileStream);
			}
		}
		// Clears the stream before writing, so reloading does not append the bytes a second time.
		stream.Reset();
		stream.Buffer().Write(data, 0, data.Length);
		// The length of the loaded bytes is written into the metadata on every load.
		metadata.ModificationDate(data.Length);
	}

	private void OnStreamChanging(object sender, PayloadEventArgs e)
	{
		LoadFromFile();
	}

	/// <summary>
	/// Splits on both separators, so "dir\\sub/a.pdf" gives "a.pdf". A path ending in a separator
	/// gives an empty name.
	/// </summary>
	private string ExtractFileName(string path)
	{
		char[] separators = new char[2]
		{
			'\\',
			'/'
		};
		string[] parts = path.Split(separators);
		return parts[parts.Length - 1];
	}

	IEnabledState IProvider2.Content()
	{
		return stream;
	}
}
