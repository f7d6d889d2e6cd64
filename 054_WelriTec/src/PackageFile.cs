/*
 * Loads a stream's entries into an in-memory collection of named parts and writes them back out.
 * Reading walks a PartReader, prefixes each entry name with "WordDocument", copies the entry bytes
 * into the new part's stream and rewinds it. Saving first writes a "WordDocument" entry holding
 * the ASCII bytes of the given name, then every part under its name with leading slashes removed.
 */
using System.IO;

internal class PackageFile
{
	private readonly PartCollection parts = new PartCollection();

	/// <summary>
	/// Initializes an empty instance.
	/// </summary>
	public PackageFile() { }

	/// <summary>
	/// Initializes a new instance from the file at the given path.
	/// </summary>
	/// <param name="inputFilePath"></param>
	public PackageFile(string inputFilePath)
	{
		parts = new PartCollection();
		using (Stream stream = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read))
		{
			Read(stream);
		}
	}

	/// <summary>
	/// Initializes a new instance from a stream.
	/// </summary>
	/// <param name="inputStream"></param>
	public PackageFile(Stream inputStream)
	{
		Read(inputStream);
	}

	private void Read(Stream inputStream)
	{
		PartReader chartCompoundFile = new PartReader(inputStream);
		PackagePart nextStream;

		while (true)
		{
			if (!chartCompoundFile.MoveNext())
			{
				break;
			}

			nextStream = new PackagePart(ToPartUri(chartCompoundFile.GetEntryName()));
			parts.AddPart(nextStream);

			chartCompoundFile.CopyEntryTo(nextStream.GetStream());
			// Rewinding leaves each part readable from its start by callers.
			nextStream.GetStream().Position = 0;
		}
	}

	public PartCollection GetParts()
	{
		return parts;
	}

	public PackagePart FindPart(string name)
	{
		return parts.FindByName(name);
	}

	public void Save(Stream outputStream, string tpFileName)
	{
		PartWriter nextWriter = new PartWriter(outputStream);
		nextWriter.WriteEntry("WordDocument", System.Text.Encoding.ASCII.GetBytes(tpFileName));

		try
		{
			foreach (PackagePart nextStream in parts)
			{
				// Rewound again because callers may have moved the stream's position since
				// loading.
				nextStream.GetStream().Position = 0;
				nextWriter.WriteEntry(TrimLeadingSlash(nextStream.GetName()), nextStream.GetStream());
			}
		}
		finally
		{
			nextWriter.Close();
		}
	}

	private static string TrimLeadingSlash(string name)
	{
		return name.TrimStart(new[] { '/' });
	}

	internal static string ToPartUri(string name)
	{
		// No separator is added, so entry "/a" becomes "WordDocument/a".
		return "WordDocument" + name;
	}
}
