/*
 * Describes a charset by name, an alternate name and a SearchScope, optionally with an Encoding
 * already resolved. GetEncoding first returns the stored encoding, then resolves one by name, and
 * finally falls back to the process-wide DefaultEncoding, reporting its charset name through
 * CodePageLookup.
 */
using System.Security.Permissions;
using System.Text;
internal class EncodingDescriptor
{
	private Encoding encoding;
	private string name;
	private string alternateName;
	private SearchScope scope;
	internal static readonly Encoding DefaultEncoding;
	internal EncodingDescriptor(string name, Encoding encoding)
	{
		this.name = name;
		this.alternateName = null;
		this.scope = SearchScope.Default;
		this.encoding = encoding;
	}
	internal EncodingDescriptor(string name, string alternateName, SearchScope scope)
	{
		this.name = name;
		this.alternateName = alternateName;
		this.scope = scope;
		// A null name leaves the encoding unresolved, so GetEncoding falls through to its later
		// steps.
		this.encoding = ((name != null) ? CharsetResolver.GetEncoding(name) : null);
	}
	internal bool TryGetEncoding(out Encoding encoding)
	{
		return CharsetResolver.TryGetEncoding(this.name, out encoding);
	}
	internal Encoding GetEncoding(out string charsetName)
	{
		charsetName = this.name;
		if (this.encoding != null)
		{
			return this.encoding;
		}
		// The encoding is resolved again here from the name, and that result is returned.
		if (!string.IsNullOrEmpty(charsetName))
		{
			return CharsetResolver.GetEncoding(charsetName);
		}
		// Reached only when no encoding was stored and the name is null or empty; charsetName is
		// overwritten with the name CodePageLookup gives for the default's code page.
		Encoding result = EncodingDescriptor.DefaultEncoding;
		charsetName = CodePageLookup.GetByCodePage(result.CodePage).Name;
		return result;
	}
	internal string SourceName()
	{
		return this.name;
	}
	internal string AlternateName()
	{
		return this.alternateName;
	}
	internal SearchScope Fallback()
	{
		return this.scope;
	}
	static EncodingDescriptor()
	{
		// Resolved once, when the type is first used, and shared by every descriptor.
		EncodingDescriptor.DefaultEncoding = EncodingInfo.DefaultEncoding();
	}
}
