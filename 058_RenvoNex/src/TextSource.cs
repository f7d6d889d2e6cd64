/*
 * Stores an encoding name, a secondary path and a source kind, and works out an encoding from
 * them. The encoding is stored directly, looked up from the name when it is built, or looked up
 * later in ResolveEncoding. When neither an encoding nor a name is available, ResolveEncoding
 * falls back to the process-wide DefaultEncoding and reports that encoding's name.
 */
using System.Text;

internal class TextSource
{
	private Encoding encoding;

	private string path;

	private string secondaryPath;

	internal static readonly Encoding DefaultEncoding;

	private TextSourceKind kind;

	internal TextSource(string path, Encoding encoding)
	{
		this.path = path;
		secondaryPath = null;
		kind = default(TextSourceKind);
		this.encoding = encoding;
	}

	/// <summary>
	/// When the name is not null it is looked up right away, so a failed lookup shows up here.
	/// </summary>
	internal TextSource(string path, string secondaryPath, TextSourceKind kind)
	{
		this.path = path;
		this.secondaryPath = secondaryPath;
		this.kind = kind;
		if (path == null)
		{
			encoding = null;
		}
		else
		{
			encoding = CodePageLookup.GetEncodingByName(path);
		}
	}

	internal bool TryGetEncoding(out Encoding result)
	{
		// Unlike ResolveEncoding, this ignores the stored encoding and looks up only by the name.
		return CodePageLookup.TryGetEncodingByName(path, out result);
	}

	internal Encoding ResolveEncoding(out string name)
	{
		name = path;
		Encoding result = encoding;
		if (result != null)
		{
			return result;
		}
		// When a name is given but no encoding was stored, the encoding is looked up by that name
		// and returned with that name.
		if (!string.IsNullOrEmpty(name))
		{
			result = CodePageLookup.GetEncodingByName(name);
			return result;
		}
		// The reported name comes from the default encoding's code page, so callers always get a
		// name that matches the returned encoding.
		result = DefaultEncoding;
		name = CodePageLookup.GetByCodePage(result.CodePage).Name;
		return result;
	}

	internal string Path
	{
		get
		{
			return path;
		}
	}

	internal string SecondaryPath
	{
		get
		{
			return secondaryPath;
		}
	}

	internal TextSourceKind SourceKind
	{
		get
		{
			return kind;
		}
	}

	static TextSource()
	{
		DefaultEncoding = TextEncoding.DefaultEncoding();
	}
}
