/*
 * Bundles the settings for opening or saving a file (format, file name, password, text encoding,
 * owning message handler, compression, metadata, keep-open and modified flags) behind paired
 * get/set methods marked SpecialName. Clone goes through the copy constructor, so a copy carries
 * every setting except the modified flag.
 */
using System.Runtime.CompilerServices;
using System.Text;
using WelriTec;

internal class FileOptions
{
	private string fileName;

	private string password;

	private Encoding textEncoding;

	private IMessageHandler owner;

	private bool isCompressed;

	private sprチ metaInfo;

	private bool isModified;

	/// <summary>
	/// Auto until a constructor or Format(value) replaces it; IsTextFormat reads it.
	/// </summary>
	private FileFormat format = FileFormat.Auto;

	/// <summary>
	/// Starts as true; only KeepOpen(false) or copying from a source that has it false changes it.
	/// </summary>
	private bool keepOpen = true;

	public FileOptions()
	{
	}

	public FileOptions(string fileName)
	{
		this.fileName = fileName;
	}

	public FileOptions(FileFormat format, string fileName, string password)
	{
		this.format = format;
		this.fileName = fileName;
		this.password = password;
	}

	/// <summary>
	/// Copies each setting through its getter but leaves isModified out, so the copy starts as
	/// unmodified (false). Reference values such as the encoding, owner and metadata are shared
	/// with the source rather than duplicated.
	/// </summary>
	internal FileOptions(FileOptions source)
	{
		this.format = source.Format();
		this.fileName = source.FileName();
		this.password = source.Password();
		this.textEncoding = source.TextEncoding();
		this.owner = source.Owner();
		this.isCompressed = source.IsCompressed();
		this.keepOpen = source.KeepOpen();
		this.metaInfo = source.MetaInfo();
	}

	/// <summary>
	/// Virtual so a derived options type can return its own kind of copy; this version delegates to
	/// the copy constructor.
	/// </summary>
	internal virtual FileOptions Clone()
	{
		return new FileOptions(this);
	}

	[SpecialName]
	public FileFormat Format()
	{
		return this.format;
	}

	[SpecialName]
	public void Format(FileFormat value)
	{
		this.format = value;
	}

	[SpecialName]
	public string FileName()
	{
		return this.fileName;
	}

	[SpecialName]
	public void FileName(string value)
	{
		this.fileName = value;
	}

	[SpecialName]
	public string Password()
	{
		return this.password;
	}

	[SpecialName]
	public void Password(string value)
	{
		this.password = value;
	}

	[SpecialName]
	public Encoding TextEncoding()
	{
		return this.textEncoding;
	}

	[SpecialName]
	public void TextEncoding(Encoding value)
	{
		this.textEncoding = value;
	}

	[SpecialName]
	internal IMessageHandler Owner()
	{
		return this.owner;
	}

	[SpecialName]
	internal void Owner(IMessageHandler value)
	{
		this.owner = value;
	}

	[SpecialName]
	public bool IsCompressed()
	{
		return this.isCompressed;
	}

	[SpecialName]
	public void IsCompressed(bool value)
	{
		this.isCompressed = value;
	}

	[SpecialName]
	public bool KeepOpen()
	{
		return this.keepOpen;
	}

	[SpecialName]
	public void KeepOpen(bool value)
	{
		this.keepOpen = value;
	}

	[SpecialName]
	internal sprチ MetaInfo()
	{
		return this.metaInfo;
	}

	[SpecialName]
	internal void MetaInfo(sprチ value)
	{
		this.metaInfo = value;
	}

	/// <summary>
	/// True only for FileFormat.Txt; Auto and every other format give false.
	/// </summary>
	[SpecialName]
	internal bool IsTextFormat()
	{
		return this.Format() == FileFormat.Txt;
	}

	[SpecialName]
	public bool IsModified()
	{
		return this.isModified;
	}

	[SpecialName]
	public void IsModified(bool value)
	{
		this.isModified = value;
	}
}
