/*
 * Loads a zip package into memory and writes it back out. Construction copies every entry into its
 * own buffer, then parses one entry as XML into a table that maps source paths or extensions to
 * names. Each entry then gets its name from that table before Clean runs. This order matters
 * because the table needs the loaded buffers and the naming needs the table. WriteEntries streams
 * all entries into a new archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

/// <summary>
/// Reads and writes the entries of a zipped package.
/// </summary>
internal class ZipPackage : ArchiveBase2
{
	
	#region ..ctor
	/// <summary>
	/// Initializes a new instance of the <see cref="ZipPackage"/> class.
	/// </summary>
	public ZipPackage()
		:base() 
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ZipPackage"/> class.
	/// </summary>
	/// <param name="path">The path of the package to be loaded</param>
	public ZipPackage(string path)
		: base()
	{
		// The file is closed when construction ends, since Initialize has already copied each
		// entry into its own buffer.
		using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
            Initialize(stream);
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ZipPackage"/> class.
	/// </summary>
	/// <param name="stream">Source stream</param>
	public ZipPackage(Stream stream)
		: base()
	{
        Initialize(stream);
	}
	#endregion

	#region methods
	/// <summary>
	/// Writes the entries to the stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public override void WriteEntries(Stream stream)
	{
        ZipWriter streamWriter = new ZipWriter(stream);
        foreach (ZipArchiveBuilder entry in (IEnumerable)GetEntries())
        {
            // Buffers are rewound so each entry is written from its start, not from wherever an
            // earlier read left it.
            entry.Buffer().Position = 0L;
            // Leading '/' characters are trimmed from the source path to form the archive entry
            // name.
            streamWriter.AddEntry(RemoveLeadingSlash(entry.SourcePath()), entry.Buffer());
        }
        streamWriter.Save();
	}
			
	private void Initialize(Stream stream)
	{
		ReadEntries(stream);

		Hashtable crossTable = ReadXRefs();

		LoadReferences(crossTable);

		Clean();
	}

	private void ReadEntries(Stream stream)
	{
        ZipReader parser = new ZipReader(stream);
		while (parser.MoveNext())
		{
            // The entry is added to the list before its data is copied. An entry whose copy throws
            // ArchiveException therefore stays in the package with whatever data reached its
            // buffer.
            ZipArchiveBuilder entry = new ZipArchiveBuilder(AddLeadingSlash(parser.EntryName()), string.Empty);
            GetEntries().Add(entry);
			try
			{
				parser.CopyEntryTo(entry.Buffer());
				// Rewinding lets later readers, such as the XML tokenizer, start at the first
				// byte.
				entry.Buffer().Position = 0L;
			}
			catch (ArchiveException)
			{
			}
		}
	}

	private Hashtable ReadXRefs()
	{
		int i = 1;
		Hashtable crossTable = new Hashtable();
		ZipArchiveBuilder source = FindEntry(LanvoDex.Actions.PdfNamedAction.b("", i));
		XmlStreamReader tokenizer = new XmlStreamReader(source.Buffer());

		string tok;

		// Each matching element is dispatched on its local name to one of two readers; elements
		// with no local name or with any other name are skipped.
		while (tokenizer.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", i)))
		{
			if ((tok = tokenizer.LocalName()) == null)
			{
				tokenizer.SkipCurrent();
			}
			else if (tok == LanvoDex.Actions.PdfNamedAction.b("", i))
			{
				ReadClassicXRef(tokenizer, crossTable);
			}
			else if (tok == LanvoDex.Actions.PdfNamedAction.b("", i))
			{
				ReadCompressedXRef(tokenizer, crossTable);
			}
			else
			{
				tokenizer.SkipCurrent();
			}
		}

		return crossTable;
	}
	private static void ReadClassicXRef(XmlStreamReader tokenizer, Hashtable crossTable)
	{
		string s1 = null;
		string s2 = null;
		int i = 18;
		string tok;
		// Reads child elements to the end and keeps the last value seen for each of the two names.
		while (tokenizer.MoveToNextElement())
		{
			if ((tok = tokenizer.LocalName()) == null)
			{
				continue;
			}
			if (tok == LanvoDex.Actions.PdfNamedAction.b("", i))
			{
				s2 = tokenizer.Value();
			}
			else if (tok == LanvoDex.Actions.PdfNamedAction.b("", i))
			{
				s1 = tokenizer.Value();
			}
		}
		// A pair is stored only when both values have text, and a later pair with the same key
		// overwrites the earlier one.
		if (!GeneralUtils.HasText(s1))
		{
			return;
		}
		if (!GeneralUtils.HasText(s2))
		{
			return;
		}
		crossTable[(object)s2] = (object)s1;
	}
	private static void ReadCompressedXRef(XmlStreamReader tokenizer, Hashtable crossTable)
	{
		string s1 = null;
		string s2 = null;
		int i = 17;
		string tok;
		// Uses the same scan as the classic reader, but looks up the element names with a
		// different argument.
		while (tokenizer.MoveToNextElement())
		{
			if ((tok = tokenizer.LocalName()) == null)
			{
				continue;
			}
			if (tok == LanvoDex.Actions.PdfNamedAction.b("", i))
			{
				s2 = tokenizer.Value();
			}
			else if (tok == LanvoDex.Actions.PdfNamedAction.b("", i))
			{
				s1 = tokenizer.Value();
			}
		}
		if (!GeneralUtils.HasText(s1))
		{
			return;
		}
		if (!GeneralUtils.HasText(s2))
		{
			return;
		}
		crossTable[(object)s2] = (object)s1;
	}
	private void LoadReferences(Hashtable crossTable)
	{
		IEnumerator enumerator = ((IEnumerable)GetEntries()).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
                ZipArchiveBuilder entry = (ZipArchiveBuilder)enumerator.Current;
				// The lookup falls back from the full source path to the extension. Hashtable
				// returns null for a missing key, so an entry that matches neither gets a null
				// name.
				string key = (string)crossTable[(object)entry.SourcePath()];
				if (!GeneralUtils.HasText(key))
				{
					key = (string)crossTable[(object)entry.Extension()];
				}
				entry.EntryName(key);
			}
		}
		finally
		{
			// The enumerator is disposed in finally, matching what foreach does.
			if (enumerator is IDisposable)
				((IDisposable)enumerator).Dispose();
		}
	}
	private static string RemoveLeadingSlash(string value)
	{
		// All leading slashes are removed, so "//a/b" becomes "a/b".
		return value.TrimStart(new char[1] { '/' });
	}

	private static string AddLeadingSlash(string value)
	{
		int i = 1;

		// The stored name is built by prefixing one string and replacing occurrences of another
		// inside the archive name.
		return (LanvoDex.Actions.PdfNamedAction.b("", i) + value.Replace(LanvoDex.Actions.PdfNamedAction.b("", i), LanvoDex.Actions.PdfNamedAction.b("", i)));
	}
	#endregion
}
