/*
 * Keeps a process-wide table of parsed documents keyed by a language code's integer value, guarded
 * by one lock. Loaders turn a language name into a code, parse the stream outside the lock, then
 * store the result. WaitForParsed reads the entry; on a first miss it writes the code's name to
 * the observer and reads once more. Misses and Unknown entries return null.
 */
using System;
using System.IO;

internal static class ParserCache
{
	private static ITextWriter observer;

	private static ILogSink defaultOptions;

	private static readonly IntKeyedTable cache = new IntKeyedTable();

	private static readonly object syncRoot = new object();

	public static ITextWriter Observer
	{
		get
		{
			return observer;
		}
		set
		{
			observer = value;
		}
	}

	public static ILogSink DefaultOptions
	{
		get
		{
			return defaultOptions;
		}
		set
		{
			defaultOptions = value;
		}
	}

	public static void LoadFromStream(string language, Stream stream)
	{
		Store(GetCode(language), stream);
	}

	public static void LoadFile(string language, string path)
	{
		CodeValue e = GetCode(language);
		// With no path, an Unknown marker is cached, so WaitForParsed stops at it instead of
		// treating the language as never loaded.
		if (StringUtils.HasText(path))
		{
			using Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			Store(e, stream);
			return;
		}
		lock (syncRoot)
		{
			cache.Set((int)e, ParsedDocument.Unknown);
		}
	}

	private static void Store(CodeValue e, Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		// Parsing runs before the lock is taken, so a slow stream does not block other callers; a
		// later store for the same code replaces the earlier entry.
		ParsedDocument value = Parse(stream);
		lock (syncRoot)
		{
			cache.Set((int)e, value);
		}
	}

	public static void Remove(string language)
	{
		// A null or empty name clears every entry rather than one.
		if (!StringUtils.HasText(language))
		{
			lock (syncRoot)
			{
				cache.Clear();
				return;
			}
		}
		CodeValue e = GetCode(language);
		lock (syncRoot)
		{
			cache.Remove((int)e);
		}
	}

	public static bool HasParsed(string language)
	{
		CodeValue e = GetCode(language);
		lock (syncRoot)
		{
			return cache.Get((int)e) is ParsedDocument { IsUnknown: false };
		}
	}

	internal static ParsedDocument WaitForParsed(CodeValue e, ParseContext2 context)
	{
		int num = (int)e;
		// At most two reads: the observer is written to only after the first miss, then the table
		// is read again.
		for (int attempt = 0; attempt <= 1; attempt++)
		{
			ParsedDocument document;
			lock (syncRoot)
			{
				document = (ParsedDocument)cache.Get(num);
			}
			if (document != null)
			{
				if (!document.IsUnknown)
				{
					return document;
				}
				// An Unknown entry ends the search without writing to the observer.
				break;
			}
			ITextWriter writer = Observer;
			if (attempt != 0 || writer == null)
			{
				break;
			}
			writer.Write(GetCodeName(e));
		}
		// The flag is set only when not already set and the context has a source.
		if (!context.GetState().HasReportedMissingLanguage() && context.GetSource() != null)
		{
			context.GetState().SetReportedMissingLanguage(therecanbeonly: true);
		}
		return null;
	}

	private static CodeValue GetCode(string language)
	{
		if (language == null)
		{
			throw new ArgumentNullException("language");
		}
		CodeValue code = ParseCode(language);
		// Names that parse to Value299 are rejected as unsupported.
		if (code == CodeValue.Value299)
		{
			throw new ArgumentException($"Language name '{language}' is not supported.");
		}
		return code;
	}

	private static ParsedDocument Parse(Stream stream)
	{
		StreamParser parser = new StreamParser();
		parser.Load(stream);
		return new ParsedDocument(parser.GetEntries(), parser.GetName(), DefaultOptions);
	}

	private static CodeValue ParseCode(string language)
	{
		return (CodeValue)LocaleUtils.Parse(language, ignoreCase: true);
	}

	private static string GetCodeName(CodeValue e)
	{
		return LocaleUtils.GetName((int)e, ignoreCase: true);
	}
}
