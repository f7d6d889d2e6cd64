/*
 * Keeps a collection of named parts, each holding a stream; Load fills it from a file or stream
 * and Save writes it out. Load keeps asking the reader for entries until it reports none left,
 * names each part through ToPartName, copies the entry into the part's stream and rewinds it.
 */
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec;

internal class ZipPackage
{
	private readonly qc parts = new qc();

	public ZipPackage()
	{
	}

	public ZipPackage(string A_0)
	{
		parts = new qc();
		// The file is opened read-only and closed after loading; a missing file throws.
		using (FileStream a = new FileStream(A_0, FileMode.Open, FileAccess.Read))
		{
			this.Load(a);
		}
	}

	public ZipPackage(Stream A_0)
	{
		this.Load(A_0);
	}

	private void Load(Stream A_0)
	{
		ek reader = new ek(A_0);
		while (reader.ᜂ())
		{
			sprἐ part = new sprἐ(ToPartName(reader.ᜁ()));
			parts.ᜀ(part);
			reader.ᜀ(part.ᜂ());
			part.ᜂ().Position = 0L;
		}
	}

	public qc Parts
	{
		get
		{
			return parts;
		}
	}

	public sprἐ GetPart(string A_0)
	{
		return parts.ᜀ(A_0);
	}

	public void Save(Stream A_0, string A_1)
	{
		ej writer = new ej(A_0);
		// A_1 is written first as ASCII bytes, so any non-ASCII character becomes '?'.
		writer.ᜀ(BookmarkStart.b("", 2), System.Text.Encoding.ASCII.GetBytes(A_1));
		foreach (sprἐ part in parts)
		{
			// Rewound before writing because earlier reads may have moved the stream position.
			part.ᜂ().Position = 0L;
			writer.ᜀ(TrimLeadingSlash(part.ᜁ()), part.ᜂ());
		}
		writer.ᜀ();
	}

	private static string TrimLeadingSlash(string A_0)
	{
		// TrimStart removes every leading slash, so "//a/b" becomes "a/b".
		return A_0.TrimStart('/');
	}

	internal static string ToPartName(string A_0)
	{
		return BookmarkStart.b("", 11) + A_0;
	}
}
