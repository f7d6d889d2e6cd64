// Written from its callers (FootnoteFormatter): a section's options are set in its section format
// under their full keys (as IsDefault and GetOptionValue read them), the others on these options themselves.
namespace WelriTec
{
	public partial class FootEndnoteOptions
	{
		internal override object FetchAttr(int key)
		{
			int fullKey = GetFullKey(key);
			if (fullKey != key)
			{
				return m_sectionFormat.GetDirectValue(fullKey);
			}
			return GetDirectValue(key);
		}
	}
}
