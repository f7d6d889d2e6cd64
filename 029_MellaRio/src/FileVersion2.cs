/*
 * Stores a name plus major, minor and revision numbers and writes them to a stream as one string
 * followed by three 32-bit integers.
 */
using System.IO;

internal class FileVersion2
{
	private string name;

	private int major;

	private int minor;

	private int revision;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public int Major
	{
		get
		{
			return major;
		}
		set
		{
			major = value;
		}
	}

	public int Minor
	{
		get
		{
			return minor;
		}
		set
		{
			minor = value;
		}
	}

	public int Revision
	{
		get
		{
			return revision;
		}
		set
		{
			revision = value;
		}
	}

	/// <summary>
	/// Defaults are a fixed name and version 1.1.1, so a freshly constructed instance can be
	/// written without setting anything.
	/// </summary>
	public FileVersion2()
	{
		name = "0xf7794ac1";
		major = 1;
		minor = 1;
		revision = 1;
	}

	/// <summary>
	/// Fields are written in a fixed order (name, major, minor, revision), and a reader of this
	/// stream must consume them in the same order.
	/// </summary>
	public void Write(Stream stream)
	{
		BinaryIo.WriteString(stream, name);
		BinaryIo.WriteInt32(stream, major);
		BinaryIo.WriteInt32(stream, minor);
		BinaryIo.WriteInt32(stream, revision);
	}
}
