/*
 * Holds a collection of named entries read from a package stream and writes them back out. Load
 * loops while reader.fss() returns true. Each pass names a new entry by prefixing fsq()'s result
 * with "word/", adds it, lets fsr fill the entry's dig() stream, and then rewinds that stream.
 * Save writes a first entry keyed by a fixed GUID string with the ASCII bytes of value. It then
 * writes each part without its leading slashes and ends with a parameterless fsn call.
 */
using System;
using System.IO;

internal class EmbeddedPackage
{
	private readonly NamedEntryCollection parts = new NamedEntryCollection();

	public NamedEntryCollection Parts
	{
		get
		{
			return this.parts;
		}
	}

	public EmbeddedPackage()
	{
	}

	public EmbeddedPackage(string path)
	{
		this.parts = new NamedEntryCollection();
		// The file is opened read-only and disposed once Load returns.
		using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			this.Load(stream);
		}
	}

	public EmbeddedPackage(Stream stream)
	{
		this.Load(stream);
	}

	private void Load(Stream stream)
	{
		PackageReader reader = new PackageReader(stream);
		while (reader.fss())
		{
			FieldEntry entry = new FieldEntry(EmbeddedPackage.ToPartName(reader.fsq()));
			this.parts.Add(entry);
			reader.fsr(entry.dig());
			// Rewinding lets later readers of the entry start at its first byte.
			entry.dig().Position = (long)0;
		}
	}

	internal static string ToPartName(string name)
	{
		return "word/" + name;
	}

	public FieldEntry GetPart(string name)
	{
		return this.parts.qto(name);
	}

	public void Save(Stream stream, string value)
	{
		PackageRoot root = new PackageRoot(stream);
		root.fsn("11B29FFA-3150-11D1-B1ED-00A024C9042A", System.Text.Encoding.ASCII.GetBytes(value));
		foreach (FieldEntry entry in this.parts)
		{
			// The stream is rewound again because earlier reads may have moved its position.
			entry.dig().Position = (long)0;
			root.fsn(EmbeddedPackage.TrimLeadingSlash(entry.dif()), entry.dig());
		}
		root.fsn();
	}

	private static string TrimLeadingSlash(string name)
	{
		return name.TrimStart(new char[]
		{
			'/'
		});
	}
}
