// Written from its caller (ElementWriter's HTML escaping: EntityTable.oxp[(int)code].oxz, written as '&' name ';'): the
// names of the named character references, indexed by NamedCharCode. The names are the HTML standard's (HTML 4.01 markup and
// Latin-1 entities, kept in HTML5): quot, amp, lt, gt, then nbsp ... yuml for U+00A0 ... U+00FF.
internal static partial class EntityTable
{
	internal struct EntityName
	{
		internal string oxz;

		internal EntityName(string name)
		{
			oxz = name;
		}
	}

	private static readonly string[] Latin1Names = new string[96]
	{
		"nbsp", "iexcl", "cent", "pound", "curren", "yen", "brvbar", "sect", "uml", "copy", "ordf", "laquo", "not", "shy", "reg", "macr",
		"deg", "plusmn", "sup2", "sup3", "acute", "micro", "para", "middot", "cedil", "sup1", "ordm", "raquo", "frac14", "frac12", "frac34", "iquest",
		"Agrave", "Aacute", "Acirc", "Atilde", "Auml", "Aring", "AElig", "Ccedil", "Egrave", "Eacute", "Ecirc", "Euml", "Igrave", "Iacute", "Icirc", "Iuml",
		"ETH", "Ntilde", "Ograve", "Oacute", "Ocirc", "Otilde", "Ouml", "times", "Oslash", "Ugrave", "Uacute", "Ucirc", "Uuml", "Yacute", "THORN", "szlig",
		"agrave", "aacute", "acirc", "atilde", "auml", "aring", "aelig", "ccedil", "egrave", "eacute", "ecirc", "euml", "igrave", "iacute", "icirc", "iuml",
		"eth", "ntilde", "ograve", "oacute", "ocirc", "otilde", "ouml", "divide", "oslash", "ugrave", "uacute", "ucirc", "uuml", "yacute", "thorn", "yuml"
	};

	/// <summary>The name of each NamedCharCode; entry 0 (no name) is null.</summary>
	internal static readonly EntityName[] oxp = BuildNames();

	private static EntityName[] BuildNames()
	{
		EntityName[] names = new EntityName[(int)NamedCharCode.FirstLatin1 + Latin1Names.Length];
		names[(int)NamedCharCode.Quot] = new EntityName("quot");
		names[(int)NamedCharCode.Amp] = new EntityName("amp");
		names[(int)NamedCharCode.Lt] = new EntityName("lt");
		names[(int)NamedCharCode.Gt] = new EntityName("gt");
		for (int i = 0; i < Latin1Names.Length; i++)
		{
			names[(int)NamedCharCode.FirstLatin1 + i] = new EntityName(Latin1Names[i]);
		}
		return names;
	}
}
