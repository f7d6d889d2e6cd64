// Written from its callers (FootnoteFormatter, the WordML footnote/endnote options writer
// WordMlWriter calls): an option as set on the format itself, or null when it is not set (nothing inherited, no default).
namespace WelriTec.Formatting
{
	public abstract partial class FormatBase
	{
		internal virtual object FetchAttr(int key)
		{
			return GetDirectValue(key);
		}
	}
}
